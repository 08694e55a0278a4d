/*
 * Builds, on the first access to Instance, a dictionary of FBData rows parsed from the "Fb" text
 * table and records the largest row id. It then serves lookups by id for a whole row or for its
 * name, formula or detail-formula string. Every lookup returns null for an id that is not in the
 * table.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 公式表
/// </summary>
public class FBDataControl
{
    
    private static FBDataControl _self;

    private Dictionary<int, FBData> dic_AllFBData;

    /// <summary>
    /// 行数
    /// </summary>
    private int int_MaxId = 0;

    public static FBDataControl Instance
    {
        get
        {
            if (_self == null)
            {
                // The object is created and loaded inside the getter, so callers never get an
                // instance whose dictionary is still empty.
                _self = new FBDataControl();
                _self.InitTxtData();               
            }
            return _self;
        }
    }

    /// <summary>
    /// 最大行数
    /// </summary>
    public int IntMaxNum
    {
        get
        {
            return int_MaxId;
        }
    }

    //初始化表格
    private void InitTxtData()
    {
        int_MaxId = 0;
        var list = MyTools.LoadTxt("Fb");
        // Row 0 holds the column names that ParseData matches against. The loop starts at row 2,
        // so row 1 is never parsed.
        var paramName = list[0];
        dic_AllFBData = new Dictionary<int, FBData>();
        dic_AllFBData.Clear();
        //根据需求修改i的初始值
        for (int i = 2; i < list.Length; i++)
        {
            var param_values = list[i];
            FBData data = new FBData();
            data.ParseData(paramName, param_values);
            // Dictionary.Add throws on a repeated key, so two rows with the same key stop the
            // load.
            dic_AllFBData.Add(data.GetKey(), data);
            // int_MaxId ends as the highest Int_Id seen, not the row count: ids 1, 2 and 7 give 7.
            if (data.Int_Id > int_MaxId)
            {
                int_MaxId = data.Int_Id;
            }
        }
    }

    /// <summary>
    /// 通过id拿到公式表中的一个数据
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public FBData FnGetDataById(int id)
    {
        if (dic_AllFBData.ContainsKey(id))
        {
            return dic_AllFBData[id];
        }
        return null;
    }

    /// <summary>
    /// 通过id拿到公式表中的来源名称
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public string FnGetNameById(int id)
    {
        if (dic_AllFBData.ContainsKey(id))
        {
            return dic_AllFBData[id].Str_SourceName;
        }
        return null;
    }

    /// <summary>
    /// 通过id拿到公式表中的公式
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public string FnGetFormulaNameById(int id)
    {
        if (dic_AllFBData.ContainsKey(id))
        {
            return dic_AllFBData[id].Str_FormulaImage;
        }
        return null;
    }

    /// <summary>
    /// 通过id拿到公式表中的附加公式
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public string FnGetDetailFormulaNameById(int id)
    {
        string sourceName = null;
        if (dic_AllFBData.ContainsKey(id))
        {
            sourceName = dic_AllFBData[id].Str_DetailFormulaImage;
            // A blank cell and the literal "0" both mean there is no detail formula and come back
            // as null, the same as an unknown id.
            if (string.IsNullOrEmpty(sourceName) || sourceName == "0") sourceName = null;
        }
        return sourceName;
    }
}
