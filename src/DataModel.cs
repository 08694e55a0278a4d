using LORSAFEN.Extension;

/// <summary>
/// 表格数据模型：一行数据按表头名称解析
/// </summary>
public abstract class DataModel
{
    /// <summary>
    /// 数据的键（表格中的Id）
    /// </summary>
    public abstract int GetKey();

    /// <summary>
    /// 解析
    /// </summary>
    /// <param name="param_name">参数名称</param>
    /// <param name="param_values">参数值</param>
    public abstract void ParseData(string[] param_name, string[] param_values);

    /// <summary>
    /// 转成整形，不能转换时为0
    /// </summary>
    protected int ParseInt(string str_Value)
    {
        return str_Value.TryToIntOrZero();
    }
}
