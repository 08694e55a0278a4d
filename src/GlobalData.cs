using UnityEngine;

/// <summary>
/// One row of the "Global" table: an int id and its value kept as raw text.
/// </summary>
public class GlobalData : DataModel
{
    /// <summary>
    /// Id
    /// </summary>
    private int int_Id;

    /// <summary>
    ///值
    /// </summary>
    private string str_value;

    /// <summary>
    /// Id
    /// </summary>
    public override int GetKey() {
		return int_Id;
	}
	
	/// <summary>
    /// 值
    /// </summary>
    public string Str_value {
		get {
			return str_value;
		}
	}
	
	/// <summary>
    /// 解析
    /// </summary>
    /// <param name="param_name">参数名称</param>
    /// <param name="param_values">参数值</param>
	public override void ParseData(string[] param_name, string[] param_values)
    {
		// Cells are matched by header name, so column order is free; other columns are ignored and
		// a missing column leaves the default.
		for (int i = 0; i < param_name.Length; i++) {
			if (param_name[i].Equals("id")) {
				int_Id = ParseInt(param_values[i]);
			} else if (param_name[i].Equals("strValue")) {
				str_value = param_values[i];
			}
		}
	}
}
