/*
 * Lists sent friend requests and then current friends in one divided list. SetData chains the work
 * through completion handlers. The sent-request cells are filled first, then the "FRIEND" divider
 * and the friend cells are added. After that the items are enabled and the callback runs. Cell
 * indices map to player codes through friendCodeList, which button handlers, RemoveFriendInfo and
 * SetGiftExpireTime all use.
 */
using System;
using System.Collections.Generic;
using Ralmero.Localization;
using Ralmero.UI;
using UnityEngine;
using UnityEngine.UI;

public class SocialFriendPanel : UIPanelView {
	#region Public VARs
	public Action<string> OnClickPlayerHome;
	public Action<string> OnClickRemovePlayer;
	public Action<string> OnClickGiftPlayer;
	#endregion

	#region Inspector VARs
	[SerializeField]
	protected DividedItemCellSetter friendCellSetter;

	[SerializeField]
	protected ScrollRectItemListener scrollRectItemListener;
	#endregion

	#region Private VARs
	private List<string> friendCodeList;

	/// <summary>
	/// Gets a value indicating whether this <see cref="SocialFriendPanel"/> set data complete.
	/// </summary>
	/// <value><c>true</c> if data ready; otherwise, <c>false</c>.</value>
	public bool DataReady
	{
		get { return dataReady; }
	}

	/// <summary>
	/// Set once SetData passes its null check, before any cell is filled, and never cleared here.
	/// </summary>
	private bool dataReady;
	#endregion


	#region Public Functions
	/// <summary>
	/// Both dictionaries must be non-null, since Count is read on each. For example, with 2 sent
	/// requests and 3 friends, friendCodeList is [s0, s1, f0, f1, f2], and friend idx 1 maps to
	/// itemIdx 3.
	/// </summary>
	public void SetData(Dictionary<string, object> sentRequestsList, Dictionary<string, object> currentFriendList, Action callback) {
		// Without a setter nothing is built, the callback never runs and DataReady stays false.
		if (friendCellSetter == null)
			return;
		
		friendCodeList = new List<string> ();

		if (sentRequestsList.Count > 0)
			friendCodeList.AddRange (sentRequestsList.Keys);
		if (currentFriendList.Count > 0)
			friendCodeList.AddRange (currentFriendList.Keys);

		// The sent-request heading appears only when there are sent requests, while the friend
		// heading is always added.
		if (sentRequestsList.Count > 0) { 
			friendCellSetter.AddDivider((idx, item) => {
				var txtItem = (ItemTextCell)item;
				txtItem.Text = RalmeroDynamicLocalizer.Get("SENT_REQ");

				return true;
			});
		}

		dataReady = true;

		friendCellSetter.SetItems (sentRequestsList.Count, 
			(idx, item) => {
				// Sent requests pass inFrdList false, so they get Waiting mode and no gift timer.
				SetFrdItem((Dictionary<string, object>)sentRequestsList[friendCodeList[idx]], idx, (FriendInfoCell)item, false);

				var scrollItem = item.GetComponent<ScrollRectItem>();
				scrollItem.HideContent();
				scrollRectItemListener.AddItem(scrollItem);
				
				return true;
			}, 
			() => {
				
				// Built inside the completion handler so the friend section always follows the
				// sent-request cells.
				friendCellSetter.AddDivider((idx, item) => {
					var txtItem = (ItemTextCell)item;
					txtItem.Text = RalmeroDynamicLocalizer.Get("FRIEND");

					return true;
				});
					
				friendCellSetter.AddItems (currentFriendList.Count, 
					(idx, item) => {
						int itemIdx = idx + sentRequestsList.Count;

						SetFrdItem((Dictionary<string, object>)currentFriendList[friendCodeList[itemIdx]], itemIdx, (FriendInfoCell)item);	

						var scrollItem = item.GetComponent<ScrollRectItem>();
						scrollItem.HideContent();
						scrollRectItemListener.AddItem(scrollItem);

						return true;
					}, 
					() => {
						// Runs only after the friend cells report completion, which is the end of
						// the whole chain.
						scrollRectItemListener.EnableItems();

						callback();
					}
				);
			}
		);
	}

	/// <summary>
	/// Fills the fields both sections share; inFrdList picks InList mode with a gift timer, or
	/// Waiting mode for sent requests.
	/// </summary>
	void SetFrdItem(Dictionary<string, object> recordData, int idx, FriendInfoCell infoCell, bool inFrdList = true) {
		Dictionary<string, object> profileObj = (Dictionary<string, object>)recordData["profile"];

		infoCell.PlayerName = (string)profileObj["name"];
		infoCell.Level = GameDataManager.PlayerDataManager.GetLevel(Convert.ToInt32(profileObj["exp"])).ToString();
		infoCell.icon = ResourcesManager.GetIcon((string)profileObj["avatarId"]);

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

		if (profileObj.ContainsKey("otherIds")) {
			SetOtherIdAvatar((List<object>)profileObj["otherIds"], infoCell.IconImage);
		}

		if (inFrdList) {
			infoCell.SetButtonListener(FriendInfoCell.ButtonMode.InList, idx, HandeleOnClickPlayerButton);

			// Only friend records need "giftTime"; the timer ends one day after it, so a gift sent
			// 10 hours ago leaves 14 hours.
			DateTime giftTime = Convert.ToDateTime((string)recordData["giftTime"]);
			infoCell.SetGiftTimer(giftTime.AddDays(1));
		} else
			infoCell.SetButtonListener(FriendInfoCell.ButtonMode.Waiting, idx, HandeleOnClickPlayerButton);
	}

	private void SetOtherIdAvatar(List<object> otherIds, Image avatarImage)
	{
		if (otherIds.Count > 0)
		{
			var identity = (Dictionary<string, object>)otherIds[0];
			var fbUid = (string)identity["identity"];
			FacebookManager.SetProfilePicture(fbUid, avatarImage);
		}
	}

	/// <summary>
	/// An unknown code is ignored. The cell is hidden but its code stays listed, so other indices
	/// stay valid.
	/// </summary>
	public void RemoveFriendInfo(string code) {
		var idx = friendCodeList.IndexOf (code);

		// Disable
		if (idx != -1) {
			var item = friendCellSetter.GetItem (idx);
			item.gameObject.SetActive (false);

			scrollRectItemListener.RemoveItem (item.GetComponent<ScrollRectItem> ());
		}
	}

	/// <summary>
	/// Resets the gift timer of the cell holding this code; an unknown code is ignored.
	/// </summary>
	public void SetGiftExpireTime(string code, DateTime expireTime) {
		var idx = friendCodeList.IndexOf (code);

		if (idx != -1) {
			var item = (FriendInfoCell)friendCellSetter.GetItem (idx);
			item.SetGiftTimer (expireTime);
		}
	}

	/// <summary>
	/// Add and Accept are not handled here and throw ArgumentOutOfRangeException, like any other
	/// unlisted button.
	/// </summary>
	void HandeleOnClickPlayerButton(int idx, FriendInfoCell.ButtonIdx btnIdx) {

		switch (btnIdx) {
		case FriendInfoCell.ButtonIdx.Home:

			if (OnClickPlayerHome != null)
				OnClickPlayerHome (friendCodeList [idx]);

			break;
		case FriendInfoCell.ButtonIdx.Remove:

			if (OnClickRemovePlayer != null)
				OnClickRemovePlayer (friendCodeList [idx]);

			break;
		case FriendInfoCell.ButtonIdx.Gift:
			
			if (OnClickGiftPlayer != null)
				OnClickGiftPlayer (friendCodeList [idx]);

			break;
		default:
			throw new ArgumentOutOfRangeException ();
		}
	}
	#endregion
}
