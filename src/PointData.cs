/// <summary>
/// 一个关卡的存档数据
/// </summary>
public class PointData
{
    /// <summary>
    /// 是否解锁
    /// </summary>
    public bool IsUnLock;

    /// <summary>
    /// 获得的星星数
    /// </summary>
    public int Int_StarCount;

    /// <summary>
    /// 剩余的免费挑战次数（广告状态1）
    /// </summary>
    public int Int_ChaCount;

    /// <summary>
    /// 剩余的看视频次数（广告状态1）
    /// </summary>
    public int Int_VedioCount;
}
