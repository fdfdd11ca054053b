/*
 * Declares a UIPanelView subclass with no members of its own, so all its behaviour comes from
 * UIPanelView.
 */
using UnityEngine;
using UnityEngine.UI;
using Vectrosity;
using DG.Tweening;
using Ralmero.Localization;
using Ralmero.UI;
using Ralmero.Farm;

public class SocietyPanelView : UIPanelView
{
	#region IDXENUM
	#endregion

	#region Unity Functions
	#endregion

	#region UIPanelView Implements
	#endregion

}
