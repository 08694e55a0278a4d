/*
 * On start, asks a version check strategy whether a newer hotfix exists. If not, it enables the
 * ILKitBehaviour on this object directly. If so, it opens the hotfix check panel with both version
 * numbers and two callbacks. Cancel closes the panel and enables ILKitBehaviour with the current
 * load settings. Confirm runs the strategy's update; once that finishes, it turns off loading DLLs
 * and resources from streaming assets, then closes the panel and enables ILKitBehaviour. Every
 * path ends by enabling ILKitBehaviour.
 */
using QFramework.Example;
using UnityEngine;

namespace QFramework
{
    public class VersionCheck : MonoBehaviour
    {
        private void Start()
        {
            IVersionCheckStrategy checkStrategy = new RealVersionCheckStrategy();
            checkStrategy.VersionCheck((hasNewVersion, localVersion, serverVersion) =>
            {
                if (hasNewVersion)
                {
                    UIMgr.OpenPanel<UIHotFixCheckPanel>(new UIHotFixCheckPanelData()
                    {
                        ServerVersion = serverVersion.Version.ToString(),
                        LocalVersion = localVersion.Version.ToString(),
                        OnCancel = () =>
                        {
                            // The path must match the one passed when opening the panel below.
                            UIMgr.ClosePanel("resources://UIHotFixCheckPanel");
                            // GetComponent needs an ILKitBehaviour on the same GameObject;
                            // otherwise this call throws.
                            GetComponent<ILKitBehaviour>().Enable();
                        },
                        OnOk = () =>
                        {
                            //更新
                            checkStrategy.UpdateRes(() =>
                            {
                                //加载的热更流
                                ILKit.LoadDLLFromStreammingAssetsPath = false;
                                // Both flags are set inside the update callback, before Enable
                                // runs.
                                ResKit.LoadResFromStreammingAssetsPath = false;

                                UIMgr.ClosePanel("resources://UIHotFixCheckPanel");
                                GetComponent<ILKitBehaviour>().Enable();
                            });
                        },
                    }, null, "resources://UIHotFixCheckPanel");
                }
                else
                {
                    GetComponent<ILKitBehaviour>().Enable();
                }
            });
        }
    }
}
