/*
 * Holds tuning values that the constructor reads from the global table by fixed ids, and exposes
 * them through read-only properties. The getters for ad state and ad platform first copy the
 * current value from CacheDataControl.Instance.ClsGameSet whenever it is non-null and differs, so
 * a cached game setting overrides the table value. The table stores growth speed, angle speed and
 * line width in thousandths.
 */
using UnityEngine;

public class GlobalValueData
{
    /// <summary>
    /// 广告平台 0默认cocos, 1 中手游, 2 sdk
    /// </summary>
    private int int_Platform;

    /// <summary>
    /// 广告状态 1是开(展示),0是关(不展示)
    /// </summary>
    private int int_AdvState;

    /// <summary>
    /// 重玩显示的次数
    /// </summary>
    private int int_RestartCount;

    /// <summary>
    /// Holds one entry per '|'-separated cell of table id 1009, in the same order.
    /// </summary>
    public int[] Int_RewardCount
    {
        get
        {
            return int_RewardCount;
        }
    }
    /// <summary>
    /// 挑战次数
    /// </summary>
    private int int_ChaCount;

    /// <summary>
    /// 播放视频出来奖励的次数
    /// </summary>
    private int int_VedioCount;

    /// <summary>
    /// 视频星星奖励上线
    /// </summary>
    private int[] int_RewardCount;

    /// <summary>
    /// 容错率
    /// </summary>
    private float flt_FaultTolerant;

    /// <summary>
    /// Reading this property can change the stored value. When ClsGameSet exists and its Int_AdType
    /// differs, int_AdvState is overwritten before it is returned, so a value written through the
    /// setter lasts only until ClsGameSet disagrees.
    /// </summary>
    public int Int_AdvState
    {
        get
        {
            if (CacheDataControl.Instance.ClsGameSet != null)
            {
                if (int_AdvState != CacheDataControl.Instance.ClsGameSet.Int_AdType)
                {
                    int_AdvState = CacheDataControl.Instance.ClsGameSet.Int_AdType;
                }
            }
            return int_AdvState;
        }
        set
        {
            int_AdvState = value;
        }
    }

    /// <summary>
    /// 获得几个星星就胜利
    /// </summary>
    public int Int_StarCount
    {
        get
        {
            // This is a constant; it is not read from the table.
            return 3;
        }
    }

    /// <summary>
    /// 重玩显示的次数
    /// </summary>
    public int Int_RestartCount
    {
        get
        {
            return int_RestartCount;
        }
    }

    /// <summary>
    /// 挑战次数
    /// </summary>
    public int Int_ChaCount
    {
        get
        {
            return int_ChaCount;
        }
    }

    /// <summary>
    /// 播放视频出来奖励的次数
    /// </summary>
    public int Int_VedioCount
    {
        get
        {
            return int_VedioCount;
        }
    }

    /// <summary>
    /// 容错率
    /// </summary>
    public float Flt_FaultTolerant
    {
        get
        {
            return flt_FaultTolerant;
        }
    }

    /// <summary>
    /// 增长速度
    /// </summary>
    private float flt_GrowthSpeed = 0.05f;

    /// <summary>
    /// 增长速度
    /// </summary>
    public float Flt_GrowthSpeed
    {
        get
        {
            return flt_GrowthSpeed;
        }
    }

    /// <summary>
    /// 角度转动速度
    /// </summary>
    private float flt_AngleSpeed = 10f;

    /// <summary>
    /// 角度转动速度
    /// </summary>
    public float Flt_AngleSpeed
    {
        get
        {
            return flt_AngleSpeed;
        }
    }

    /// <summary>
    /// 线条宽度
    /// </summary>
    private float flt_LineWidth = 0.03f;

    /// <summary>
    /// 线条宽度
    /// </summary>
    public float Flt_LineWidth
    {
        get
        {
            return flt_LineWidth;
        }
    }

    /// <summary>
    /// 旋转几次游戏结束
    /// </summary>
    private int int_AngleTimes = 50;

    /// <summary>
    /// 旋转几次游戏结束
    /// </summary>
    public int Int_AngleTimes
    {
        get
        {
            return int_AngleTimes;
        }
    }

    /// <summary>
    /// Follows the same override rule as Int_AdvState, using ClsGameSet.Int_AdPlatform.
    /// </summary>
    public int Int_Platform
    {
        get
        {
            if (CacheDataControl.Instance.ClsGameSet != null)
            {
                if (int_Platform != CacheDataControl.Instance.ClsGameSet.Int_AdPlatform)
                {
                    int_Platform = CacheDataControl.Instance.ClsGameSet.Int_AdPlatform;
                }
            }

            return int_Platform;
        }
        set
        {
            int_Platform = value;
        }
    }

    /// <summary>
    /// The constructor always replaces the field initializers for growth speed, angle speed, line
    /// width and angle times. When it is called from GlobalDataControl.InitTxtData, Instance
    /// returns the object that is still loading, whose dictionary is already filled.
    /// </summary>
    public GlobalValueData()
    {
        int_ChaCount = GlobalDataControl.Instance.FnGetValueById(1002);
        int_RestartCount = GlobalDataControl.Instance.FnGetValueById(1003);
        int_VedioCount = GlobalDataControl.Instance.FnGetValueById(1004);
        // This goes through the property setter, so if ClsGameSet is present the next read
        // replaces the value.
        Int_AdvState = GlobalDataControl.Instance.FnGetValueById(1006);

        // Id 1009 must exist: FnGetStrValueById returns null for a missing id, and calling Split
        // on null throws.
        var strArray = GlobalDataControl.Instance.FnGetStrValueById(1009)
                                                  .Split(new char[] { '|' });

        int_RewardCount = new int[strArray.Length];
        for (int i = 0; i < strArray.Length; i++)
        {
            int count;
            // A cell that fails to parse leaves count at 0, so "3|x|5" gives {3, 0, 5}.
            int.TryParse(strArray[i], out count);
            int_RewardCount[i] = count;
        }

        // Unlike 1009, these entries use Parse, which throws when the value is missing or
        // non-numeric.
        flt_FaultTolerant = float.Parse(GlobalDataControl.Instance.FnGetStrValueById(1010));

        // A table value of 50 becomes 0.05.
        flt_GrowthSpeed = float.Parse(GlobalDataControl.Instance.FnGetStrValueById(1011)) / 1000f;

        // The value is divided by 1000 and also negated, so a table value of 10000 gives -10.
        flt_AngleSpeed = -float.Parse(GlobalDataControl.Instance.FnGetStrValueById(1012)) / 1000f;

        flt_LineWidth = float.Parse(GlobalDataControl.Instance.FnGetStrValueById(1013)) / 1000f;

        int_AngleTimes = int.Parse(GlobalDataControl.Instance.FnGetStrValueById(1014));

        // The Int_Platform getter can later replace this table value with
        // ClsGameSet.Int_AdPlatform.
        int_Platform = int.Parse(GlobalDataControl.Instance.FnGetStrValueById(1015));
    }
}
