/*
 * Loads Unity assets through one QFramework ResLoader shared behind a singleton. The typed helpers
 * load synchronously, by name alone or by an asset name plus name. FnLoadAsyncSomeObject queues
 * fixed names and loads them asynchronously. CleanRes returns the loader to its pool and drops it,
 * and the lazy getter allocates a new one on next use.
 */
using System.Collections.Generic;
using QFramework;
using UnityEngine;

/// <summary>
/// 加载资源管理器
/// </summary>
public class ResourcesManager : Singleton<ResourcesManager> {
    private ResLoader _loader;

    public ResLoader Loader {
        get {
            // Lazy allocation: the first access, or the first after CleanRes, takes a loader from
            // ResLoader.Allocate.
            if (_loader == null) {
                _loader = ResLoader.Allocate();
            }

            return _loader;
        }
        set => _loader = value;
    }

    /// <summary>
    /// Private, so the only instance comes through Singleton&lt;ResourcesManager&gt;.Instance.
    /// </summary>
    private ResourcesManager() {
    }

    public GameObject FnGetObjectByName(string name, string assetName = null) {
        // A null assetName loads by name alone. Otherwise assetName is passed first and name
        // second, and the other helpers follow the same pattern.
        if (assetName.IsNull()) {
            return Loader.LoadSync<GameObject>(name);
        }

        return Loader.LoadSync<GameObject>(assetName, name);
    }

    public Texture2D FnGetTextureByName(string name, string assetName = null) {
        if (assetName.IsNull()) {
            return Loader.LoadSync<Texture2D>(name);
        }

        return Loader.LoadSync<Texture2D>(assetName, name);
    }

    public Sprite FnGetSpriteByName(string name, string assetName = null)
    {
        if (assetName.IsNull()) { 
            return Loader.LoadSprite(name);
        }
        return Loader.LoadSprite(assetName, name);
    }
    
    public AudioClip FnGetAudioByName(string name, string assetName = null)
    {
        if (assetName.IsNull()) { 
            return Loader.LoadSync<AudioClip>(name);
        }
        return Loader.LoadSync<AudioClip>(assetName,name);
    }
    
    /// <summary>
    /// 异步进行资源加载
    /// </summary>
    public void FnLoadAsyncSomeObject()
    {
        //添加加载
        Loader.Add2Load("TestObj", (succeed, res) =>
        {
            // Only a successful load is instantiated. TestObj1 and the batch are loaded without
            // per-asset handling.
            if (succeed)
            {
                res.Asset.As<GameObject>().Instantiate();
            }
        }, true);

        Loader.Add2Load("TestObj1", (succeed, res) =>
        {
   
        }, true);

        //批量加载
        Loader.Add2Load(new List<string>
        {
            "TestObj2",
            "TestObj3",
            "TestObj4"
        });

        //异步开始加载
        Loader.LoadAsync(() => //加载完成的时候才会调用回调
        {
            Log.LogInfo("资源加载成功");
        });
    }

    /// <summary>
    /// 清理资源
    /// </summary>
    public void CleanRes()
    {
      // Reading Loader allocates one when absent, so this branch always runs. Setting null makes
      // the next access allocate a fresh loader.
      if (Loader != null)
      {
          Loader.Recycle2Cache();
          Loader = null;
      }
    }
}
