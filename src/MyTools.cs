using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// 工具类
/// </summary>
public static class MyTools
{
    /// <summary>
    /// 读取表格（Resources/Tables下制表符分隔的txt）：第0行是列名，第1行是说明，数据从第2行开始
    /// </summary>
    /// <param name="str_Name">表名</param>
    public static string[][] LoadTxt(string str_Name)
    {
        // A missing table gives a null TextAsset, and reading its text then throws.
        var txt = Resources.Load<TextAsset>("Tables/" + str_Name);
        return txt.text.Split('\n')
            .Select(line => line.TrimEnd('\r'))
            .Where(line => line.Length > 0)
            .Select(line => line.Split('\t'))
            .ToArray();
    }

    /// <summary>
    /// 时间转成Unix时间戳（秒）
    /// </summary>
    public static long DateTimeToUnixTimestamp(DateTime dateTime)
    {
        // Local times are converted to UTC first, and fractions of a second are cut off.
        return (long)(dateTime.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
    }

    /// <summary>
    /// 按钮按下的动画曲线：先略微超出，再回到原值
    /// </summary>
    public static AnimationCurve GetButtonAnimCurve()
    {
        // The scale peaks at 1.1 at 60% of the time, then settles at 1.
        return new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.6f, 1.1f), new Keyframe(1f, 1f));
    }
}
