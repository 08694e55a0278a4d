/*
 * Checks the start-up version check in two ways. Some tests run the host online, by passing ""
 * instead of "--offline", with or without a local HTTP listener that serves files, or with a
 * download record written into the data folder beforehand. Other tests work in the shared
 * in-process engine: they build the boot object, let it run until GameLogic is enabled, and then
 * read the ILKit and ResKit source flags. HotFixPanelTests opens the check panel directly and
 * clicks its buttons.
 */
using System.IO;
using System.Net;
using System.Threading.Tasks;
using QFramework;
using QFramework.PerimeterGame;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

/// <summary>Start and hot-fix check. The tests that go online share this class, so the server
/// stand-in on 127.0.0.1:8089 is up for one of them at a time; one runs the boot object in the
/// shared engine, so the class is in that collection.</summary>
[Collection("engine")]
public class HotFixTests
{
    /// <summary>Serves stubs/hotfix-server (or DIR) as the README's python server does.</summary>
    static HttpListener Serve(string dir = null)
    {
        // The listener is bound to a fixed port. Callers dispose it with using, and a
        // HttpListenerException from GetContext then ends the serving task.
        var listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:8089/");
        listener.Start();
        Task.Run(() =>
        {
            while (listener.IsListening)
            {
                try
                {
                    var context = listener.GetContext();
                    // The URL path, without its leading slash, is joined to the served folder; for
                    // example, /hotfix.json maps to dir/hotfix.json. A missing file gets a 404
                    // with an empty body.
                    var path = Path.Combine(dir ?? Path.Combine(Play.Root, "stubs/hotfix-server"), context.Request.Url.AbsolutePath.TrimStart('/'));
                    if (!File.Exists(path)) context.Response.StatusCode = 404;
                    else context.Response.OutputStream.Write(File.ReadAllBytes(path));
                    context.Response.Close();
                }
                catch (HttpListenerException) { return; }
            }
        });
        return listener;
    }

    [Fact]
    public void StartWithoutAServerOpensTheTitle()
    {
        // Passing "" drops the default --offline, so the host looks for a server. With no listener
        // running, the log reports no server version and the load panel shows the local version.
        var output = Play.Run(Play.NewData(), "wait 0.2;screen", "");
        Assert.Contains("服务器版本:无", output);
        Assert.Contains("Text_version \"V.1.0.0\"", Play.Panel(Play.Screen(output), "UILoadPanel"));
    }

    [Fact]
    public void NewerVersionDownloadsWithProgressThenStartsAndIsNotFetchedAgain()
    {
        var data = Play.NewData();
        using (Serve())
        {
            // The first screen, at 0.5 s, catches the download part-way, with a percentage from 1
            // to 99 and optional decimals. The last screen, two seconds later, has no loading
            // panel left.
            var output = Play.Run(data, "wait 0.5;screen;wait 2;screen", "");
            Assert.Matches("Text_jd \"[1-9][0-9]?(\\.[0-9]+)?%\"", Play.Panel(output.Split("> screen")[1], "UILoading"));
            Assert.Null(Play.Panel(Play.Screen(output), "UILoading"));
            Assert.NotNull(Play.Panel(Play.Screen(output), "UILoadPanel"));
            // The downloaded file must match the served file byte for byte.
            Assert.Equal(File.ReadAllBytes(Path.Combine(Play.Root, "stubs/hotfix-server/hotfix.bytes")), File.ReadAllBytes(Path.Combine(data, "hotfix/hotfix.bytes")));
            // The second run uses the same data folder while the server is still up, so the local
            // and server versions are equal and nothing is downloaded.
            var again = Play.Run(data, "wait 0.2;screen", "");
            Assert.Contains("本地版本:1.1 服务器版本:1.1", again);
            Assert.Null(Play.Panel(Play.Screen(again), "UILoading"));
        }
    }

    [Fact]
    public void OfflineStartUsesAnEarlierDownload()
    {
        var data = Play.NewData();
        Directory.CreateDirectory(Path.Combine(data, "hotfix"));
        File.WriteAllText(Path.Combine(data, "hotfix/hotfix.bytes"), "code");
        // The record gives a version and the path of the bytes file. This run uses the default
        // offline args, so only the earlier download can be used.
        File.WriteAllText(Path.Combine(data, "hotfix/hotfix.json"), "{\"ver\":1.1,\"ad\":\"" + Path.Combine(data, "hotfix/hotfix.bytes") + "\"}");
        var output = Play.Run(data, "wait 0.2;screen");
        Assert.Contains("使用已下载的热更新 V.1.1", output);
        Assert.Contains("ResMgr.Init: resources from persistent data", output);
        Assert.NotNull(Play.Panel(Play.Screen(output), "UILoadPanel"));
    }

    [Fact]
    public void FilesComeFromADownloadExactlyWhenOneIsRecorded()
    {
        Engine.Boot();
        // Reboots the loop on the engine's own paths with the last argument false, before any
        // download record is written.
        PlayerLoop.Boot(Application.dataPath, Application.persistentDataPath, false);
        var hotfix = Path.Combine(Application.persistentDataPath, "hotfix");
        Directory.CreateDirectory(hotfix);
        File.WriteAllText(Path.Combine(hotfix, "hotfix.bytes"), "code");
        File.WriteAllText(Path.Combine(hotfix, "hotfix.json"), "{\"ver\":1.1,\"ad\":\"" + Path.Combine(hotfix, "hotfix.bytes") + "\"}");
        using (Serve()) StartGame();
        // With a download recorded and the server up, neither scripts nor resources come from
        // streaming assets.
        Assert.False(ILKit.LoadDLLFromStreammingAssetsPath || ResKit.LoadResFromStreammingAssetsPath);
        Directory.Delete(hotfix, true);
        var server = Play.NewData();
        // The served folder holds only this record, so the listener answers the newer version's
        // URL with a 404.
        File.WriteAllText(Path.Combine(server, "hotfix.json"), "{\"ver\":9,\"http\":\"http://127.0.0.1:8089/missing.bytes\"}");
        using (Serve(server)) StartGame();
        // Reboots with the last argument true, as Engine's static constructor does, before both
        // flags are checked.
        PlayerLoop.Boot(Application.dataPath, Application.persistentDataPath, true);
        Assert.True(ILKit.LoadDLLFromStreammingAssetsPath && ResKit.LoadResFromStreammingAssetsPath);
    }

    /// <summary>The boot scene's object; the game is stopped before it starts once the check enables it.</summary>
    static void StartGame()
    {
        // The object is inactive while its components are added, and GameLogic starts disabled, so
        // only the version check runs once the object is activated.
        var boot = new GameObject("Boot");
        boot.SetActive(false);
        boot.AddComponent<QFramework.PerimeterGame.VersionCheck>();
        var logic = boot.AddComponent<GameLogic>();
        logic.enabled = false;
        boot.SetActive(true);
        // The 300-frame bound keeps the test from hanging if the check never enables GameLogic.
        for (int i = 0; i < 300 && !logic.enabled; i++) PlayerLoop.Frame();
        // GameLogic is disabled again and the object destroyed so the game does not start in the
        // shared engine.
        logic.enabled = false;
        Object.Destroy(boot);
        // Closes any loading panel the check opened, so later engine tests do not see it.
        UIMgr.ClosePanel<UILoading>();
    }

    [Theory]
    [InlineData("Btn_Ok", "persistent data", true)]
    [InlineData("Btn_Cancel", "streaming assets", false)]
    public void ILKitSceneAsksBeforeCopyingTheServersFiles(string button, string source, bool copied)
    {
        var data = Play.NewData();
        // "--scene ilkit" replaces --offline. Ok copies the server's files into the data folder,
        // so scripts load from persistent data and Hotfix.bytes exists. Cancel leaves the scripts
        // on streaming assets and copies nothing.
        var output = Play.Run(data, "screen;tap " + button + ";screen", "--scene ilkit");
        Assert.Contains("Text_ServerVersion \"服务器版本:V.2\"", output);
        Assert.Contains("ILKitBehaviour enabled: scripts from " + source, output);
        Assert.Null(Play.Panel(Play.Screen(output), "UIHotFixCheckPanel"));
        Assert.Equal(copied, File.Exists(Path.Combine(data, "Hotfix.bytes")));
    }
}

[Collection("engine")]
public class HotFixPanelTests
{
    [Fact]
    public void HotFixCheckPanelShowsBothVersionsAndRunsItsButtons()
    {
        Engine.Boot();
        string clicked = null;
        // The panel opens directly in the shared engine, and each button callback records which
        // button was clicked.
        var panel = UIMgr.OpenPanel<UIHotFixCheck>(UILevel.Const, new UIHotFixCheckData
        {
            Str_LocalVersion = "1", Str_ServerVersion = "1.1", OnOk = () => clicked = "ok", OnCancel = () => clicked = "cancel"
        });
        // Both version strings are shown with a "V." prefix added to the given values.
        Assert.Equal("本地版本:V.1", panel.text_client.text);
        Assert.Equal("服务器版本:V.1.1", panel.text_server.text);
        // A press followed by a release counts as a click. The short Run lets the loop deliver it
        // before clicked is checked.
        EventSystem.Press(panel.btn_NO.gameObject);
        EventSystem.Release(panel.btn_NO.gameObject);
        PlayerLoop.Run(0.1f);
        Assert.Equal("cancel", clicked);
        EventSystem.Press(panel.btn_Ok.gameObject);
        EventSystem.Release(panel.btn_Ok.gameObject);
        PlayerLoop.Run(0.1f);
        Assert.Equal("ok", clicked);
        // Closing by name leaves the shared engine without the panel for later tests.
        UIMgr.ClosePanel(UIHotFixCheck.NAME);
    }
}
