/*
 * Lists incoming friend requests and then recommended players in one divided list, with a heading
 * divider above each section. SetData records every player code in friendCodeList in display
 * order. It fills each cell from that player's data and registers the cell with
 * scrollRectItemListener. A button press on a cell turns the cell index back into a player code
 * and raises the public action for that button. RemoveFriendInfo hides a cell found by its code.
 */
using System;
using System.Collections.Generic;
using Ralmero.Localization;
using Ralmero.UI;
using UnityEngine;
using UnityEngine.UI;

public class SocialAddFriendPanel : UIPanelView {
	#region Public VARs
	/// <summary>
	/// Each action gets the player code of the pressed cell; an unset action is skipped.
	/// </summary>
	public Action<string> OnClickPlayerHome;
	public Action<string> OnClickAddPlayer;
	public Action<string> OnClickRemovePlayer;
	public Action<string> OnClickAcceptPlayer;
	#endregion

	#region Inspector VARs
	[SerializeField]
	protected DividedItemCellSetter friendCellSetter;

	[SerializeField]
	protected ScrollRectItemListener scrollRectItemListener;
	#endregion

	#region Private VARs
	/// <summary>
	/// Created by SetData; RemoveFriendInfo and button presses index into it, so SetData must run
	/// before them.
	/// </summary>
	private List<string> friendCodeList;	
	#endregion

	#region Public Functions
	/// <summary>
	/// friendCodeList holds received-request keys first, then recommended-player keys, so a
	/// recommended player's code sits at its own index plus receivedRequestsList.Count. Either
	/// dictionary may be null. The callback runs once both item batches have reported completion;
	/// when one list is null, once the other's has (with both null it never runs).
	/// </summary>
	public void SetData(Dictionary<string, object> receivedRequestsList, Dictionary<string, object> randomPlayerList, Action callback) {
		friendCodeList = new List<string> ();

		if (receivedRequestsList != null)
			friendCodeList.AddRange (receivedRequestsList.Keys);

		if (randomPlayerList != null)
			friendCodeList.AddRange (randomPlayerList.Keys);

		// Both headings are added even when their dictionary is null, so an empty section still
		// shows its title.
		friendCellSetter.AddDivider((idx, item) => {
			var txtItem = (ItemTextCell)item;
			txtItem.Text = RalmeroDynamicLocalizer.Get("RECEIVED_REQ");

			return true;
		});

		// Set by whichever completion handler finishes first (at once when a list is null, as its
		// handler never runs); the second handler sees it true and runs callback, so callback runs
		// once whatever the order.
		bool anotherReady = receivedRequestsList == null || randomPlayerList == null;
		if (receivedRequestsList != null) {
			friendCellSetter.SetItems (receivedRequestsList.Count,
				(idx, item) => {
					// Received requests nest the player fields under "profile", while recommended
					// players keep them at the top level.
					Dictionary<string, object> recordData = (Dictionary<string, object>)receivedRequestsList[friendCodeList[idx]];
					Dictionary<string, object> profileObj = (Dictionary<string, object>)recordData["profile"];

					var infoCell = (FriendInfoCell)item;

					infoCell.PlayerName = (string)profileObj["name"];
					infoCell.Level = GameDataManager.PlayerDataManager.GetLevel(Convert.ToInt32(profileObj["exp"])).ToString();
					infoCell.icon = ResourcesManager.GetIcon((string)profileObj["avatarId"]);

					// The largest unit that is at least 1 is shown, rounded by ToString("0"); for
					// example, 135 minutes ago gives TotalHours 2.25 and the hours text with "2".
					DateTime lastLogin = Convert.ToDateTime((string)profileObj["lastLogin"]);
					TimeSpan span = DateTime.UtcNow - lastLogin;

					if (span.TotalDays >= 1)
						infoCell.LastLogin = string.Format(RalmeroDynamicLocalizer.Get("LAST_LOGIN_D"), span.TotalDays.ToString("0"));
					else if (span.TotalHours >= 1)
						infoCell.LastLogin = string.Format(RalmeroDynamicLocalizer.Get("LAST_LOGIN_H"), span.TotalHours.ToString("0"));
					else if (span.TotalMinutes >= 1)
						infoCell.LastLogin = string.Format(RalmeroDynamicLocalizer.Get("LAST_LOGIN_M"), span.TotalMinutes.ToString("0"));
					else
						infoCell.LastLogin = string.Format(RalmeroDynamicLocalizer.Get("LAST_LOGIN_S"), span.TotalSeconds.ToString("0"));

					// Home is enabled only when the profile has a "car" entry.
					infoCell.SetButtonInteractable(FriendInfoCell.ButtonIdx.Home, profileObj.ContainsKey("car"));

					if (profileObj.ContainsKey("otherIds")) {
						SetOtherIdAvatar((List<object>)profileObj["otherIds"], infoCell.IconImage);
					}

					// Pending mode; here idx is also the code's position in friendCodeList, since
					// received requests come first.
					infoCell.SetButtonListener(FriendInfoCell.ButtonMode.Pending, idx, HandeleOnClickPlayerButton);

					scrollRectItemListener.AddItem (item.GetComponent<ScrollRectItem> ());

					// Items are enabled when the cell for the last received-request index is
					// filled.
					if (idx == receivedRequestsList.Count - 1)
						scrollRectItemListener.EnableItems ();

					return true;
				},
				() => {
					if (anotherReady)
						callback();
					else
						anotherReady = true;
				}
			);
		}

		friendCellSetter.AddDivider((idx, item) => {
			var txtItem = (ItemTextCell)item;
			txtItem.Text = RalmeroDynamicLocalizer.Get("RECOMMEND");

			return true;
		});

		if (randomPlayerList != null) {
			friendCellSetter.AddItems (randomPlayerList.Count,
				(idx, item) => {
					// Offset past the received-request keys, none when that list is null.
					int itemIdx = idx + (receivedRequestsList != null ? receivedRequestsList.Count : 0);

					Dictionary<string, object> playerData = (Dictionary<string, object>)randomPlayerList [friendCodeList [itemIdx]];

					var infoCell = (FriendInfoCell)item;

					infoCell.PlayerName = (string)playerData ["name"];
					infoCell.Level = GameDataManager.PlayerDataManager.GetLevel (Convert.ToInt32 (playerData ["exp"])).ToString ();
					infoCell.icon = ResourcesManager.GetIcon ((string)playerData ["avatarId"]);
					infoCell.SetButtonInteractable (FriendInfoCell.ButtonIdx.Home, playerData.ContainsKey ("car"));

					DateTime lastLogin = Convert.ToDateTime ((string)playerData ["lastLogin"]);
					TimeSpan span = DateTime.UtcNow - lastLogin;

					if (span.TotalDays >= 1)
						infoCell.LastLogin = string.Format (RalmeroDynamicLocalizer.Get ("LAST_LOGIN_D"), span.TotalDays.ToString ("0"));
					else if (span.TotalHours >= 1)
						infoCell.LastLogin = string.Format (RalmeroDynamicLocalizer.Get ("LAST_LOGIN_H"), span.TotalHours.ToString ("0"));
					else if (span.TotalMinutes >= 1)
						infoCell.LastLogin = string.Format (RalmeroDynamicLocalizer.Get ("LAST_LOGIN_M"), span.TotalMinutes.ToString ("0"));
					else
						infoCell.LastLogin = string.Format (RalmeroDynamicLocalizer.Get ("LAST_LOGIN_S"), span.TotalSeconds.ToString ("0"));

					if (playerData.ContainsKey ("otherIds")) {
						SetOtherIdAvatar ((List<object>)playerData ["otherIds"], infoCell.IconImage);
					}

					// Passing itemIdx rather than idx makes clicks resolve to this recommended
					// player's code.
					infoCell.SetButtonListener (FriendInfoCell.ButtonMode.New, itemIdx, HandeleOnClickPlayerButton);

					var scrollItem = item.GetComponent<ScrollRectItem>();
					// Recommended cells start with their content hidden; received-request cells
					// are registered without this call.
					scrollItem.HideContent();
					scrollRectItemListener.AddItem(scrollItem);

					if (idx == randomPlayerList.Count - 1)
						scrollRectItemListener.EnableItems ();

					return true;
				},
				() => {
					if (anotherReady)
						callback();
					else
						anotherReady = true;
				}
			);
		}
	}
		
	public void RemoveFriendInfo(string code) {
		// An unknown code gives -1 and nothing changes. The cell is only hidden and the code stays
		// in friendCodeList, so the indices of the other cells do not shift.
		var idx = friendCodeList.IndexOf (code);

		if (idx != -1) {
			var item = friendCellSetter.GetItem (idx);
			item.gameObject.SetActive (false);

			scrollRectItemListener.RemoveItem (item.GetComponent<ScrollRectItem> ());
		}
	}

	/// <summary>
	/// Maps the button to its action with the code at idx; any other ButtonIdx throws
	/// ArgumentOutOfRangeException.
	/// </summary>
	void HandeleOnClickPlayerButton(int idx, FriendInfoCell.ButtonIdx btnIdx) {
		
		switch (btnIdx) {
		case FriendInfoCell.ButtonIdx.Home:

			if (OnClickPlayerHome != null)
				OnClickPlayerHome (friendCodeList [idx]);
			
			break;
		case FriendInfoCell.ButtonIdx.Add:

			if (OnClickAddPlayer != null)
				OnClickAddPlayer (friendCodeList [idx]);

			break;
		case FriendInfoCell.ButtonIdx.Remove:

			if (OnClickRemovePlayer != null)
				OnClickRemovePlayer (friendCodeList [idx]);

			break;
		case FriendInfoCell.ButtonIdx.Accept:

			if (OnClickAcceptPlayer != null)
				OnClickAcceptPlayer (friendCodeList [idx]);

			break;
		default:
			throw new ArgumentOutOfRangeException ();
		}
	}

	/// <summary>
	/// Only the first otherIds entry is used. Its "identity" value is passed to FacebookManager to
	/// load the picture into avatarImage, and an empty list leaves the icon as it is.
	/// </summary>
	private void SetOtherIdAvatar(List<object> otherIds, Image avatarImage)
	{
		if (otherIds.Count > 0)
		{
			var identity = (Dictionary<string, object>)otherIds[0];
			var fbUid = (string)identity["identity"];
			FacebookManager.SetProfilePicture(fbUid, avatarImage);
		}
	}
	#endregion
}
