/// <summary>
/// 常量
/// </summary>
public static class Const
{
    /// <summary>
    /// 每页的关卡数
    /// </summary>
    public const int Int_PagePointCount = 12;

    /// <summary>
    /// 是否展示百度游戏盒子
    /// </summary>
    public static bool b_isShowGamebox = true;

    /// <summary>
    /// 热更新下载进度（0到1）
    /// </summary>
    public static float flt_Progress = 0f;
}
