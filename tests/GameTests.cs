/*
 * Plays the game end to end through the Play host. Each test makes a fresh or edited save, runs a
 * script of taps, presses, drags and waits, and reads the screen dumps. It also checks the audio
 * lines and the files written into the save folder. Running the same save a second time checks
 * what persists, such as the music switch and the all-passed popup.
 */
using System.IO;
using Newtonsoft.Json.Linq;
using Xunit;

/// <summary>Title screen, level select, playing a level, the result and the in-game settings,
/// driven from the host on a save of their own.</summary>
public class GameTests
{
    [Fact]
    public void TitleShowsVersionAndMusicSwitchSurvivesRestart()
    {
        var data = Play.NewData();
        // Turning music off shows Img_Off in the tray and mutes the looping background track.
        var first = Play.Screen(Play.Run(data, "wait 0.2;screen;tap Btn_Set;wait 0.4;tap Btn_Music;wait 0.1;screen"));
        Assert.Contains("Text_version \"V.1.0.0\"", first);
        Assert.Contains("Img_Off", Play.Panel(first, "UILoadPanel"));
        Assert.Contains("audio BG_BackMusic loop mute", first);
        // A second run on the same save opens with music still off, so the switch was stored.
        var again = Play.Screen(Play.Run(data, "wait 0.2;tap Btn_Set;wait 0.4;screen"));
        Assert.Contains("Btn_Music\n      Img_Off", again);
        Assert.Contains("audio BG_BackMusic loop mute", again);
    }

    [Fact]
    public void SettingsTrayIgnoresClicksWhileItSlides()
    {
        // The second tap comes while the tray is still sliding and is ignored, so the tray ends
        // open. A third tap after it settles closes it.
        var output = Play.Run(Play.NewData(), "wait 0.2;tap Btn_Set;tap Btn_Set;wait 0.4;screen;tap Btn_Set;wait 0.4;screen");
        // Cutting the output at the last tap keeps only the first dump.
        var open = Play.Screen(output.Substring(0, output.LastIndexOf("> tap")));
        Assert.Contains("Tr_SettingBtn", open);
        Assert.Contains("audio Effect_KeySound", open);
        Assert.DoesNotContain("Tr_SettingBtn", Play.Screen(output));
    }

    [Fact]
    public void StartOpensLevelSelectAndBackReturnsToTitle()
    {
        var output = Play.Run(Play.NewData(), Play.ToSelect + ";screen;tap Btn_Back;wait 0.5;screen");
        var select = Play.Screen(output.Substring(0, output.LastIndexOf("> tap Btn_Back")));
        Assert.Null(Play.Panel(select, "UILoadPanel"));
        Assert.Contains("Text_PointNum \"1\"\n              Img_Star0 sprite=img_gkxx2", select);
        Assert.Contains("Text_PointNum \"2\"\n              RawImg_Lock", select);
        Assert.Contains("Text_PointNum \"14\"", select);
        Assert.Contains("audio Effect_KeySound", select);
        Assert.NotNull(Play.Panel(Play.Screen(output), "UILoadPanel"));
        Assert.Null(Play.Panel(Play.Screen(output), "UISelectPanel"));
    }

    [Fact]
    public void PagesTurnByButtonAndByDragWithinTheirBounds()
    {
        // The first Right reaches page 2, the last, and greys Right. The next Right leaves it
        // there. A drag of +300 goes back to page 1, and one of -300 forward to page 2.
        var output = Play.Run(Play.NewData(), Play.ToSelect + ";tap Btn_Right;wait 0.2;screen;tap Btn_Right;wait 0.2;drag ScrollView_Points 300;wait 0.6;screen;drag ScrollView_Points -300;wait 0.6;screen");
        var screens = output.Split("> screen");
        Assert.Contains("Btn_Left material=LightUI\n  Btn_Right material=GrayUI", screens[1]);
        Assert.Contains("Text_PageNum \"2\"", screens[1]);
        Assert.Contains("Text_PageNum \"1\"", screens[2]);
        Assert.Contains("Btn_Left material=GrayUI\n  Btn_Right material=LightUI", screens[2]);
        Assert.Contains("Text_PageNum \"2\"", screens[3]);
    }

    [Fact]
    public void LockedLevelPopsATipAndStays()
    {
        // Tapping locked level 2 only pops the level-not-unlocked tip; level select stays open.
        var screen = Play.Screen(Play.Run(Play.NewData(), Play.ToSelect + ";tap Point2/Img_Light;wait 0.3;screen"));
        Assert.Contains("Text_Tips \"关卡未解锁\"", screen);
        Assert.NotNull(Play.Panel(screen, "UISelectPanel"));
        Assert.Null(Play.Panel(screen, "UIGamePanel"));
    }

    [Fact]
    public void AllPassedPopupShowsOnceAndHidesOnTap()
    {
        // With every level at one star, entering level select shows the all-passed popup, and
        // tapping Img_Bg hides it. A second run on the same save does not show it again.
        var data = Play.Saved(edit: c => c.AllPointList.ForEach(p => p.Int_StarCount = 1));
        var output = Play.Run(data, Play.ToSelect + ";screen;tap Img_Bg;wait 0.1;screen");
        Assert.Contains("Text_AllPass", Play.Screen(output.Substring(0, output.LastIndexOf("> tap"))));
        Assert.DoesNotContain("Text_AllPass", Play.Screen(output));
        Assert.DoesNotContain("Text_AllPass", Play.Screen(Play.Run(data, Play.ToSelect + ";screen")));
    }

    [Fact]
    public void HoldingTheLevelsLengthWinsThreeStarsAndUnlocksTheNext()
    {
        var data = Play.Saved(unlocked: 1);
        // Holding 3.2 s on level 1 draws a line long enough for three stars. The game screen is
        // read from the dump taken before the press.
        var output = Play.Run(data, Play.ToSelect + ";tap Img_Light;wait 0.3;screen;down RawImg_BG;wait 3.2;up RawImg_BG;wait 5;screen");
        var game = Play.Screen(output.Substring(0, output.IndexOf("> down")));
        Assert.Contains("Text_PointNum \"关卡 1\"", game);
        Assert.Contains("Lre_DashLine3", game);
        Assert.Null(Play.Panel(game, "UISelectPanel"));
        var over = Play.Panel(Play.Screen(output), "UIOverPanel");
        Assert.Contains("Text_Title \"恭喜过关\"", over);
        Assert.Contains("RawImg_Star2 texture=js_jiesuanxx1", over);
        Assert.Contains("Btn_Next", over);
        var progress = Play.Progress(data);
        Assert.Equal(3, progress.AllPointList[0].Int_StarCount);
        Assert.Equal(3, progress.Int_TotalStar);
        Assert.True(progress.AllPointList[1].IsUnLock);
    }

    [Fact]
    public void ShortHoldFailsWithTheFormulaTipAndUnlocksNothing()
    {
        var data = Play.Saved(unlocked: 2);
        var output = Play.Run(data, Play.ToSelect + ";tap Point2/Img_Light;wait 0.3;down RawImg_BG;wait 1;screen;up RawImg_BG;wait 5;screen");
        // After one second of holding on level 2, the drawn length reads 7.5cm.
        Assert.Contains("Text_Tip \"7.5cm\"", Play.Screen(output.Substring(0, output.IndexOf("> up"))));
        var over = Play.Panel(Play.Screen(output), "UIOverPanel");
        Assert.Contains("Text_Title \"很遗憾\"", over);
        // Level 2 is Rectangle, so the failure panel shows its formula sprite and offers no Next.
        Assert.Contains("Img_Tip sprite=gs_rectangle", over);
        Assert.DoesNotContain("Btn_Next", over);
        Assert.False(Play.Progress(data).AllPointList[2].IsUnLock);
    }

    [Fact]
    public void RetryReplaysNextOpensTheFollowingLevelAndQuitShowsNewStars()
    {
        var data = Play.Saved(unlocked: 1);
        var win = "down RawImg_BG;wait 3.2;up RawImg_BG;wait 5";
        // Restart replays level 1 with the result panel gone, and Next opens level 2's Rectangle.
        // Quitting after failing level 2 shows level 1's three stars in the total.
        var output = Play.Run(data, Play.ToSelect + ";tap Img_Light;wait 0.3;" + win + ";tap Btn_Restart;wait 0.3;screen;" + win +
                                    ";tap Btn_Next;wait 0.3;screen;down RawImg_BG;wait 1;up RawImg_BG;wait 5;tap Btn_Quit;wait 0.5;screen");
        var screens = output.Split("> screen");
        Assert.Contains("Text_PointNum \"关卡 1\"", screens[1]);
        Assert.Null(Play.Panel(screens[1], "UIOverPanel"));
        Assert.Contains("Text_PointNum \"关卡 2\"", screens[2]);
        Assert.Contains("Rectangle(Clone)", screens[2]);
        Assert.Contains("Text_TotalStar \"3\"", screens[3]);
        // Level 1's first star now uses img_gkxx1, against img_gkxx2 on a fresh save.
        Assert.Contains("Text_PointNum \"1\"\n              Img_Star0 sprite=img_gkxx1", screens[3]);
    }

    [Fact]
    public void SettingsPanelPausesDrawingAndSwitchesSaveTheSettings()
    {
        var data = Play.Saved();
        // The press made while the settings panel is open draws nothing, so no length tip appears
        // after Continue. Both switches are turned off before Continue.
        var output = Play.Run(data, Play.ToSelect + ";tap Img_Light;wait 0.3;tap Btn_Set;down RawImg_BG;wait 1;screen;up RawImg_BG;tap Btn_Sound;tap Btn_Music;tap Btn_Continue;wait 0.1;screen;tap Btn_Set;tap Btn_Quit;wait 0.5;screen");
        var screens = output.Split("> screen");
        Assert.Contains("Tr_SetPanel", screens[1]);
        Assert.DoesNotContain("Tr_SetPanel", screens[2]);
        Assert.DoesNotContain("Text_Tip \"", screens[2]);
        Assert.Contains("audio BG_BackMusic loop mute", screens[2]);
        Assert.NotNull(Play.Panel(screens[3], "UISelectPanel"));
        // Both switches are written as false to GameSet.json in the save folder.
        var set = JObject.Parse(File.ReadAllText(Path.Combine(data, "GameSet.json")));
        Assert.False((bool)set["Is_Music"]);
        Assert.False((bool)set["Is_Sound"]);
    }

    [Fact]
    public void FormulaAndDetailFormulaOpenAndClose()
    {
        // Level 1 has no detail formula button. Level 3, reached after quitting, shows its detail
        // formula xj_triangle, and closing it leaves the Triangle shape on screen.
        var output = Play.Run(Play.Saved(), Play.ToSelect + ";tap Img_Light;wait 0.3;screen;tap Btn_Formula;screen;tap Btn_TipsClose;tap Btn_Set;tap Btn_Quit;wait 0.3;tap Point3/Img_Light;wait 0.3;tap Img_DetailBtn;screen;tap Img_DetailClose;screen");
        var screens = output.Split("> screen");
        Assert.DoesNotContain("Img_DetailBtn", screens[1]);
        Assert.Contains("Img_Tip sprite=gs_square", screens[2]);
        Assert.Contains("Img_DetailTip sprite=xj_triangle", screens[3]);
        Assert.DoesNotContain("Tr_DetailFormula", screens[4]);
        Assert.Contains("Triangle(Clone)", screens[4]);
    }
}
