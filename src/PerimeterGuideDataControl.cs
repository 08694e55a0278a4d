/*
 * Loads the "PerimeterGuide" text table once, on the first access to Instance, into a dictionary
 * of PerimeterGuideData keyed by id. It answers lookups for one step, for the step whose id is one
 * higher, or for the whole dictionary.
 */
using System.Collections.Generic;
using UnityEngine;

public class PerimeterGuideDataControl {


    private static PerimeterGuideDataControl _self;
    private Dictionary<int, PerimeterGuideData> dic_PerimeterData;

    public static PerimeterGuideDataControl Instance
    {
        get
        {
            if (_self == null)
            {
                _self = new PerimeterGuideDataControl();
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
        var list = MyTools.LoadTxt("PerimeterGuide");
        // Row 0 is the header that ParseData matches, and row 1 is skipped. Add throws if two rows
        // share an id.
        var paramName = list[0];
        dic_PerimeterData = new Dictionary<int, PerimeterGuideData>();
        dic_PerimeterData.Clear();
        //根据需求修改i的初始值
        for (int i = 2; i < list.Length; i++)
        {
            var param_values = list[i];
            PerimeterGuideData data = new PerimeterGuideData();
            data.ParseData(paramName, param_values);
            dic_PerimeterData.Add(data.GetKey(), data);
        }
    }

    public PerimeterGuideData FnGetDataByChapterId(int id)
    {
        PerimeterGuideData value;
        if (dic_PerimeterData.TryGetValue(id, out value))
        {
            return value;
        }
        return null;
    }

    public PerimeterGuideData FnGetNextDataByChapterId(int id)
    {
        PerimeterGuideData value;
        // "Next" means id plus one, so with ids 3 and 5 but no 4, asking after 3 returns null.
        if (dic_PerimeterData.TryGetValue(id + 1, out value))
        {
            return value;
        }
        return null;
    }

    public Dictionary<int, PerimeterGuideData> FnGetAllData()
    {
        // This returns the live dictionary, not a copy, so changes the caller makes affect later
        // lookups.
        return dic_PerimeterData;
    }
}
