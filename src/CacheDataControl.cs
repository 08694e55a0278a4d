/*
 * Keeps level progress and game settings as two JSON files under Application.persistentDataPath
 * and reloads them at startup. The first read of Instance builds the singleton and runs FnmLoad
 * once. FnmLoad loads each file or falls back to defaults, pads the level list up to
 * FBDataControl.Instance.IntMaxNum entries, and restores each level's video count when the day has
 * changed. Nothing is written back on its own: callers change ClsCacheData or ClsGameSet and then
 * call FnSaveCacheData or FnSaveSetData.
 */
using System;
using System.Collections.Generic;
using System.IO;
using QFramework;
using UnityEngine;

/// <summary>
/// 关卡进度存档
/// </summary>
public class CacheData
{
    /// <summary>
    /// 每个关卡的数据（与Fb表的关卡一一对应）
    /// </summary>
    public List<PointData> AllPointList = new List<PointData>();

    /// <summary>
    /// 总星星数
    /// </summary>
    public int Int_TotalStar;

    /// <summary>
    /// 当前页数
    /// </summary>
    public int IntPageNum = 1;

    /// <summary>
    /// 共享的挑战次数（广告状态2）
    /// </summary>
    public int Int_ChaCount;

    /// <summary>
    /// 强制广告的奖励次数
    /// </summary>
    public int Int_RewardCount;

    /// <summary>
    /// 每页的完结奖励是否已经发放（页 -> 已发放）
    /// </summary>
    public Dictionary<int, bool> Dic_Reward = new Dictionary<int, bool>();

    /// <summary>
    /// 是否需要新手引导
    /// </summary>
    public bool IsNeedGuide = true;

    /// <summary>
    /// 最后一次读档的日期（yyyy-MM-dd）
    /// </summary>
    public string Str_LoadDay = DateTime.Today.ToString("yyyy-MM-dd");
}

/// <summary>
/// 游戏设置存档
/// </summary>
public class GameSet
{
    public bool Is_Music = true;
    public bool Is_Sound = true;

    /// <summary>
    /// 广告状态 1是每关的次数,2是共享次数和强制插屏
    /// </summary>
    public int Int_AdType;

    /// <summary>
    /// 广告平台 0不展示广告
    /// </summary>
    public int Int_AdPlatform;

    /// <summary>
    /// 版本号
    /// </summary>
    public string Str_Version;
}

/// <summary>
/// 存档管理：进度和设置保存在persistentDataPath下，重启后读回
/// </summary>
public class CacheDataControl
{
    private static CacheDataControl _self;

    public static CacheDataControl Instance
    {
        get
        {
            if (_self == null)
            {
                _self = new CacheDataControl();
                // Loading happens inside the getter, so GlobalDataControl.Instance and
                // FBDataControl.Instance must already be usable the first time anything touches
                // Instance.
                _self.FnmLoad();
            }
            return _self;
        }
    }

    /// <summary>
    /// 关卡进度
    /// </summary>
    public CacheData ClsCacheData { get; private set; }

    /// <summary>
    /// 游戏设置
    /// </summary>
    public GameSet ClsGameSet { get; private set; }

    private static string Str_CachePath { get { return Application.persistentDataPath + "/CacheData.json"; } }
    private static string Str_SetPath { get { return Application.persistentDataPath + "/GameSet.json"; } }

    private void FnmLoad()
    {
        var global = GlobalDataControl.Instance;
        // A missing file or a null result from LoadJson gives default settings built from global
        // values 1006 and 1015 and the app version. These defaults reach disk only through
        // FnSaveSetData.
        ClsGameSet = File.Exists(Str_SetPath) ? SerializeHelper.LoadJson<GameSet>(Str_SetPath) : null;
        if (ClsGameSet == null)
        {
            ClsGameSet = new GameSet
            {
                Int_AdType = global.FnGetValueById(1006),
                Int_AdPlatform = global.FnGetValueById(1015),
                Str_Version = Application.version
            };
        }

        ClsCacheData = File.Exists(Str_CachePath) ? SerializeHelper.LoadJson<CacheData>(Str_CachePath) : null;
        if (ClsCacheData == null)
        {
            ClsCacheData = new CacheData();
        }
        //每个关卡一个数据，第一关默认解锁
        for (int i = ClsCacheData.AllPointList.Count; i < FBDataControl.Instance.IntMaxNum; i++)
        {
            // The loop starts at the saved count, so existing entries keep their state and only
            // new levels are appended. Only index 0 starts unlocked, and a saved list longer than
            // IntMaxNum is left as it is.
            ClsCacheData.AllPointList.Add(new PointData
            {
                IsUnLock = i == 0,
                Int_ChaCount = global.Cls_GloablValueData.Int_ChaCount,
                Int_VedioCount = global.Cls_GloablValueData.Int_VedioCount
            });
        }
        //新的一天：每个关卡的看视频次数恢复
        string str_Today = DateTime.Today.ToString("yyyy-MM-dd");
        // Zero-padded year-month-day strings sort in date order, so an ordinal result above zero
        // means a later day. Only Int_VedioCount is refilled, not Int_ChaCount, and a clock set
        // back gives no refill.
        if (string.CompareOrdinal(str_Today, ClsCacheData.Str_LoadDay) > 0)
        {
            foreach (var point in ClsCacheData.AllPointList)
            {
                point.Int_VedioCount = global.Cls_GloablValueData.Int_VedioCount;
            }
        }
        // The new day stamp stays in memory until FnSaveCacheData runs; without a save, the next
        // launch compares against the old day again.
        ClsCacheData.Str_LoadDay = str_Today;
    }

    /// <summary>
    /// 保存关卡进度
    /// </summary>
    public void FnSaveCacheData()
    {
        SerializeHelper.SaveJson(ClsCacheData, Str_CachePath);
    }

    /// <summary>
    /// 保存设置
    /// </summary>
    public void FnSaveSetData()
    {
        SerializeHelper.SaveJson(ClsGameSet, Str_SetPath);
    }

    /// <summary>
    /// 记录关卡的星星数，只保留最好成绩，总星星数随之增加
    /// </summary>
    /// <param name="int_Point">关卡（0开始）</param>
    /// <param name="int_Star">星星数</param>
    public void FnSetSatrCount(int int_Point, int int_Star)
    {
        var point = ClsCacheData.AllPointList[int_Point];
        // Only an improvement counts: with a best of 1, a result of 3 adds 2 to Int_TotalStar and
        // stores 3, and a later 2 changes nothing. An index outside the list throws from the List
        // indexer.
        if (int_Star > point.Int_StarCount)
        {
            ClsCacheData.Int_TotalStar += int_Star - point.Int_StarCount;
            point.Int_StarCount = int_Star;
        }
    }
}
