/*
 * Gives a UI element press feedback by subscribing to TouchEventTrigger's down, up, exit and click
 * events in Start. Pressing shrinks the object with a DOTween scale and, in mode 4, also darkens
 * its Image. Releasing or leaving restores both, and clicking plays a key sound through
 * GameLogic's audio manager. isDown pairs each release with an earlier press.
 */
using UnityEngine.EventSystems;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UIButton : MonoBehaviour
{
    /// <summary>
    /// 基础缩放
    /// </summary>
    public float suoxiao = 0.95f;

    /// <summary>
    /// 渐变时间
    /// </summary>
    public float time = 0.3f;

    public bool b_isShowTips;

    public bool isPlayClickSound = true;
    public string BtnClickSound = "ui_click";

    /// <summary>
    /// 是否关闭按钮特效
    /// </summary>
    public bool b_isCloseBtnEffect = false;

    /// <summary>
    /// 原始的localScale
    /// </summary>
    Vector3 v3_initS;
    
    public bool b_isJL = false;
    
    public AnimationCurve ac;   //自定义动画曲线

    public int Anim_type = 4; 
    public bool isDown = false;

    public Image ui_Btn;

    void Start()
    {
        // Start overwrites the Inspector values: Anim_type is forced to 4 and time to 0.1, so only
        // the Anim_type 4 branch below runs and suoxiao becomes 0.9.
        Anim_type = 4;
        time = 0.1f;
        if (Anim_type == 1)
        {
            suoxiao = 0.95f;
            ac = MyTools.GetButtonAnimCurve(); //自定义动画曲线
        }
        else if (Anim_type == 2)
        {
            suoxiao = 1.05f;
        }
        else if (Anim_type == 3)
        {
            suoxiao = 1.05f;
            ac = MyTools.GetButtonAnimCurve(); //自定义动画曲线
        }
        else if (Anim_type == 4)
        {
            suoxiao = 0.9f;
        }
        TouchEventTrigger.Get(gameObject).onDown += OnDown;
        TouchEventTrigger.Get(gameObject).onUp += OnUp;
        // Exit uses the same handler as release, so dragging off the button restores it. The
        // isDown check in OnUp stops a later up event from running it a second time.
        TouchEventTrigger.Get(gameObject).onExit += OnUp;
        TouchEventTrigger.Get(gameObject).onClick += onClick;

        if (b_isJL)
        {
            // With b_isJL, the current scale is the rest size, so a button at scale 2 shrinks to
            // 1.8. Otherwise the rest size is 1.
            v3_initS = transform.localScale; //按钮最初尺寸
        }
        else
        {
            v3_initS = Vector3.one;
        }

        ui_Btn = gameObject.GetComponent<Image>();
    }

    public void onClick(GameObject obj)
    {
        if (isPlayClickSound)
        {
            if (GameLogic.Instance.Cls_AudioManager != null)
            {
                GameLogic.Instance.Cls_AudioManager.FnPlayEffect("Effect_KeySound", false);
            }
            
        }
    }

    public void OnDown(GameObject obj)
    {
        if (b_isCloseBtnEffect)
            return;
        isDown = true;
        if (Anim_type == 2)
        {
            // Mode 2 scales in half the time and returns before reaching the shared tween below.
            obj.transform.DOScale(v3_initS * suoxiao, time * 0.5f);
            return;
        }
        else if (Anim_type == 4)
        {
            if (ui_Btn != null)
            {
                // Alpha is kept, so only the RGB dims to 80%. OnUp tweens back to white over 1.5
                // times as long, which is 0.15 s with the forced time.
                ui_Btn.DOColor(new Color(0.8f, 0.8f, 0.8f, ui_Btn.color.a), time);
            }
        }

        obj.transform.DOScale(v3_initS * suoxiao, time);
    }
    public void OnUp(GameObject obj)
    {
        if (b_isCloseBtnEffect)
            return;
        if (!isDown)
            return;
        isDown = false;

        up_obj = obj;
        if (Anim_type == 3 || Anim_type == 1)
        {
            obj.transform.DOScale(v3_initS, time * 1.5f).SetEase(ac);
            return;
        }
        else if (Anim_type == 4)
        {
            if (ui_Btn != null)
            {
                ui_Btn.DOColor(new Color(1f, 1f, 1f, ui_Btn.color.a), time * 1.5f);
            }
        }

        obj.transform.DOScale(v3_initS, time * 1.5f).SetEase(Ease.Linear);
    }

    /// <summary>
    /// UpBigAnim and UpBackAnim tween up_obj, which is set only in OnUp, so a release must come
    /// first. UpBigAnim grows the object to 1.05 times its rest size, then chains UpBackAnim to
    /// return it to rest.
    /// </summary>
    public void UpBigAnim()
    {
        up_obj.transform.DOScale(v3_initS * 1.05f, time).OnComplete(UpBackAnim);
    }

    public void UpBackAnim()
    {
        up_obj.transform.DOScale(v3_initS, time);
    }

    GameObject up_obj;

    public void AddTrigger()
    {
    }

    public void RestTrigger()
    {
    }
}
