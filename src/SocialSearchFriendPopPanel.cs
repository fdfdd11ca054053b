/*
 * Search popup whose first internal button passes the input field's current text to OnSearch, if a
 * handler is set.
 */
using System;
using Ralmero.UI;
using UnityEngine;
using UnityEngine.UI;

public class SocialSearchFriendPopPanel : UIPanelView {
	#region Inspector VARs
	[SerializeField]
	protected InputField input;
	#endregion

	#region Public VARs
	public Action<string> OnSearch;
	#endregion


	#region Protected Functions
	protected override void SetInternalBtns() {
		// Assigned with =, so it replaces any earlier onClick handler on that button.
		internalButtonAry [0].onClick = (_go) => {
			if (OnSearch != null)
				OnSearch(input.text);
		};

		base.SetInternalBtns ();
	}

	protected override void Set() {
		base.Set ();
	}
	#endregion

	#region Public Functions
	public void SetData() {
	}
	#endregion
}
