/*
 * Loads the "Global" text table once, on the first access to Instance, into a dictionary of
 * GlobalData keyed by id, then builds a GlobalValueData from it. Callers read entries either as
 * raw strings or parsed as ints.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 全局数据
/// </summary>
public class GlobalDataControl {
    private static GlobalDataControl _self;
    private Dictionary<int, GlobalData> dic_AllGlobalData;

    /// <summary>
    /// 全局数据
    /// </summary>
    public GlobalValueData Cls_GloablValueData;

    public static GlobalDataControl Instance
    {
        get
        {
            if (_self == null)
            {
                _self = new GlobalDataControl();
                _self.InitTxtData();
            }
            return _self;
        }
    }
    /// <summary>
    /// 初始化模型对象
    /// </summary>
    private void InitTxtData()
    {
        var list = MyTools.LoadTxt("Global");
        // Row 0 is the header that ParseData matches; row 1 is skipped. Add throws if two rows
        // share an id.
        var paramName = list[0];
        dic_AllGlobalData = new Dictionary<int, GlobalData>();
        dic_AllGlobalData.Clear();
        //根据需求修改i的初始值
        for (int i = 2; i < list.Length; i++)
        {
            var param_values = list[i];
            GlobalData data = new GlobalData();
            data.ParseData(paramName, param_values);
            dic_AllGlobalData.Add(data.GetKey(), data);
        }

        // GlobalValueData's constructor reads its values back through Instance. _self is assigned
        // before InitTxtData runs, so that access returns this object rather than starting a
        // second load, and the dictionary must already be filled at this point.
        Cls_GloablValueData = new GlobalValueData();
    }
    public GlobalData FnGetDataById(int id)
    {
        if (dic_AllGlobalData.ContainsKey(id))
        {
            return dic_AllGlobalData[id];
        }
        return null;
    }

    /// <summary>
    /// 通过ID转成整形
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public int FnGetValueById(int id)
    {
        var tempData = FnGetDataById(id);

        if (tempData != null)
        {
            // int.Parse throws on a non-numeric value. A missing id instead returns int.MinValue
            // as a sentinel.
            return int.Parse(tempData.Str_value);
        }
        return int.MinValue;
    }

    public string FnGetStrValueById(int id)
    {
        var tempData = FnGetDataById(id);

        if (tempData != null)
        {
            return tempData.Str_value;
        }
        return null;
    }

}
