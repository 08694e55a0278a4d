/*
 * Defines a hotfix version record, an integer version plus a list of asset names, and two static
 * holders that fill it from JSON. One holder reads the local copy under the platform folder in
 * streaming assets; the other reads the server copy from inside the project's data path. Each
 * holder's Version stays null until its loader runs.
 */
using System.Collections.Generic;
using UnityEngine;

namespace QFramework
{
    public class DLLVersion
    {
        public int Version;
        public List<string> Assets;
    }

    public static class LocalDllVersion
    {
        public static DLLVersion Version;

        public static void Load()
        {
            // The path takes the platform folder name from BDUtils, so each build platform reads
            // its own hotfix.json.
            var json = SerializeHelper.LoadJson<DLLVersion>(Application.streamingAssetsPath +
                                                            "/" +
                                                            BDFramework.Helper.BDUtils.GetPlatformName() +"/hotfix/hotfix.json");
            Version = json;
            Debug.Log("Local Version Loded:" + json.Version);
        }
    }

    public static class ServerDllVersion
    {
        public static DLLVersion Version;

        public static void Get()
        {
            Version = SerializeHelper.LoadJson<DLLVersion>(
                Application.dataPath + "/WebPlayerTemplates/HotfixServer/hotfix.json");
            Debug.Log("ServerJsonPath:" + Version.Version);
        }
    }
}
