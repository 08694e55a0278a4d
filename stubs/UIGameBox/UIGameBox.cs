// Stand-in for Baidu's game box panel, which the game opens by name ("UIGameBox") on the
// title screen and hides when a level starts. It shows an empty box.
using QFramework;

public class UIGameBox : UIPanel
{
    protected override void ProcessMsg(int eventId, QMsg msg) { }
}
