using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 图谱
/// </summary>
public class Atlas : MonoBehaviour
{
    /// <summary>
    /// 图集
    /// </summary>
    string atlas_name;

    /// <summary>
    /// 精灵
    /// </summary>
    public Sprite[] sprite_arr;

    /// <summary>
    /// 图谱的名字访问器
    /// </summary>
    /// <value>The name of the atlas.</value>
    public string Atlas_name
    {
        get
        {
            return atlas_name;
        }
        set
        {
            atlas_name = value;
        }
    }

    /// <summary>
    /// 通过精灵名称获得精灵
    /// </summary>
    /// <returns>The sprite by name.</returns>
    /// <param name="sprite_name">Sprite name.</param>
    public Sprite GetSpriteByName(string sprite_name)
    {
        // First exact name match wins; null entries are skipped and null is returned when none
        // match.
        for (int i = 0; i < sprite_arr.Length; i++)
        {
            if (sprite_arr[i] == null)
            {
                continue;
            }

            if (sprite_arr[i].name == sprite_name)
            {
                return sprite_arr[i];
            }
        }

        return null;
    }

    public List<Sprite> GetSpritesByFName(string f_name)
    {
        List<Sprite> list = new List<Sprite>();

        // Collects f_name + "1", "2", ... in order and stops at the first gap or after 99: with
        // run1 to run3 and run5 it returns three sprites; no f_name1 gives an empty list.
        for (int i = 1; i < 100; i++)
        {
            string spriteName = f_name + i;
            var sp = GetSpriteByName(spriteName);
            if (sp == null)
            {
                break;
            }
            list.Add(sp);
        }

        return list;
    }
}
