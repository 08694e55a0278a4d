/*
 * Drives the host through level 1's first-play guide on a new, empty data folder by sending it a
 * command script. The printed output is split at each "> screen" marker, so screens[n] is what the
 * nth screen command printed and screens[0] is everything before the first one. Both tests reach
 * the press-and-hold step through ToHoldStep and then differ in how long Img_Mask is held.
 */
using Xunit;

/// <summary>The first-play guide on level 1, on a fresh save.</summary>
public class GuideTests
{
    /// <summary>
    /// Opens level 1 from the select screen and taps through the guide's steps up to the hold step;
    /// its two screen commands produce screens[1] and screens[2].
    /// </summary>
    const string ToHoldStep = Play.ToSelect + ";tap Img_Light;wait 0.3;tap Img_Mask;tap Img_Mask;screen;tap Btn_Formula;screen;tap Img_Mask;tap Img_Mask;tap Img_Mask";

    [Fact]
    public void GuideRunsToItsEndAndIsNotShownAgain()
    {
        var data = Play.NewData();
        var output = Play.Run(data, ToHoldStep + ";screen;down Img_Mask;wait 4;screen;up Img_Mask;wait 5;screen");
        // ToHoldStep fills screens[1] and [2], so the hold, release and result screens here are
        // [3], [4] and [5].
        var screens = output.Split("> screen");
        Assert.Contains("Txt_Context \"不知道周长怎么算？点一下公式按钮。\"", screens[1]);
        Assert.Contains("Btn_Formula sprite=btn_gongshi", Play.Panel(screens[1], "UIGuidePanel"));
        Assert.Contains("Img_Tip sprite=gs_square", Play.Panel(screens[2], "UIGuidePanel"));
        Assert.Contains("Text_Tip \"按住！\"", screens[3]);
        Assert.Contains("Text_Tip \"松手！\"", screens[4]);
        Assert.Contains("Text_Tip \"24.0cm\"", screens[4]);
        Assert.Null(Play.Panel(screens[5], "UIGuidePanel"));
        Assert.Contains("Text_Title \"恭喜过关\"", screens[5]);
        // The guide flag is read back from the save this run wrote, and the second run on the same
        // folder must open the game panel without the guide.
        Assert.False(Play.Progress(data).IsNeedGuide);
        var again = Play.Screen(Play.Run(data, Play.ToSelect + ";tap Img_Light;wait 0.3;screen"));
        Assert.NotNull(Play.Panel(again, "UIGamePanel"));
        Assert.Null(Play.Panel(again, "UIGuidePanel"));
    }

    [Fact]
    public void EarlyReleaseShowsChapterEightAndReturnsToTheHoldStep()
    {
        // A one-second hold is released before the line is long enough; screens[3] is the first
        // screen after that release.
        var output = Play.Run(Play.NewData(), ToHoldStep + ";down Img_Mask;wait 1;up Img_Mask;screen;tap Img_Mask;screen");
        var screens = output.Split("> screen");
        Assert.Contains("Txt_Context \"松手太早了，线还不够长，再试一次。\"", screens[3]);
        Assert.Contains("Text_Tip \"按住！\"", screens[4]);
    }
}
