using UnityEngine;

/// <summary>
/// 公式表（Fb）的一行：关卡Id、关卡预制体名称、公式图片和附加公式图片
/// </summary>
public class FBData : DataModel
{
    /// <summary>
    /// 关卡Id
    /// </summary>
    private int int_Id;

    /// <summary>
    /// 关卡预制体名称（Resources/Prefabs/DrawLine下）
    /// </summary>
    private string str_SourceName;

    /// <summary>
    /// 公式图片（TipAtlas中的精灵）
    /// </summary>
    private string str_FormulaImage;

    /// <summary>
    /// 附加公式图片（DetialExplainAtlas中的精灵，空或"0"表示没有）
    /// </summary>
    private string str_DetailFormulaImage;

    public int Int_Id { get { return int_Id; } }
    public string Str_SourceName { get { return str_SourceName; } }
    public string Str_FormulaImage { get { return str_FormulaImage; } }
    public string Str_DetailFormulaImage { get { return str_DetailFormulaImage; } }

    public override int GetKey()
    {
        return int_Id;
    }

    /// <summary>
    /// 解析
    /// </summary>
    /// <param name="param_name">参数名称</param>
    /// <param name="param_values">参数值</param>
    public override void ParseData(string[] param_name, string[] param_values)
    {
        // Names and values pair by position; the shorter array ends the loop, leaving later fields
        // at 0 or null.
        for (int i = 0; i < param_name.Length && i < param_values.Length; i++)
        {
            // Column names are matched case-sensitively; unknown columns are ignored and a
            // repeated column keeps its last value.
            if (param_name[i].Equals("id")) int_Id = ParseInt(param_values[i]);
            else if (param_name[i].Equals("sourceName")) str_SourceName = param_values[i];
            else if (param_name[i].Equals("formulaImage")) str_FormulaImage = param_values[i];
            else if (param_name[i].Equals("detailFormulaImage")) str_DetailFormulaImage = param_values[i];
        }
    }
}
