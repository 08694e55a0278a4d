// Stand-in for QFramework's Res Kit, ILKit, singletons, SerializeHelper, Log, AddTo and the
// extension methods the game calls. Asset names load from Application.dataPath: "Resources/..."
// by path, "resources://Name" from Resources/, a bare name by asset name as a bundle would.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace QFramework
{
    public interface IRes
    {
        Object Asset { get; }
    }

    public class ResLoader
    {
        class Res : IRes
        {
            public Object Asset { get; set; }
        }

        readonly List<(string name, Action<bool, IRes> listener)> toLoad = new List<(string, Action<bool, IRes>)>();

        public static ResLoader Allocate() => new ResLoader();

        static Object Load(string name, Type type)
        {
            if (name.StartsWith("resources://")) return Assets.Load("Resources/" + name.Substring(12), type);
            if (name.StartsWith("Resources/")) return Assets.Load(name, type);
            var path = Assets.FindByName(name);
            return path == null ? null : Assets.Load(path, type);
        }

        public T LoadSync<T>(string assetName) where T : Object
        {
            var asset = (T)Load(assetName, typeof(T));
            if (asset == null) UnityEngine.Debug.LogError("ResLoader: failed to load " + assetName);
            return asset;
        }

        /// <summary>
        /// The bundle name is ignored in this stub, so the asset is found by its name alone, unlike
        /// Res Kit, which looks the asset up in the named bundle.
        /// </summary>
        public T LoadSync<T>(string ownerBundle, string assetName) where T : Object => LoadSync<T>(assetName);
        public Sprite LoadSprite(string spriteName) => LoadSync<Sprite>(spriteName);
        public Sprite LoadSprite(string bundleName, string spriteName) => LoadSync<Sprite>(spriteName);

        /// <summary>
        /// The lastOrder flag is ignored in this stub. Names are always loaded in the order they
        /// were added.
        /// </summary>
        public void Add2Load(string assetName, Action<bool, IRes> listener = null, bool lastOrder = true) => toLoad.Add((assetName, listener));

        public void Add2Load(List<string> assetNames)
        {
            foreach (var n in assetNames) Add2Load(n);
        }

        /// <summary>Loads what was added on the next frame, calls each listener, then the callback.</summary>
        public void LoadAsync(Action listener = null)
        {
            var batch = new List<(string name, Action<bool, IRes> listener)>(toLoad);
            toLoad.Clear();
            Action hook = null;
            hook = () =>
            {
                PlayerLoop.updateHooks.Remove(hook);
                foreach (var (name, callback) in batch)
                {
                    var asset = Load(name, typeof(GameObject)) ?? Load(name, typeof(Object));
                    callback?.Invoke(asset != null, new Res { Asset = asset });
                }
                listener?.Invoke();
            };
            PlayerLoop.updateHooks.Add(hook);
        }

        /// <summary>
        /// This stub only drops the names still waiting to load. Res Kit's loader also releases the
        /// assets it loaded.
        /// </summary>
        public void Recycle2Cache() => toLoad.Clear();
    }

    public static class ResMgr
    {
        public static void Init()
        {
            // This stub only logs which folder resources would come from and sets nothing up,
            // unlike Res Kit, which prepares its resource loading here.
            UnityEngine.Debug.Log("ResMgr.Init: resources from " + (ResKit.LoadResFromStreammingAssetsPath ? "streaming assets" : "persistent data"));
        }
    }

    public static class ResKit
    {
        public static bool LoadResFromStreammingAssetsPath = true;
    }

    public static class ILKit
    {
        public static bool LoadDLLFromStreammingAssetsPath = true;
    }

    /// <summary>Starts the scripted (hot-fix) layer when enabled; here it says so.</summary>
    public class ILKitBehaviour : MonoBehaviour
    {
        void OnEnable() => UnityEngine.Debug.Log("ILKitBehaviour enabled: scripts from " +
                                     (ILKit.LoadDLLFromStreammingAssetsPath ? "streaming assets" : "persistent data"));
    }

    public interface ISingleton
    {
        void OnSingletonInit();
    }

    public abstract class Singleton<T> : ISingleton where T : Singleton<T>
    {
        static T mInstance;

        public static T Instance
        {
            get
            {
                if (mInstance == null)
                {
                    mInstance = (T)Activator.CreateInstance(typeof(T), true);
                    mInstance.OnSingletonInit();
                }
                return mInstance;
            }
        }

        public virtual void OnSingletonInit() { }
    }

    public static class MonoSingletonProperty<T> where T : MonoBehaviour, ISingleton
    {
        static T mInstance;

        public static T Instance
        {
            get
            {
                if (mInstance == null)
                {
                    mInstance = new GameObject(typeof(T).Name).AddComponent<T>();
                    Object.DontDestroyOnLoad(mInstance.gameObject);
                    mInstance.OnSingletonInit();
                }
                return mInstance;
            }
        }
    }

    public static class SerializeHelper
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(3) };

        /// <summary>Reads a JSON file, or an http address; default when it cannot be read.</summary>
        public static T LoadJson<T>(string path) where T : class
        {
            try
            {
                var text = path.StartsWith("http://") || path.StartsWith("https://")
                    ? client.GetStringAsync(path).GetAwaiter().GetResult()
                    : File.ReadAllText(path);
                return JsonConvert.DeserializeObject<T>(text);
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogWarning("SerializeHelper.LoadJson " + path + ": " + e.Message);
                return null;
            }
        }

        public static void SaveJson(object obj, string path)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, JsonConvert.SerializeObject(obj, Formatting.Indented));
        }
    }

    public static class Log
    {
        public static void LogInfo(object msg) => UnityEngine.Debug.Log(msg);
    }

    public static class IActionChainExtention
    {
        class DisposeOnDestroy : MonoBehaviour
        {
            internal readonly List<IDisposable> disposables = new List<IDisposable>();

            void OnDestroy()
            {
                foreach (var d in disposables) d.Dispose();
            }
        }

        /// <summary>Disposes the subscription when the component's GameObject is destroyed.</summary>
        public static T AddTo<T>(this T self, Component component) where T : IDisposable
        {
            var trigger = component.GetComponent<DisposeOnDestroy>() ?? component.gameObject.AddComponent<DisposeOnDestroy>();
            trigger.disposables.Add(self);
            return self;
        }
    }

    public static class QFrameworkExtensions
    {
        public static bool IsNull<T>(this T selfObj) where T : class => selfObj == null;

        public static string CombinePath(this string selfPath, string toCombinePath) => Path.Combine(selfPath, toCombinePath).Replace('\\', '/');

        public static T Enable<T>(this T selfBehaviour) where T : Behaviour
        {
            selfBehaviour.enabled = true;
            return selfBehaviour;
        }

        public static T ColorAlpha<T>(this T selfGraphic, float alpha) where T : Graphic
        {
            var c = selfGraphic.color;
            selfGraphic.color = new Color(c.r, c.g, c.b, alpha);
            return selfGraphic;
        }

        public static T As<T>(this Object selfObj) where T : Object => selfObj as T;

        public static GameObject Instantiate(this GameObject selfObj) => Object.Instantiate(selfObj);
    }
}

namespace QFramework.Pool
{
    /// <summary>UISelectPanel imports this namespace and uses nothing in it.</summary>
    public interface IPoolable { }
}
