/*
 * Checks how entering and finishing levels spends attempts and offers ads, running the game from a
 * save edited for each case. Each test reads the screen dumps and the stored progress afterwards.
 * AllPointList keeps attempts and video views per level, with index one less than the level
 * number. Under adType 2, the shared Int_ChaCount pool is spent and full-screen videos are shown.
 * The --offline --nofill arguments make ads fail to load.
 */
using System;
using Xunit;

/// <summary>Attempts and ads from level 4 on, with the save set to each ad state.</summary>
public class AdTests
{
    [Fact]
    public void NoAttemptsLeftOffersAVideoThatLetsThePlayerIn()
    {
        var data = Play.Saved(edit: c => c.AllPointList[3].Int_ChaCount = 0);
        var output = Play.Run(data, Play.ToSelect + ";tap Point4/Img_Light;wait 0.1;screen;tap Btn_Sure;wait 0.5;screen;wait 1;screen;wait 10;screen");
        // Split leaves the text before the first dump at index 0. Indexes 1 to 4 are the screens
        // after the tap, half a second after confirming, one second later, and ten seconds after
        // that.
        var screens = output.Split("> screen");
        Assert.Contains("Text_Tip \"本关免费次数已用完，看视频可免费进入。\"", Play.Panel(screens[1], "UIAdvPanel"));
        Assert.Contains("Txt_Content \"加载中", Play.Panel(screens[2], "UIMaskPanel"));
        Assert.Contains("[ad] reward video playing", output);
        Assert.Contains("Text_PointNum \"关卡 4\"", screens[3]);
        Assert.Null(Play.Panel(screens[3], "UIAdvPanel"));
        Assert.Null(Play.Panel(screens[4], "UIMaskPanel"));
        var point = Play.Progress(data).AllPointList[3];
        Assert.Equal(1, point.Int_ChaCount);
        Assert.Equal(1, point.Int_VedioCount);
    }

    [Fact]
    public void FinishingALevelSpendsOneOfItsAttemptsAndCancelJustCloses()
    {
        var data = Play.Saved(edit: c => c.AllPointList[4].Int_ChaCount = 0);
        var output = Play.Run(data, Play.ToSelect + ";tap Point4/Img_Light;wait 0.3;down RawImg_BG;wait 1;up RawImg_BG;wait 5;tap Btn_Quit;wait 0.5;tap Point5/Img_Light;wait 0.1;tap Btn_Chancel;wait 0.1;screen");
        // A save starts with three attempts per level, as the last theory shows. So 2 means the
        // failed one-second hold on level 4 still spent one, while level 5, set to none, only
        // offered its video.
        Assert.Equal(2, Play.Progress(data).AllPointList[3].Int_ChaCount);
        Assert.Null(Play.Panel(Play.Screen(output), "UIAdvPanel"));
    }

    [Fact]
    public void NoVideosLeftSaysSo()
    {
        var data = Play.Saved(edit: c => { c.AllPointList[3].Int_ChaCount = 0; c.AllPointList[3].Int_VedioCount = 0; });
        var screen = Play.Screen(Play.Run(data, Play.ToSelect + ";tap Point4/Img_Light;wait 0.1;screen"));
        // With neither attempts nor video views left, a tip says this level's videos are used up
        // and no game opens.
        Assert.Contains("Text_Tip \"当前关卡观看视频次数已满，请挑战其他关卡或明日再来。\"", Play.Panel(screen, "UITipPanel"));
        Assert.Null(Play.Panel(screen, "UIGamePanel"));
    }

    [Fact]
    public void VideosComeBackOnTheFirstStartOfANewDay()
    {
        // Setting the last start day to yesterday makes this start the first of a new day. The
        // used-up video views return, so the offer appears instead of the tip.
        var data = Play.Saved(edit: c => { c.AllPointList[3].Int_ChaCount = 0; c.AllPointList[3].Int_VedioCount = 0; c.Str_LoadDay = DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd"); });
        var screen = Play.Screen(Play.Run(data, Play.ToSelect + ";tap Point4/Img_Light;wait 0.1;screen"));
        Assert.NotNull(Play.Panel(screen, "UIAdvPanel"));
        Assert.Null(Play.Panel(screen, "UITipPanel"));
    }

    [Fact]
    public void NextFollowsTheAttemptRulesForTheNextLevel()
    {
        var data = Play.Saved(edit: c => c.AllPointList[4].Int_ChaCount = 0);
        // A 3.6 s hold wins level 4. The first Next offers level 5's video and is cancelled; the
        // second is confirmed, and level 5 ends up playing with one attempt and one video view
        // stored.
        var screens = Play.Run(data, Play.ToSelect + ";tap Point4/Img_Light;wait 0.3;down RawImg_BG;wait 3.6;up RawImg_BG;wait 5;tap Btn_Next;wait 0.1;tap Btn_Chancel;wait 0.1;tap Btn_Next;wait 0.1;screen;tap Btn_Sure;wait 12;screen").Split("> screen");
        Assert.NotNull(Play.Panel(screens[1], "UIAdvPanel"));
        Assert.Contains("Text_PointNum \"关卡 4\"", screens[1]);
        Assert.Contains("Text_PointNum \"关卡 5\"", screens[2]);
        var point = Play.Progress(data).AllPointList[4];
        Assert.Equal(1, point.Int_ChaCount);
        Assert.Equal(1, point.Int_VedioCount);
    }

    [Fact]
    public void NextChecksTheNextLevelsFreeRangeAndEntersItAfterAFullScreenVideo()
    {
        var win = ";wait 0.3;down RawImg_BG;wait 3.6;up RawImg_BG;wait 6;tap Btn_Next;wait 1;screen";
        // Winning level 3 while level 4 has no attempts makes Next offer level 4's video.
        var offered = Play.Screen(Play.Run(Play.Saved(edit: c => c.AllPointList[3].Int_ChaCount = 0), Play.ToSelect + ";tap Point3/Img_Light" + win));
        Assert.NotNull(Play.Panel(offered, "UIAdvPanel"));
        // With one pooled attempt under adType 2, winning level 4 empties the pool, yet Next still
        // enters level 5 after the full-screen video.
        var entered = Play.Screen(Play.Run(Play.Saved(adType: 2, edit: c => c.Int_ChaCount = 1), Play.ToSelect + ";tap Point4/Img_Light" + win));
        Assert.Contains("Text_PointNum \"关卡 5\"", entered);
    }

    [Fact]
    public void AnAdThatDoesNotLoadSaysSoAndClosesTheMask()
    {
        var data = Play.Saved(edit: c => c.AllPointList[3].Int_ChaCount = 0);
        // When the ad cannot load, confirming shows a could-not-load tip, drops the loading mask
        // and enters no game.
        var screen = Play.Screen(Play.Run(data, Play.ToSelect + ";tap Point4/Img_Light;wait 0.1;tap Btn_Sure;wait 0.5;screen", "--offline --nofill"));
        Assert.Contains("Text_Tip \"无法加载广告\"", Play.Panel(screen, "UITipPanel"));
        Assert.Null(Play.Panel(screen, "UIMaskPanel"));
        Assert.Null(Play.Panel(screen, "UIGamePanel"));
    }

    [Fact]
    public void AFullScreenVideoThatDoesNotLoadAtLevelSelectLeavesThePlayerThere()
    {
        var data = Play.Saved(adType: 2, edit: c => c.Int_ChaCount = 1);
        // The one-second hold fails level 4 and spends the single pooled attempt. Level 5 then
        // needs a full-screen video, and when it fails the player stays on level select with no
        // result panel.
        var screen = Play.Screen(Play.Run(data, Play.ToSelect + ";tap Point4/Img_Light;wait 0.3;down RawImg_BG;wait 1;up RawImg_BG;wait 6;tap Btn_Quit;wait 0.5;tap Point5/Img_Light;wait 0.5;screen", "--offline --nofill"));
        Assert.Contains("Text_Tip \"无法加载广告\"", Play.Panel(screen, "UITipPanel"));
        Assert.NotNull(Play.Panel(screen, "UISelectPanel"));
        Assert.Null(Play.Panel(screen, "UIOverPanel"));
    }

    [Fact]
    public void EmptySharedPoolPlaysAFullScreenVideoBeforeTheLevel()
    {
        var data = Play.Saved(adType: 2);
        // Half a second in, the video is still playing and no game panel exists; a second later
        // level 4 is open.
        var output = Play.Run(data, Play.ToSelect + ";tap Point4/Img_Light;wait 0.5;screen;wait 1;screen");
        var screens = output.Split("> screen");
        Assert.Contains("[ad] full-screen video playing", output);
        Assert.Null(Play.Panel(screens[1], "UIGamePanel"));
        Assert.Contains("Text_PointNum \"关卡 4\"", screens[2]);
    }

    [Fact]
    public void SharedPoolIsSpentAndAnEmptyPoolShowsAVideoBeforeTheResult()
    {
        var data = Play.Saved(adType: 2, edit: c => c.Int_ChaCount = 1);
        // Finishing spends the one pooled attempt, so the game shows 0 remaining and plays the
        // full-screen video before the result panel.
        var output = Play.Run(data, Play.ToSelect + ";tap Point4/Img_Light;wait 0.3;down RawImg_BG;wait 1;up RawImg_BG;wait 6;screen");
        Assert.Contains("剩余次数 : 0", output);
        Assert.Contains("[ad] full-screen video ended", output);
        Assert.NotNull(Play.Panel(Play.Screen(output), "UIOverPanel"));
        Assert.Equal(0, Play.Progress(data).Int_ChaCount);
    }

    [Fact]
    public void FirstLevelOfAPageAddsItsRewardOnce()
    {
        var data = Play.Saved(adType: 2);
        var win = "down RawImg_BG;wait 3.2;up RawImg_BG;wait 5";
        // Level 1 is won twice via Restart. The pool ends at 3, the first entry of
        // Int_RewardCount, and reward flag 0 is set, so the page's reward was added only once.
        Play.Run(data, Play.ToSelect + ";tap Img_Light;wait 0.3;" + win + ";tap Btn_Restart;wait 0.3;" + win);
        var progress = Play.Progress(data);
        Assert.Equal(3, progress.Int_ChaCount);
        Assert.True(progress.Dic_Reward[0]);
    }

    [Theory]
    [InlineData(2, 1)]
    [InlineData(0, 3)]
    public void EarlyLevelsAndPlatformZeroSpendNothing(int platform, int level)
    {
        // Platform 2 on level 2 and platform 0 on level 4 both leave the level's three attempts
        // untouched.
        var data = Play.Saved(platform: platform);
        Play.Run(data, Play.ToSelect + ";tap Point" + (level + 1) + "/Img_Light;wait 0.3;down RawImg_BG;wait 1;up RawImg_BG;wait 5");
        Assert.Equal(3, Play.Progress(data).AllPointList[level].Int_ChaCount);
    }
}
