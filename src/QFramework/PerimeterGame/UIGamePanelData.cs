/*
 * Declares an empty data type for the game panel, adding nothing to UIPanelData.
 */
using QFramework;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

namespace QFramework.PerimeterGame
{
  using Common.BDEvent;
  using BDFramework.Event;
    using BDFramework;

  public class UIGamePanelData : UIPanelData
  {

  }
}
