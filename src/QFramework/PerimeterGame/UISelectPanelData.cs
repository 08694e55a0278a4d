/*
 * Option data for UISelectPanel; UIOverPanel's quit button sets DontPanelAnim.
 */
namespace QFramework.PerimeterGame
{
	using UnityEngine;

    public class UISelectPanelData : UIPanelData
    {
        public bool DontPanelAnim = false;
    }
	
}
