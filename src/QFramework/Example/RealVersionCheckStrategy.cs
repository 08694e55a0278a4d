using System;
using System.IO;
using UnityEngine;

namespace QFramework.Example
{
    public interface IVersionCheckStrategy
    {
        void VersionCheck(Action<bool, DLLVersion, DLLVersion> onResult);
        void UpdateRes(Action onUpdated);
    }

    /// <summary>
    /// Compares LocalDllVersion with ServerDllVersion; an update copies the server's Assets into
    /// persistentDataPath.
    /// </summary>
    public class RealVersionCheckStrategy : IVersionCheckStrategy
    {
        public void VersionCheck(Action<bool, DLLVersion, DLLVersion> onResult)
        {
            LocalDllVersion.Load();
            ServerDllVersion.Get();
            // Only a strictly newer server version asks for an update; equal or older gives false.
            onResult(ServerDllVersion.Version.Version > LocalDllVersion.Version.Version, LocalDllVersion.Version, ServerDllVersion.Version);
        }

        public void UpdateRes(Action onUpdated)
        {
            var serverPath = Application.dataPath + "/WebPlayerTemplates/HotfixServer/";
            foreach (var asset in ServerDllVersion.Version.Assets)
            {
                // Asset paths are relative, and each copy overwrites whatever is already there.
                var target = Application.persistentDataPath + "/" + asset;
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(serverPath + asset, target, true);
            }
            // The version is written only after every copy succeeds; a failed copy leaves the old
            // version recorded, so the next check offers the update again.
            SerializeHelper.SaveJson(ServerDllVersion.Version, Application.persistentDataPath + "/hotfix.json");
            onUpdated();
        }
    }
}
