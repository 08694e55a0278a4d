/*
 * Static event hub keyed by int ids. Each id holds one combined delegate, listeners are added or
 * removed with Delegate.Combine and Delegate.Remove, and BroadCast calls the delegate only when
 * its type matches the call's signature.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 事件中心：按id注册无参数或一个参数的监听，没有监听的广播什么也不做
/// </summary>
public static class EventCenter
{
    private static Dictionary<int, Delegate> dic_Events = new Dictionary<int, Delegate>();

    public static void AddListener(int id, Action callBack) { FnmAdd(id, callBack); }
    public static void AddListener<T>(int id, Action<T> callBack) { FnmAdd(id, callBack); }
    public static void RemoveListener(int id, Action callBack) { FnmRemove(id, callBack); }
    public static void RemoveListener<T>(int id, Action<T> callBack) { FnmRemove(id, callBack); }

    public static void BroadCast(int id)
    {
        Delegate callBack;
        // An id with no listeners, or whose delegate is not of the broadcast's type, is skipped
        // without error.
        if (dic_Events.TryGetValue(id, out callBack) && callBack is Action)
        {
            ((Action)callBack)();
        }
    }

    public static void BroadCast<T>(int id, T arg)
    {
        Delegate callBack;
        if (dic_Events.TryGetValue(id, out callBack) && callBack is Action<T>)
        {
            ((Action<T>)callBack)(arg);
        }
    }

    /// <summary>
    /// 同一个id的监听必须是同一种签名，不同签名时Delegate.Combine抛出异常
    /// </summary>
    private static void FnmAdd(int id, Delegate callBack)
    {
        Delegate old;
        dic_Events[id] = dic_Events.TryGetValue(id, out old) ? Delegate.Combine(old, callBack) : callBack;
    }

    private static void FnmRemove(int id, Delegate callBack)
    {
        Delegate old;
        if (!dic_Events.TryGetValue(id, out old)) return;
        var rest = Delegate.Remove(old, callBack);
        // When the last listener goes, the id is dropped, so the id can later take listeners of
        // another signature.
        if (rest == null) dic_Events.Remove(id);
        else dic_Events[id] = rest;
    }
}

/// <summary>
/// 游戏界面的事件id
/// </summary>
public enum BaseEventMode
{
    /// <summary>
    /// Later members count up from here, 2003 to 2008; GuideSuccess jumps to 4002.
    /// </summary>
    PointNumClick = 2002,
    SetShowHideLine,
    SetFormulaShowHide,
    SetGuideLineShowHide,
    SetDashLineShowHide,
    PointGuideLine,
    PintGuideDraw,
    PintGuideOver,
    GuideSuccess = 4002,
}
