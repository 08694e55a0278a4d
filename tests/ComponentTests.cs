using System.Collections.Generic;
using System.Linq;
using QFramework;
using QFramework.PerimeterGame;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>The components beside the game, each on the engine stand-in in a scene that holds it.</summary>
[Collection("engine")]
public class ComponentTests
{
    /// <summary>
    /// xUnit makes a new instance for each test, so the engine boots before every one. Sharing the
    /// engine collection keeps these tests from running in parallel with DataTests.
    /// </summary>
    public ComponentTests() => Engine.Boot();

    [Fact]
    public void TipsComeFromAPoolOfFiveMoveAsideAndAreHandedBack()
    {
        var tips = UIMgr.OpenPanel<UITips>(UILevel.PopUI);
        tips.FnPopupTips("first");
        PlayerLoop.Run(0.13f);
        tips.FnPopupTips("second");
        PlayerLoop.Run(0.13f);
        tips.FnPopupTips("third");
        PlayerLoop.Run(0.5f);
        var shown = tips.dic_tips.Values.OrderBy(t => t.n_id).ToList();
        Assert.Equal(new[] { "first", "second", "third" }, shown.Select(t => t.Text_Tips.text));
        // Tips arrive 0.13 s apart. Each new one sits at y 0 and pushes older ones up by 60, so
        // first, second and third read 120, 60 and 0.
        Assert.Equal(new[] { 120f, 60f, 0f }, shown.Select(t => (float)System.Math.Round(t.transform.localPosition.y, 3)));
        UITips.action_AddTips("queued");
        PlayerLoop.Run(0.9f);
        // The tip queued through the static action is shown. By now the first two have been up
        // about 1.66 s and 1.53 s and are gone, while the third, at about 1.4 s, stays.
        Assert.Equal(new[] { "third", "queued" }, tips.dic_tips.Values.Select(t => t.Text_Tips.text));
        PlayerLoop.Run(1.6f);
        Assert.Empty(tips.dic_tips);
        // Once every tip has expired, all five pooled TipsShow objects are back and inactive.
        Assert.Equal(5, tips.GetComponentsInChildren<TipsShow>(true).Count(t => !t.gameObject.activeSelf));
        UIMgr.ClosePanel<UITips>();
    }

    [Fact]
    public void ButtonPressDarkensAndShrinksAndReleaseRestores()
    {
        var go = new GameObject("Btn");
        var image = go.AddComponent<Image>();
        go.AddComponent<UIButton>().isPlayClickSound = false;
        PlayerLoop.Frame();
        EventSystem.Press(go);
        PlayerLoop.Run(0.3f);
        Assert.Equal(0.8f, image.color.r, 3);
        Assert.Equal(0.9f, go.transform.localScale.x, 3);
        EventSystem.Release(go);
        PlayerLoop.Run(0.3f);
        Assert.Equal(1f, image.color.r, 3);
        Assert.Equal(1f, go.transform.localScale.x, 3);
        Object.Destroy(go);
    }

    [Fact]
    public void ImageAnimationStepsFramesInNumberOrderThenHides()
    {
        var go = new GameObject("Anim");
        go.SetActive(false);
        var image = go.AddComponent<Image>();
        var anim = go.AddComponent<ImageAnimation>();
        // Sprites are listed out of order and play by their trailing number: run_1, run_2, run_10.
        // String order would put run_10 before run_2.
        anim.lSprites = new List<Sprite> { Blank("run_10"), Blank("run_2"), Blank("run_1") };
        anim.isLoop = false;
        anim.isVanish = true;
        // At 0.09 s a frame, each 0.1 s run advances one sprite. After the last sprite, the
        // non-looping animation hides its object because isVanish is set.
        anim.flt_speed = 0.09f;
        go.SetActive(true);
        PlayerLoop.Frame();
        Assert.Equal("run_1", image.sprite.name);
        PlayerLoop.Run(0.1f);
        Assert.Equal("run_2", image.sprite.name);
        PlayerLoop.Run(0.1f);
        Assert.Equal("run_10", image.sprite.name);
        PlayerLoop.Run(0.1f);
        Assert.False(go.activeSelf);
        Object.Destroy(go);
    }

    static Sprite Blank(string name) => (Sprite)Assets.Blank(typeof(Sprite), name);

    [Fact]
    public void AtlasGivesSpritesByNameAndByNumberedFamily()
    {
        Assert.Equal("jd_xingxing2", AtlasManager.Instance.FnGetSprite("CommonAtlas", "jd_xingxing2").name);
        Assert.Null(AtlasManager.Instance.FnGetSprite("CommonAtlas", "missing"));
        var atlas = Resources.Load<GameObject>("Atlas/CommonAtlas").GetComponent<Atlas>();
        // Family lookup gives the numbered sprites in order; a prefix that matches no family gives
        // none.
        Assert.Equal(new[] { "pj_tiao1", "pj_tiao2", "pj_tiao3" }, atlas.GetSpritesByFName("pj_tiao").Select(s => s.name));
        Assert.Empty(atlas.GetSpritesByFName("zc_"));
    }

    [Theory]
    [InlineData(1280, 800, 66.72f)]
    [InlineData(1600, 750, 60f)]
    public void CameraWidensItsViewOnlyOnTallerScreens(int width, int height, float fieldOfView)
    {
        // 1280×800 (1.6) is taller than 1600×750 (about 2.13), and only the taller screen widens
        // the view from 60. The screen is put back to 1334×750 after one frame, and the widened
        // value is still there.
        PlayerLoop.SetScreen(width, height);
        var camera = new GameObject("Main Camera");
        camera.AddComponent<Camera>();
        camera.AddComponent<CameraScale>();
        PlayerLoop.Frame();
        PlayerLoop.SetScreen(1334, 750);
        Assert.Equal(fieldOfView, camera.GetComponent<Camera>().fieldOfView, 2);
        Object.Destroy(camera);
    }

    [Fact]
    public void ShadowCameraFollowsThePlayerAndFeedsItsProjector()
    {
        var player = new GameObject("Player") { tag = "Player" };
        player.transform.position = new Vector3(1, 0, 2);
        var light = new GameObject("Light");
        light.AddComponent<ShadowCamera>();
        PlayerLoop.Run(0.05f);
        var shadow = light.transform.Find("Shadow Camera");
        // The shadow camera sits at the player's position plus (-5, 10, 8), so (1, 0, 2) gives
        // (-4, 10, 10).
        Assert.Equal(new Vector3(-4, 10, 10), shadow.position);
        var camera = shadow.GetComponent<Camera>();
        Assert.True(camera.orthographic);
        var material = shadow.GetComponent<Projector>().material;
        Assert.Same(camera.targetTexture, material.GetTexture("_ShadowTex"));
        Assert.Equal(-10f, material.GetMatrix("_Wrold2Camera_Matrix").m[7], 3);
        Object.Destroy(player);
        Object.Destroy(light);
    }

    [Fact]
    public void SceneLoadsItsMapAndResourcesLoadAsync()
    {
        var scene = new GameObject("Scene");
        scene.AddComponent<SceneMonoManager>();
        PlayerLoop.Frame();
        Assert.NotNull(scene.transform.Find("Newvillage(Clone)"));
        Singleton<ResourcesManager>.Instance.FnLoadAsyncSomeObject();
        // Async loading adds TestObj to the roots on the next frame, not during the call.
        Assert.DoesNotContain(PlayerLoop.Roots, r => r.name == "TestObj(Clone)");
        PlayerLoop.Frame();
        Assert.Contains(PlayerLoop.Roots, r => r.name == "TestObj(Clone)");
        Assert.Equal("Effect_KeySound", Singleton<ResourcesManager>.Instance.FnGetAudioByName("Effect_KeySound").name);
        Object.Destroy(scene);
    }

    [Fact]
    public void EagleIsOneInstance()
    {
        Assert.Same(Eagle.Instance, Eagle.Instance);
        // Asking for the instance twice still leaves a single root named Eagle.
        Assert.Single(PlayerLoop.Roots, r => r.name == "Eagle");
    }

    [Fact]
    public void UIMonoManagerOpensAndHidesPanelsByName()
    {
        var holder = new GameObject("UI");
        holder.SetActive(false);
        var ui = holder.AddComponent<UIMonoManager>();
        ui.FnOpenUI("UITipPanel", (int)UILevel.PopUI, data: new UITipPanelData("hello"));
        var panel = UIMgr.GetPanel<UITipPanel>();
        Assert.Equal("hello", panel.Text_Tip.text);
        // Hiding only deactivates the panel; closing it is a separate call.
        ui.FnHideUI("UITipPanel");
        Assert.False(panel.gameObject.activeSelf);
        UIMgr.ClosePanel<UITipPanel>();
        Object.Destroy(holder);
    }
}
