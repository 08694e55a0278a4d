using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Shows the naming rule used across the project: a type prefix such as str_, int_, flt_, dic_ or
/// btn_, a lowercase private field and an uppercase public property of the same name.
/// </summary>
public class GameNamingScheme : MonoBehaviour
{
                                                                                      /// <summary>
                                                                                      /// 名字
                                                                                      /// </summary>
    string str_Name;

                                                                                      /// <summary>
                                                                                      /// 字符
                                                                                      /// </summary>
    char chr_Name;

                                                                                      /// <summary>
                                                                                      /// 字节
                                                                                      /// </summary>
    byte bte_Byte;

                                                                                      /// <summary>
                                                                                      /// 年龄
                                                                                      /// </summary>
    int int_Age;

                                                                                      /// <summary>
                                                                                      /// 价值
                                                                                      /// </summary>
    float flt_Value;

                                                                                      /// <summary>
                                                                                      /// 时间
                                                                                      /// </summary>
    long lng_LongTime;

                                                                                      /// <summary>
                                                                                      /// 网络
                                                                                      /// </summary>
    double dbl_Net;

                                                                                      /// <summary>
                                                                                      /// 同意
                                                                                      /// </summary>
    uint uint_Agree;

                                                                                      /// <summary>
                                                                                      /// 发生
                                                                                      /// </summary>
    bool is_True;

                                                                                      /// <summary>
                                                                                      /// 超时
                                                                                      /// </summary>
    public bool Is_TimeOut;

                                                                                      /// <summary>
                                                                                      /// 2d的矢量
                                                                                      /// </summary>
    Vector2 v2_pos;

                                                                                      /// <summary>
                                                                                      /// 3d的矢量
                                                                                      /// </summary>
    Vector3 v3_pos;

                                                                                      /// <summary>
                                                                                      /// 绿色
                                                                                      /// </summary>
    Color color_green;

    /// <summary>
    /// 所有的年龄
    /// </summary>
    List<int> list_AllAges;

    /// <summary>
    /// 所有的物品栏存储
    /// </summary>
    Dictionary<int, string> dic_AllItems;

    /// <summary>
    /// 所有的年龄
    /// </summary>
    int[] arr_Ages;

    /// <summary>
    /// Constants are written in upper case with underscores.
    /// </summary>
    const int NUM_KEYVALUE = 1;

    /// <summary>
    /// 点击按钮
    /// </summary>
    Button btn_Click;

    /// <summary>
    /// 图片的Logo
    /// </summary>
    Image img_Logo;

    /// <summary>
    /// 文本单元的名字
    /// </summary>
    Text text_ItemName;

    /// <summary>
    /// 游戏名称
    /// </summary>
    public Text Text_GameName;

    /// <summary>
    /// 滚动窗口
    /// </summary>
    ScrollRect scroll_Package;

    /// <summary>
    /// 互逆选择
    /// </summary>
    Toggle toggle_Select;

    /// <summary>
    /// 背景声音
    /// </summary>
    public AudioClip audioClip_Bg;

    /// <summary>
    /// 背景音频剪辑
    /// </summary>
    public AudioClip AudioClip_Bg;

    /// <summary>
    /// 游戏的声音源
    /// </summary>
    public AudioSource AudioSource_GameSound;

    /// <summary>
    /// ui 相机
    /// </summary>
    Camera cam_UICamer;

    /// <summary>
    /// x东西
    /// </summary>
    GameObject obj_Somthing;

    /// <summary>
    /// 城市
    /// </summary>
    Transform trn_City;

    /// <summary>
    /// 东西
    /// </summary>
    RectTransform rtr_Somthing;

    /// <summary>
    /// 结束
    /// </summary>
    public enum PanleType {
        /// <summary>
        /// Star is 0 and End is 1; Unity stores enum fields as their number, so reordering members
        /// changes what saved scenes load. The public Enum_PanleType starts at Star while the
        /// private field starts at End.
        /// </summary>
        Star,
        End,
    }
    
    /// <summary>
    /// 结束枚举
    /// </summary>
    public PanleType Enum_PanleType;

    /// <summary>
    /// 结束枚举
    /// </summary>
    PanleType enum_PanleType = PanleType.End;

    /// <summary>
    /// The cls temporary data
    /// </summary>
    TempDataClass cls_TmepData;

    /// <summary>
    /// 缓存数据
    /// </summary>
    public TempDataClass Cls_TempData;

    /// <summary>
    /// 名字
    /// </summary>
    public string Str_Name {
        // Plain pass-through with no check; null is stored as given.
        get {
            return str_Name;
        }
        set {
            str_Name = value;
        }
    }

    /// <summary>
    /// 东西
    /// </summary>
    public RectTransform Rtrn_Somthing
    {
        get
        {
            return rtr_Somthing;
        }
        set
        {
            rtr_Somthing = value;
        }
    }

    /// <summary>
    /// 物品栏所有元素
    /// </summary>
    public Dictionary<int, string> Dic_AllItems
    {
        // Hands out the stored dictionary itself, so callers share and can change it; the setter
        // swaps the reference.
        get
        {
            return dic_AllItems;
        }
        set
        {
            dic_AllItems = value;
        }
    }

    /// <summary>
    /// 唤醒
    /// </summary>
    void Awake()
    {
    }

    /// <summary>
    /// 开始
    /// </summary>
    void Start()
    {
        
    }

    /// <summary>
    /// Update is called once per frame
    /// </summary>
    void Update()
    {
        

    }

    /// <summary>
    ///FnmTestInit( M测试初始化)
    /// </summary>
    void FnmTestInit()
    {
    }

    /// <summary>
    ///FnTestInit(测试初始化)
    /// </summary>
    public void FnTestInit()
    {
    }

    /// <summary>
    /// Gets the name of the fn.
    /// </summary>
    /// <param name="uiName">Name of the user interface.</param>
    public void FnGetNameByValue(int uiName)
    {
        return;   
    }
}
