using System.Collections;
using DG.Tweening;
using QFramework.PerimeterGame;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 一条飘字提示：显示一段时间后交回UITips回收
/// </summary>
public class TipsShow : MonoBehaviour
{
    public int n_id;
    public UITips cls_TipsControl;
    public bool b_isActive;

    /// <summary>
    /// 提示文字
    /// </summary>
    public Text Text_Tips;

    /// <summary>
    /// 显示的时间
    /// </summary>
    public float flt_ShowTime = 1.5f;

    /// <summary>
    /// 新提示出现时旧提示上移的距离
    /// </summary>
    public float flt_MoveY = 60f;

    /// <summary>
    /// 上移的目标高度
    /// </summary>
    private float flt_TargetY;

    /// <summary>
    /// 回到未显示的状态
    /// </summary>
    public void Init()
    {
        b_isActive = false;
        // The move from ChangeType is killed first, or it would keep pulling the tip upward after
        // the reset.
        transform.DOKill();
        transform.localPosition = Vector3.zero;
        // Deactivating also stops a pending recycle coroutine.
        gameObject.SetActive(false);
    }

    /// <summary>
    /// 显示提示，时间到后回收
    /// </summary>
    public void Show(string str_Text)
    {
        b_isActive = true;
        Text_Tips.text = str_Text;
        // Reset so stacking restarts from the base: 60, then 120 with the default step.
        flt_TargetY = 0;
        transform.localPosition = Vector3.zero;
        // Activated before the coroutine starts, because Unity cannot start one on an inactive
        // object.
        gameObject.SetActive(true);
        StartCoroutine(FnmRecycle());
    }

    /// <summary>
    /// 给新的提示让位：上移
    /// </summary>
    public void ChangeType()
    {
        flt_TargetY += flt_MoveY;
        // Each call retargets from the current position, so quick successive tips still end one
        // step apart.
        transform.DOLocalMoveY(flt_TargetY, 0.2f);
    }

    IEnumerator FnmRecycle()
    {
        yield return new WaitForSeconds(flt_ShowTime);
        cls_TipsControl.FnRecycleTips(n_id);
    }
}
