/*
 * Decides on start-up how the game is launched. Before a fixed cutoff moment, or when there is no
 * network, it runs the bin check and then initialises ResMgr and enables GameLogic. Otherwise it
 * asks VersionCheckStartegy whether the server has a newer version. If it does, it opens the
 * loading panel, downloads the resources, turns off ILKit and ResKit loading from StreamingAssets
 * and then enables GameLogic; if not, it enables GameLogic at once. FnVersionCheckPlane offers the
 * same update through a confirm dialog with cancel and OK.
 */
using UnityEngine;
using System;

namespace QFramework.PerimeterGame
{
    public class VersionCheck : MonoBehaviour
    {
        private void Start()
        {
            if (FnIsOutTime())
            {
                //   没网去执行Bin的更新检查（依次检查）
                if (Application.internetReachability == NetworkReachability.NotReachable)
                {
                    FnCheckBinGotoLogic();
                    return;
                }

                Debug.Log("开始版本检查");
                FnVersionCheckLoading();
            }
            else
            {
                FnCheckBinGotoLogic();
            }
        }

        /// <summary>
        /// 没有热更的情况下（直接进入游戏）
        /// </summary>
        private void FnCheckBinGotoLogic()
        {
            var versionCheckStartegy = new VersionCheckStartegy();
            versionCheckStartegy.FnBinCheck(() =>
            {
                // ResMgr.Init runs only on this path; the version-check paths enable GameLogic
                // without it.
                ResMgr.Init();
                GetComponent<GameLogic>().Enable();
            });
        }

        private bool FnIsOutTime()
        {
            // Compares Unix timestamps of now and a fixed local date and returns true once now is
            // at or past it, so before that point no version check is attempted.
            var time = MyTools.DateTimeToUnixTimestamp(new DateTime(2020, 2, 1));
            if (MyTools.DateTimeToUnixTimestamp(DateTime.Now) >= time)
            {
                return true;
            }

            return false;
        }

        //  打开版本检查需要的UI(再下载热更新文件后，进入游戏)
        private void FnVersionCheckLoading()
        {
            IVersionCheckStartegy versionCheckStartegy = new VersionCheckStartegy();
            versionCheckStartegy.VersionCheck((hasNewVersion, loaclVersion, serverVersion) =>
            {
                if (hasNewVersion)
                {
                    UIMgr.OpenLoadingPanel(null, () =>
                    {
                        versionCheckStartegy.UpdateRes(serverVersion, () =>
                        {
                            // Cleared after a successful update so that ILKit and ResKit stop
                            // loading from the StreamingAssets path before GameLogic starts.
                            ILKit.LoadDLLFromStreammingAssetsPath = false;
                            ResKit.LoadResFromStreammingAssetsPath = false;
                            GetComponent<GameLogic>().Enable();
                        });
                    });
                }
                else
                {
                    GetComponent<GameLogic>().Enable();
                }
            });
        }

        private void FnVersionCheckPlane()
        {
            IVersionCheckStartegy versionCheckStartegy = new VersionCheckStartegy();
            versionCheckStartegy.VersionCheck((hasNewVersion, loaclVersion, serverVersion) =>
            {
                if (hasNewVersion)
                {
                    UIMgr.OpenPanel<UIHotFixCheck>(UILevel.Const, new UIHotFixCheckData()
                    {
                        Str_ServerVersion = serverVersion.ver.ToString(),
                        Str_LocalVersion = loaclVersion.ver.ToString(),
                        OnCancel = () =>
                        {
                            //点击取消的时候
                            UIMgr.ClosePanel(UIHotFixCheck.NAME);
                            // Cancelling skips the update and starts the game with the current
                            // version.
                            GetComponent<GameLogic>().Enable();
                        },
                        OnOk = () =>
                        {
                            //点击确认的时候
                            versionCheckStartegy.UpdateRes(serverVersion, () =>
                            {
                                ILKit.LoadDLLFromStreammingAssetsPath = false;
                                ResKit.LoadResFromStreammingAssetsPath = false;
                                // The dialog is closed only after UpdateRes completes.
                                UIMgr.ClosePanel(UIHotFixCheck.NAME);
                                GetComponent<GameLogic>().Enable();
                            });
                        }
                    });
                }
                else
                {
                    GetComponent<GameLogic>().Enable();
                }
            });
        }
    }
}
