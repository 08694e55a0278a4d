using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 关卡图形：轮廓点（从第一个到最后一个）、每条边的长度和总长、显示的周长（厘米）
/// 子物体：Tr_SubLineList（辅助线）、Tr_TextList（文字）、Tr_ParList（参数）
/// </summary>
public class DrawLineModel : MonoBehaviour
{
    /// <summary>
    /// 轮廓点
    /// </summary>
    public List<Vector3> V3_DotList = new List<Vector3>();

    /// <summary>
    /// 每条边的长度，最后一个是总长
    /// </summary>
    public float[] Flt_ReaLLenList;

    /// <summary>
    /// 显示的周长（厘米）
    /// </summary>
    public float FltPerimeter;

    /// <summary>
    /// 虚线和引导线的缩放
    /// </summary>
    public float FltScale = 1f;

    /// <summary>
    /// 图形图片
    /// </summary>
    public Image Img_Graph;

    void Awake()
    {
        // One slot per point: n points give n-1 edges and the total in the last slot (4 points:
        // edges 0-2, total 3). At least one point is needed; the last point does not join back to
        // the first.
        Flt_ReaLLenList = new float[V3_DotList.Count];
        float flt_Total = 0;
        for (int i = 1; i < V3_DotList.Count; i++)
        {
            Flt_ReaLLenList[i - 1] = Vector3.Distance(V3_DotList[i - 1], V3_DotList[i]);
            flt_Total += Flt_ReaLLenList[i - 1];
        }
        Flt_ReaLLenList[Flt_ReaLLenList.Length - 1] = flt_Total;
    }
}
