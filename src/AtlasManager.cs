using System.Collections.Generic;
using QFramework;
using UnityEngine;

/// <summary>
/// 通用图集，类名即图集名
/// </summary>
public class CommonAtlas
{
}

/// <summary>
/// 图集管理：图集预制体（Resources/Atlas下，带Atlas组件）只加载一次
/// </summary>
public class AtlasManager : Singleton<AtlasManager>
{
    private Dictionary<string, Atlas> dic_Atlas = new Dictionary<string, Atlas>();
    private ResLoader loader = ResLoader.Allocate();

    private AtlasManager()
    {
    }

    /// <summary>
    /// 通过图集名和精灵名获得精灵
    /// </summary>
    public Sprite FnGetSprite(string str_AtlasName, string str_SpriteName)
    {
        Atlas atlas;
        if (!dic_Atlas.TryGetValue(str_AtlasName, out atlas))
        {
            var obj = loader.LoadSync<GameObject>("Resources/Atlas/" + str_AtlasName);
            atlas = obj ? obj.GetComponent<Atlas>() : null;
            if (atlas) atlas.Atlas_name = str_AtlasName;
            // A missing atlas is cached as null: the load is not retried and every later lookup in
            // it returns null.
            dic_Atlas.Add(str_AtlasName, atlas);
        }
        return atlas ? atlas.GetSpriteByName(str_SpriteName) : null;
    }
}
