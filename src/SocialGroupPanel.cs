/*
 * Tab bar: presses in the first internal button group raise OnClickTab with the tab index, and
 * ChangeSelectedTab puts state 1 on the chosen tab and state 0 on the others.
 */
using System;
using Ralmero.UI;
using UnityEngine;

public class SocialGroupPanel : UIPanelView {
	#region Public VARs
	public Action<int> OnClickTab;
	#endregion


	#region Protected Functions
	protected void handleOnClickTabInternalBtn(int _idx) {
		if (OnClickTab != null)
			OnClickTab (_idx);
	}

	protected override void SetInternalBtns() {
		internalButtonAry [0].onSubBtnClicked += handleOnClickTabInternalBtn;
		base.SetInternalBtns ();
	}
	#endregion

	#region Public Functions
	public void ChangeSelectedTab(int _idx) {
		for (int i = 0; i < internalButtonAry [0].Btns.Count; i++) {
			if (i == _idx)
				internalButtonAry [0] [i].RalmeroChangerAry [0].CurrentStateIndex = 1;
			else
				internalButtonAry [0] [i].RalmeroChangerAry [0].CurrentStateIndex = 0;
		}
	}
		
	/// <summary>
	/// Writes "current/limit", for example 12 and 50 give "12/50".
	/// </summary>
	public void SetFriendLimit(int current, int limit) {
		valueAry [0].text = string.Format("{0}/{1}", current, limit);
	}
	#endregion
}
