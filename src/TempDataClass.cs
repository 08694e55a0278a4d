using UnityEngine;

/// <summary>
/// 临时数据暂存用
/// </summary>
public class TempDataClass {


    /// <summary>
    /// Has no members, so an instance carries no data.
    /// </summary>
    public TempDataClass() { }
}
