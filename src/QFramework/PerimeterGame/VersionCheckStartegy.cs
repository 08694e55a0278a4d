/*
 * Decides which hot-update DLL source to use and downloads a newer one. Each version is a JSON
 * record of ver, http and ad. The local version comes from the download record in
 * persistentDataPath if there is one, otherwise from the bundled streaming-assets hotfix.json; the
 * server version is loaded from the location GlobalDataControl returns. VersionCheck compares the
 * two, and FnBinCheck sets the DLL and resource load-source flags before the result callback runs.
 * UpdateRes downloads the file, saves it, rewrites the record and calls FnBinCheck again so the
 * flags follow the new record.
 */
using System;
using System.IO;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using System.Security.Cryptography;
using Debug = UnityEngine.Debug;
using File = LORSAFEN.IO.File;

namespace QFramework.PerimeterGame
{
    public class VersionDll
    {
        /// <summary>
        /// 热更新文件的版本号
        /// </summary>
        public float ver { get; set; }

        /// <summary>
        /// 热更新文件的下载地址
        /// </summary>
        public string http { get; set; }

        /// <summary>
        /// 热更新文件的路径地址
        /// </summary>
        public string ad { get; set; }
    }

    //本地版本
    public static class LocalVersionDll
    {
        /// <summary>
        /// Null until Got is called.
        /// </summary>
        public static VersionDll localVersionDll;

        public static void Got()
        {
            localVersionDll = SerializeHelper.LoadJson<VersionDll>(Application.streamingAssetsPath.CombinePath("AssetBundles/Android/hotfix.json"));
        }
    }

    //服务器版本
    public static class ServerVersionDll
    {
        public static VersionDll serverVersionDll;

        public static void Got()
        {
            serverVersionDll = SerializeHelper.LoadJson<VersionDll>(GlobalDataControl.Instance.FnGetStrValueById(1016));
        }
    }

    public interface IVersionCheckStartegy
    {
        void VersionCheck(Action<bool, VersionDll, VersionDll> act_Result);
        void UpdateRes(VersionDll serverVersion, Action act_Updated);
        void FnBinCheck(Action act_Checked);
    }

    /// <summary>
    /// 热更新检查：本地版本（已下载的记录优先）和服务器版本比较，下载服务器的热更新文件
    /// </summary>
    public class VersionCheckStartegy : IVersionCheckStartegy
    {
        /// <summary>
        /// 已下载的热更新记录
        /// </summary>
        private static string Str_RecordPath
        {
            get { return Application.persistentDataPath.CombinePath("hotfix/hotfix.json"); }
        }

        private static VersionDll FnmGetRecord()
        {
            // Null when nothing has been downloaded yet, which makes VersionCheck fall back to the
            // bundled version.
            return File.Exists(Str_RecordPath) ? SerializeHelper.LoadJson<VersionDll>(Str_RecordPath) : null;
        }

        /// <summary>
        /// 服务器连不上时当作没有新版本
        /// </summary>
        public void VersionCheck(Action<bool, VersionDll, VersionDll> act_Result)
        {
            var localVersion = FnmGetRecord();
            if (localVersion == null)
            {
                LocalVersionDll.Got();
                localVersion = LocalVersionDll.localVersionDll;
            }
            ServerVersionDll.Got();
            var serverVersion = ServerVersionDll.serverVersionDll;
            // Only a strictly higher server ver counts, and a null server record never does: local
            // 1.2 against server 1.3 gives true, equal versions give false.
            bool hasNewVersion = serverVersion != null && serverVersion.ver > localVersion.ver;
            Debug.Log("本地版本:" + localVersion.ver + " 服务器版本:" + (serverVersion == null ? "无" : serverVersion.ver.ToString()));
            // The result is delivered only after the load-source flags are set.
            FnBinCheck(() => act_Result(hasNewVersion, localVersion, serverVersion));
        }

        /// <summary>
        /// 下载服务器版本的热更新文件到persistentDataPath，记录新版本后回调；进度写在Const.flt_Progress
        /// </summary>
        public void UpdateRes(VersionDll serverVersion, Action act_Updated)
        {
            Const.flt_Progress = 0;
            var request = UnityWebRequest.Get(serverVersion.http);
            // Progress is polled once per frame instead of being awaited; downloadProgress runs
            // from 0 to 1.
            request.SendWebRequest();
            IDisposable poll = null;
            poll = Observable.EveryUpdate().Subscribe(_ =>
            {
                if (!request.isDone)
                {
                    Const.flt_Progress = request.downloadProgress;
                    return;
                }
                // Disposing first ensures the completion branch runs only once.
                poll.Dispose();
                if (request.error != null)
                {
                    Debug.Log("热更新下载失败:" + request.error);
                }
                else
                {
                    // The file name comes from the URL path alone, so .../files/hotfix.dll?x=1 is
                    // saved as hotfix/hotfix.dll.
                    var path = Application.persistentDataPath.CombinePath("hotfix/" + Path.GetFileName(new Uri(serverVersion.http).AbsolutePath));
                    File.WriteAllBytes(path, request.downloadHandler.data);
                    // ad is switched to the local path before saving, so later FnmGetRecord calls
                    // point at the downloaded file.
                    serverVersion.ad = path;
                    SerializeHelper.SaveJson(serverVersion, Str_RecordPath);
                    Debug.Log("热更新下载完成 V." + serverVersion.ver);
                }
                // Progress is forced to 1 whether the download succeeded or failed.
                Const.flt_Progress = 1;
                act_Updated();
                //回调里切到了persistentDataPath，以下载记录为准：下载失败时仍用原来的文件
                FnBinCheck(() => { });
            });
        }

        /// <summary>
        /// 不检查服务器：有已下载的热更新时从persistentDataPath加载，否则从streamingAssetsPath
        /// </summary>
        public void FnBinCheck(Action act_Checked)
        {
            var record = FnmGetRecord();
            // A record counts only if the file it names still exists; otherwise both loaders read
            // from streaming assets.
            bool b_Downloaded = record != null && File.Exists(record.ad);
            ILKit.LoadDLLFromStreammingAssetsPath = !b_Downloaded;
            ResKit.LoadResFromStreammingAssetsPath = !b_Downloaded;
            if (b_Downloaded)
            {
                Debug.Log("使用已下载的热更新 V." + record.ver);
            }
            act_Checked();
        }
    }
}
