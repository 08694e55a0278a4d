/*
 * Checks the data the game rests on: the loaded tables and their values, row parsing by header,
 * rating bands, star bookkeeping in the save, and the event hub. It also checks that every panel
 * and level prefab has what it refers to.
 */
using System.Linq;
using System.Reflection;
using QFramework;
using QFramework.PerimeterGame;
using UnityEngine;
using Xunit;

/// <summary>Tables, save rules, events and the views that the jobs rest on.</summary>
[Collection("engine")]
public class DataTests
{
    public DataTests() => Engine.Boot();

    [Fact]
    public void TablesLoadWithTheValuesTheJobsRestOn()
    {
        Assert.Equal(14, FBDataControl.Instance.IntMaxNum);
        Assert.Equal("Rectangle", FBDataControl.Instance.FnGetNameById(2));
        Assert.Null(FBDataControl.Instance.FnGetDetailFormulaNameById(1));
        Assert.Equal("xj_triangle", FBDataControl.Instance.FnGetDetailFormulaNameById(3));
        var values = GlobalDataControl.Instance.Cls_GloablValueData;
        Assert.Equal(new[] { 3, 5, 8 }, values.Int_RewardCount);
        Assert.Equal(5f, values.Flt_FaultTolerant);
        Assert.Equal(0.05f, values.Flt_GrowthSpeed, 5);
        Assert.Equal(-10f, values.Flt_AngleSpeed, 5);
        Assert.Equal("http://127.0.0.1:8089/hotfix.json", GlobalDataControl.Instance.FnGetStrValueById(1016));
        Assert.Equal(Enumerable.Range(1, 9), PerimeterGuideDataControl.Instance.FnGetAllData().Keys.OrderBy(k => k));
        Assert.Equal(60, PerimeterGuideDataControl.Instance.FnGetDataByChapterId(1).Int_MaskAlpha);
        // The guide has steps 1 to 9, and step 9 has no next step.
        Assert.Null(PerimeterGuideDataControl.Instance.FnGetNextDataByChapterId(9));
    }

    [Fact]
    public void RowsParseByColumnNameAndBadNumbersBecomeZero()
    {
        var global = new GlobalData();
        // Columns are found by header name, not by position.
        global.ParseData(new[] { "note", "strValue", "id" }, new[] { "x", "3|5", "1009" });
        Assert.Equal(1009, global.GetKey());
        Assert.Equal("3|5", global.Str_value);
        var level = new FBData();
        // An id that does not parse becomes 0 rather than failing the row; the other columns still
        // load.
        level.ParseData(new[] { "formulaImage", "id", "sourceName" }, new[] { "gs_a", "x", "Square" });
        Assert.Equal(0, level.Int_Id);
        Assert.Equal("Square", level.Str_SourceName);
        var step = new PerimeterGuideData();
        // With both note and Note present, Str_Note takes the Note column's value. maskAlpha
        // "half" parses to 0.
        step.ParseData(new[] { "id", "maskAlpha", "note", "Note" }, new[] { "4", "half", "lower", "upper" });
        Assert.Equal(4, step.Id);
        Assert.Equal(0, step.Int_MaskAlpha);
        Assert.Equal("upper", step.Str_Note);
    }

    /// <summary>
    /// 0.85 earns nothing, 0.92 one star, 0.97 two and 0.985 three. Overshooting is rated too: 1.1
    /// still gives three stars with its own word, while 1.2 gives none.
    /// </summary>
    [Theory]
    [InlineData(0.85f, 0, "不行!")]
    [InlineData(0.92f, 1, "加油!")]
    [InlineData(0.97f, 2, "不错!")]
    [InlineData(0.985f, 3, "超棒!")]
    [InlineData(1.1f, 3, "完美!")]
    [InlineData(1.2f, 0, "不行!")]
    public void RatingBandsFollowTheGlobalTable(float score, int stars, string text)
    {
        var manager = new GameObject("manager").AddComponent<PerimeterManager>();
        Assert.Equal(text, manager.FnDrawLineScore(score, 24));
        Assert.Equal(stars, manager.IntStarCount);
        Object.Destroy(manager.gameObject);
    }

    [Fact]
    public void StarsKeepTheBestResultAndTheTotalFollows()
    {
        var cache = CacheDataControl.Instance;
        int total = cache.ClsCacheData.Int_TotalStar;
        // Setting 2 then 1 keeps 2. After setting 3, the total ends 3 above where it started, so
        // it counts the level's best once rather than every result.
        cache.FnSetSatrCount(13, 2);
        cache.FnSetSatrCount(13, 1);
        Assert.Equal(2, cache.ClsCacheData.AllPointList[13].Int_StarCount);
        cache.FnSetSatrCount(13, 3);
        Assert.Equal(total + 3, cache.ClsCacheData.Int_TotalStar);
    }

    [Fact]
    public void EventsReachListenersOfTheirSignatureOnly()
    {
        int got = 0, plain = 0;
        System.Action<int> listener = v => got = v;
        System.Action other = () => plain++;
        EventCenter.AddListener(9001, listener);
        EventCenter.AddListener(9002, other);
        EventCenter.BroadCast(9001, 7);
        // A bool payload does not reach an int listener, and an int does not reach a parameterless
        // one. A code with no listeners is ignored without error.
        EventCenter.BroadCast(9001, true);
        EventCenter.BroadCast(9002, 1);
        EventCenter.BroadCast(9003);
        Assert.Equal(7, got);
        Assert.Equal(0, plain);
        // Adding a listener whose signature differs from the one already on that code throws.
        Assert.Throws<System.ArgumentException>(() => EventCenter.AddListener(9002, listener));
        EventCenter.RemoveListener(9001, listener);
        EventCenter.BroadCast(9001, 8);
        Assert.Equal(7, got);
    }

    [Theory]
    [InlineData("UILoadPanel")] [InlineData("UISelectPanel")] [InlineData("UIGamePanel")] [InlineData("UIOverPanel")]
    [InlineData("UIGuidePanel")] [InlineData("UIAdvPanel")] [InlineData("UITipPanel")] [InlineData("UIMaskPanel")]
    [InlineData("UITips")] [InlineData("UILoading")] [InlineData("UIHotFixCheck")] [InlineData("UIHotFixCheckPanel")] [InlineData("UIGameBox")]
    public void EveryPanelPrefabBindsAllItsFields(string name)
    {
        var panel = Resources.Load<GameObject>(name).GetComponent<UIPanel>();
        // Only fields of UnityEngine.Object types that are public or marked SerializeField count,
        // the ones Unity serializes into a prefab.
        var unbound = panel.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
            .Where(f => typeof(Object).IsAssignableFrom(f.FieldType) && (f.IsPublic || f.IsDefined(typeof(SerializeField))))
            .Where(f => (Object)f.GetValue(panel) == null).Select(f => f.Name);
        Assert.Empty(unbound);
    }

    [Fact]
    public void EveryLevelOfTheTableHasItsShape()
    {
        // Ids run from 1 to IntMaxNum inclusive, and each id's name is also its prefab's name
        // under Prefabs/DrawLine.
        for (int id = 1; id <= FBDataControl.Instance.IntMaxNum; id++)
        {
            var model = Resources.Load<GameObject>("Prefabs/DrawLine/" + FBDataControl.Instance.FnGetNameById(id)).GetComponent<DrawLineModel>();
            Assert.True(model.V3_DotList.Count > 4 && model.FltPerimeter > 0 && model.Img_Graph != null);
            Assert.NotNull(AtlasManager.Instance.FnGetSprite("TipAtlas", FBDataControl.Instance.FnGetFormulaNameById(id)));
        }
    }
}
