using UnityEngine;
using LORSAFEN.Extension;

/// <summary>
/// One step of the tutorial guide, read from a row of the "PerimeterGuide" table and keyed by its
/// id.
/// </summary>
public class PerimeterGuideData : DataModel
{
    /// <summary>
    /// 章节ID
    /// </summary>
    private int id;

    /// <summary>
    /// 遮罩透明度
    /// </summary>
    private int maskAlpha;

    /// <summary>
    /// 遮罩开关
    /// </summary>
    private int maskEnable;

    /// <summary>
    /// 镂空挖块图片地址
    /// </summary>
    private string hollowOutPath;

    /// <summary>
    /// 镂空图片的打开关闭
    /// </summary>
    private int hollowOutClick;

    /// <summary>
    /// 手指位置
    /// </summary>
    private int fingerType;

    /// <summary>
    /// 提示框位置(1在手指上方，2在手指下方)
    /// </summary>
    private int guiderPos;

    /// <summary>
    /// 提示文字
    /// </summary>
    private string guideContent;

    /// <summary>
    /// 下一步类型。1，点击屏幕任意位置；2，点击高亮物件；3，输入数字；4.点击指定物件
    /// </summary>
    private int nextStepType;

    /// <summary>
    /// 进入下一步条件。选择类型为3或者只能类型为4时，此表项才能为有效的物件路径
    /// </summary>
    private string nextCondition;

    /// <summary>
    /// 被高亮显示的物件一的路径
    /// </summary>
    private string beGuidedPath1;

    /// <summary>
    /// 提示标记显示的位置
    /// </summary>
    private int guideContentPos;

    /// <summary>
    /// 备注
    /// </summary>
    private string note;

    #region Field

    /// <summary>
    /// 章节ID
    /// </summary>
    public int Id { get { return id; } }

    /// <summary>
    /// 遮罩透明度
    /// </summary>
    public int Int_MaskAlpha { get { return maskAlpha; } }

    /// <summary>
    /// 遮罩开关
    /// </summary>
    public int Int_MaskEnable { get { return maskEnable; } }

    /// <summary>
    /// Path of the image cut out of the mask to show the highlighted area.
    /// </summary>
    public string Str_HollowOutPath { get { return hollowOutPath; } }

    /// <summary>
    /// 镂空图片的打开关闭
    /// </summary>
    public int Int_HollowOutClick { get { return hollowOutClick; } }

    /// <summary>
    /// 手指位置
    /// </summary>
    public int Int_FingerType { get { return fingerType; } }

    /// <summary>
    /// 提示框位置(1在手指上方，2在手指下方)
    /// </summary>
    public int Int_GuiderPos { get { return guiderPos; } }

    /// <summary>
    /// 提示文字
    /// </summary>
    public string Str_GuideContent { get { return guideContent; } }

    /// <summary>
    /// 下一步类型。1，点击屏幕任意位置；2，点击高亮物件；3，输入数字；4.点击指定物件
    /// </summary>
    public int Int_NextStepType { get { return nextStepType; } }

    /// <summary>
    /// 进入下一步条件。选择类型为3或者只能类型为4时，此表项才能为有效的物件路径
    /// </summary>
    public string Str_NextCondition { get { return nextCondition; } }

    /// <summary>
    /// 备注
    /// </summary>
    public string Str_Note { get { return note; } }

    /// <summary>
    /// 被高亮显示的物件一的路径
    /// </summary>
    public string Str_BeGuidedPath1 { get { return beGuidedPath1; } }

    /// <summary>
    /// 提示标记显示的位置
    /// </summary>
    public int Int_GuideContentPos { get { return guideContentPos; } }
    #endregion

    /// <summary>
    /// The id doubles as the dictionary key, so every row needs a distinct id.
    /// </summary>
    public override int GetKey() { return Id; }

    /// <summary>
    ///  解析
    /// </summary>
    /// <param name="param_name">参数名称</param>
    /// <param name="param_values">参数值</param>
    public override void ParseData(string[] param_name, string[] param_values)
    {
        // Header names are compared with case-sensitive Equals: "Note" is capitalised while the
        // others are camelCase, and a header in another case is ignored, leaving the field at 0 or
        // null.
        for (int i = 0; i < param_name.Length; i++)
        {
            // Integer columns go through TryToIntOrZero; text columns keep the cell exactly as
            // read.
            if (param_name[i].Equals("id")) id = param_values[i].TryToIntOrZero();
            else if (param_name[i].Equals("maskAlpha")) maskAlpha = param_values[i].TryToIntOrZero();
            else if (param_name[i].Equals("maskEnable")) maskEnable = param_values[i].TryToIntOrZero();
            else if (param_name[i].Equals("hollowOutPath")) hollowOutPath = param_values[i];
            else if (param_name[i].Equals("hollowOutClick")) hollowOutClick = param_values[i].TryToIntOrZero();
            else if (param_name[i].Equals("fingerType")) fingerType = param_values[i].TryToIntOrZero();
            else if (param_name[i].Equals("guiderPos")) guiderPos = param_values[i].TryToIntOrZero();
            else if (param_name[i].Equals("guideContent")) guideContent = param_values[i];
            else if (param_name[i].Equals("beGuidedPath1")) beGuidedPath1 = param_values[i];
            else if (param_name[i].Equals("nextStepType")) nextStepType = param_values[i].TryToIntOrZero();
            else if (param_name[i].Equals("nextCondition")) nextCondition = param_values[i];
            else if (param_name[i].Equals("Note")) note = param_values[i];
            else if (param_name[i].Equals("guideContentPos")) guideContentPos = param_values[i].TryToIntOrZero();
        }
    }
}
