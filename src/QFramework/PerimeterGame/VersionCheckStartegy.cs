using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using System.Security.Cryptography;
using Debug = Debug.log;
using File = LORSAFEN.IO.File;

namespace QFramework.PerimeterGame
{
    public class DLLJson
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
            serverVersionDll = SerializeHelper.LoadJson<VersionDll>("http://192.168.0.196/");
        }
    }
}
