/*
 * Shows a single search result in one FriendInfoCell. SetFriendData stores the searched code, logs
 * the data and fills the name, level, icon and optional profile picture. It also wires the cell in
 * New mode. Each button press raises its matching action with the stored code, not a cell index.
 */
using System;
using System.Collections.Generic;
using Ralmero.UI;

public class SocialSearchFriendResultPopPanel : UIPanelView {
	#region Public VARs
	public Action<string> OnClickPlayerHome;
	public Action<string> OnClickAddPlayer;
	public Action<string> OnClickRemovePlayer;
	public Action<string> OnClickAcceptPlayer;
	#endregion

	#region Protected VARs
	/// <summary>
	/// Set by SetFriendData; until then the actions would receive null.
	/// </summary>
	protected string friendToSearch;
	#endregion

	#region Inspector VARs
	[UnityEngine.SerializeField]
	protected FriendInfoCell friendInfoCell;
	#endregion


	#region Public Functions
	public void SetFriendData(string _friendToSearch, Dictionary<string, object> playerData) {
		friendToSearch = _friendToSearch;

		RalmeroDebug.UpdateDictionary ("AddFriendData:", playerData);

		friendInfoCell.PlayerName = (string)playerData ["name"];
		friendInfoCell.Level = GameDataManager.PlayerDataManager.GetLevel (Convert.ToInt32 (playerData ["exp"])).ToString ();
		friendInfoCell.icon = ResourcesManager.GetIcon ((string)playerData ["avatarId"]);
		// The index 0 is ignored by the handler, which always uses friendToSearch.
		friendInfoCell.SetButtonListener (FriendInfoCell.ButtonMode.New, 0, HandeleOnClickPlayerButton);

		if (playerData.ContainsKey("otherIds")) {
			List<object> otherIds = (List<object>)playerData ["otherIds"];

			// Only the first otherIds entry supplies the picture; an empty list keeps the icon.
			if (otherIds.Count > 0) {
				var identity = (Dictionary<string, object>)otherIds [0];
				var fbUid = (string)identity["identity"];
				FacebookManager.SetProfilePicture(fbUid, friendInfoCell.IconImage);
			}
		}
	}
	#endregion

	#region Protected Functions
	void HandeleOnClickPlayerButton(int idx, FriendInfoCell.ButtonIdx btnIdx) {

		switch (btnIdx) {
		case FriendInfoCell.ButtonIdx.Home:

			if (OnClickPlayerHome != null)
				OnClickPlayerHome (friendToSearch);

			break;
		case FriendInfoCell.ButtonIdx.Add:

			if (OnClickAddPlayer != null)
				OnClickAddPlayer (friendToSearch);

			break;
		case FriendInfoCell.ButtonIdx.Remove:

			if (OnClickRemovePlayer != null)
				OnClickRemovePlayer (friendToSearch);

			break;
		case FriendInfoCell.ButtonIdx.Accept:

			if (OnClickAcceptPlayer != null)
				OnClickAcceptPlayer (friendToSearch);

			break;
		default:
			// Gift, or any other unlisted button, throws.
			throw new ArgumentOutOfRangeException ();
		}
	}
	#endregion
}
