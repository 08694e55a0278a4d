/*
 * Shows a short-lived message panel. OnInit takes the text and lifetime from UIMaskPanelData and
 * starts two coroutines. One cycles the text through zero to three trailing dots. The other closes
 * the panel once Delay seconds of real time have passed.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace QFramework.PerimeterGame
{
    public class UIMaskPanelData : UIPanelData
    {
        public string Content;
        /// <summary>
        /// Measured against Time.realtimeSinceStartup, so Time.timeScale does not affect it. A
        /// value of zero or less closes the panel inside OnInit, because a coroutine runs up to its
        /// first yield synchronously.
        /// </summary>
        public float Delay;
    }
    public class UIMaskPanel : UIPanel
    {
		public const string NAME = "UIMaskPanel";
        #region UI结构代码块
        /// <summary>
        /// Txt_Content
        /// </summary>
		[SerializeField]
		public Text Txt_Content;
		#endregion

		protected override void ProcessMsg (int eventId, QMsg msg)
		{
		}

		protected override void OnInit (IUIData uiData)
		{
			mData = uiData as UIMaskPanelData ?? new UIMaskPanelData();
            // The dots advance with WaitForSeconds, which uses scaled time, unlike the close
            // timer.
            StartCoroutine("FnDoTxtAnim");
            StartCoroutine("FnDelayCloase");
        }

        IEnumerator FnDelayCloase()
        {
            float time=Time.realtimeSinceStartup;
            while ((Time.realtimeSinceStartup - time) < mData.Delay )
            {
                yield return null;
            }
            CloseSelf();
        }

        /// <summary>
        /// Each step lasts 0.5 s, so one full cycle (text, ·, ··, ···) takes 2 s. The loop has no
        /// exit and ends only when Unity stops the coroutine, for example on close.
        /// </summary>
        IEnumerator FnDoTxtAnim()
        {
            while (true)
            {
                Txt_Content.text = mData.Content;
                yield return new WaitForSeconds(0.5f);
                Txt_Content.text = mData.Content + "·";
                yield return new WaitForSeconds(0.5f);
                Txt_Content.text = mData.Content+"··";
                yield return new WaitForSeconds(0.5f);
                Txt_Content.text = mData.Content + "···";
                yield return new WaitForSeconds(0.5f);
            }
        }

        protected override void OnOpen (IUIData uiData)
		{
		}

		protected override void OnShow ()
		{
		}

		protected override void OnHide ()
		{
		}
			
		protected override void OnClose ()
		{
			
		}

        #region DataProperty

        private UIMaskPanelData mPrivateData = null;

        public UIMaskPanelData mData
        {
            get
            {
                return mPrivateData ?? (mPrivateData = new UIMaskPanelData());
            }
            set
            {
                mUIData = value;
                mPrivateData = value;
            }
        }

        #endregion
		protected override void ClearUIComponents()
		{
			Txt_Content = null;
			mData = null;
		}
	}
	
}
