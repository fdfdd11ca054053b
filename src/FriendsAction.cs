/*
 * Drives the friends page of the social group: once the friend panel's enter animation ends, it
 * refreshes the friend list from the social manager and fills the panel, then reacts to the
 * panel's gift, profile, remove and panel-button events. Friend data is read back from the social
 * manager by friend code on each click, so handlers see whatever the last refresh stored. Gifting
 * one friend, gifting all, and removing a friend each run behind a loader page or loading popup
 * that is taken down in the server callback. Profile popups can also start a test race through the
 * base class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Newtonsoft.Json.Linq;
using HutongGames.PlayMaker;
using Stores;
using TouchScript.Pointers;
using Ralmero.Localization;

[ActionCategory("GameUI")]
public class FriendsAction : SocialGroupAction
{
	protected Dictionary<string, Dictionary<string, object>> playerPartDictDict;
	protected Dictionary<PartsType, List<string>> playerPartsTypeList;

	/// <summary>
	/// Set in firstPageEntering; every handler and callback below writes to this panel, so they
	/// rely on the page having been entered first.
	/// </summary>
	private SocialFriendPanel friendPanel;

	/// <summary>
	/// Firsts the page entering.
	/// </summary>
	protected override void firstPageEntering()
	{
		// Fetch Panel
		friendPanel = (SocialFriendPanel)MainUIController.Instance.GetPanelView(MainUIController.PanelViewID.SocialFriend);

		// Register
		friendPanel.OnEnterAnimComplete +=  HandleOnPanelEnterAnimationEnd;
        friendPanel.PlayAnimation(0, true);
        friendPanel.PlayViewEnterAnimation();
        friendPanel.OnClickGiftPlayer += HandleOnClickGiftFriend;
		friendPanel.OnClickPlayerHome += HandleOnClickFriendHome;
		friendPanel.OnClickRemovePlayer += HandleOnClickRemoveFriend;
		friendPanel.OnClickPanelButton += HandleOnClickPanelButton;

		base.firstPageEntering();
	}

	/// <summary>
	/// Ats the begin leave.
	/// </summary>
	/// <param name="_executingEvent">Executing event.</param>
	protected override void atBeginLeave(string _executingEvent)
	{
		// Hides the loader here as well, so leaving while the friend list is still loading does
		// not leave it on screen.
		MainUIController.Instance.SetLoaderVisible(false);
		base.atBeginLeave(_executingEvent);
	}

	/// <summary>
	/// Adds the player info popup.
	/// </summary>
	/// <param name="targetPlayerInfo">Target player info.</param>
	protected void AddPlayerInfoPopup(string friendCode, Dictionary<string, object> targetPlayerInfo){
		// Opens the profile popup with only the delete button made visible in onCreated. RACE
		// starts a test race with this profile and closes the popup, DEL_FRIEND goes through the
		// same confirm flow as the panel's remove button, and GUILD and ADD_FRIEND do nothing.
		PopupController.AddPlayerInfoPopup(
			targetPlayerInfo,
			true, // raceable
			"FRIEND",
			(int btnIdx) => {
				switch ((PlayerInfoPopup.ButtonIdx)btnIdx) {
					case PlayerInfoPopup.ButtonIdx.GUILD:
						break;
					case PlayerInfoPopup.ButtonIdx.RACE:
						startTestRace(targetPlayerInfo);
						PopupController.RemoveTopPopup();
						break;
					case PlayerInfoPopup.ButtonIdx.ADD_FRIEND:
						break;
					case PlayerInfoPopup.ButtonIdx.DEL_FRIEND:
						HandleOnClickRemoveFriend(friendCode);
						break;
				}
			},
			(PopupPanel.ResponseEnum response) => {}, // onResponded
			(PopupPanel popup) => {
				((PlayerInfoPopup)popup).SetButtonVisible(new PlayerInfoPopup.ButtonIdx[] {
					PlayerInfoPopup.ButtonIdx.DEL_FRIEND
				});
			} // onCreated
		);
	}

	void HandleOnClickPanelButton (int _idx)
	{
		// Only index 0, gift all, is handled; other panel buttons are ignored.
		if (_idx == 0) {
			HandleOnClickGiftAll ();
		}
	}

	void HandleOnClickGiftAll ()
	{
		// Copies the keys so the walk below works on a fixed snapshot; with no friends it returns
		// before the loading popup is shown, so there is nothing to remove.
		List<string> friendCodeList = new List<string> (GameDataManager.SocialManager.FriendList.Keys);
		if (friendCodeList.Count == 0) {
			return;
		}

		PopupController.AddLoadingPopup();
		StartSendGift (friendCodeList, 0, () => {
			PopupController.RemoveLoadingPopup();
		});
	}

	/// <summary>
	/// Sends gifts one friend at a time by recursing from each send callback, so only one request
	/// is in flight. The index walks the list and callback runs once it passes the end: with three
	/// codes, indices 0, 1 and 2 are handled and the call with index 3 invokes callback.
	/// </summary>
	void StartSendGift (List<string> list, int startIdx, Action callback)
	{
		// Finish
		if (startIdx >= list.Count) {
			callback ();
			return;
		}

		string friendCode = list[startIdx];
		Dictionary<string, object> friendInfo = GameDataManager.SocialManager.GetFriendData (friendCode);
		string friendId = (string)friendInfo["friendId"];

		// A friend whose giftTime plus one day is still ahead is skipped without a request; for
		// example, a gift sent 20 hours ago leaves about 4 hours, so the next index is tried at
		// once.
		TimeSpan expire = DateTime.Parse((string)friendInfo["giftTime"]).AddDays(1) - DateTime.UtcNow;
		if (expire.TotalSeconds > 0) {
			StartSendGift (list, (startIdx + 1), callback);
		} else {
			GameDataManager.SocialManager.SendGiftPoints (friendCode, friendId, (success) => {
				if (success && friendPanel != null) {
					// On success the panel's cooldown is set to one day from now, matching the
					// check above; the walk goes on whether or not the send succeeded.
					friendPanel.SetGiftExpireTime (friendCode, System.DateTime.UtcNow.AddDays (1));
				}
				StartSendGift (list, (startIdx + 1), callback);
			}, true);
		}
	}

	void HandleOnClickGiftFriend (string friendCode)
	{
		// Codes not in the friend list do nothing; the send runs inside the loader page's setup
		// callback, and the loader is removed when the server answers, success or not.
		if (GameDataManager.SocialManager.HasFriendData (friendCode)) {
			Dictionary<string, object> friendInfo = GameDataManager.SocialManager.GetFriendData (friendCode);
			string friendId = (string)friendInfo["friendId"];
			addPage (
				MainUIController.PageEnum.Loader,
				null,
				() => {
					GameDataManager.SocialManager.SendGiftPoints(friendCode, friendId, (success) => {
						if (success) {
							friendPanel.SetGiftExpireTime (friendCode, System.DateTime.UtcNow.AddDays (1));
						}
						removePage (MainUIController.PageEnum.Loader, null);
					},false);
				},
				ChangePanelSubmission.ChangeActionFlag.IgnoreTitle
			);
		}
	}

	void HandleOnClickFriendHome (string friendCode)
	{
		// Friends are looked up before sent requests, so a code in both shows the friend profile;
		// a code in neither opens nothing.
		if (GameDataManager.SocialManager.HasFriendData (friendCode)) {
			Dictionary<string, object> friendInfo = GameDataManager.SocialManager.GetFriendData (friendCode);
			Dictionary<string, object> profile = (Dictionary<string, object>)friendInfo ["profile"];
			AddPlayerInfoPopup (friendCode, profile);
		} else if (GameDataManager.SocialManager.IsRequestSent(friendCode)) {
			Dictionary<string, object> friendInfo = GameDataManager.SocialManager.GetSentRequest (friendCode);
			Dictionary<string, object> profile = (Dictionary<string, object>)friendInfo ["profile"];
			AddPlayerInfoPopup (friendCode, profile);
		}
	}

	/// <summary>
	/// A pending sent request is cancelled through RejectFriendRequest with no time limit, while an
	/// actual friend can only be removed once a day has passed since addTime. Both paths ask for
	/// confirmation, show the loader while the server works, and close the top popup in the
	/// callback.
	/// </summary>
	void HandleOnClickRemoveFriend (string friendCode)
	{
		if (GameDataManager.SocialManager.IsRequestSent (friendCode)) {
			Dictionary<string, object> friendInfo = GameDataManager.SocialManager.GetSentRequest (friendCode);
			Dictionary<string, object> profile = (Dictionary<string, object>)friendInfo ["profile"];
			PopupPanel popup = PopupController.AddConfirmPopup (string.Empty, string.Format(RalmeroDynamicLocalizer.Get("DELETE_FRIEND_COMFIRM"), (string)profile["name"]), RalmeroDynamicLocalizer.Get("Yes"), RalmeroDynamicLocalizer.Get("No"));
			popup.onResponded = delegate (PopupPanel.ResponseEnum _response) {
				if (_response == PopupPanel.ResponseEnum.Yes) {
					addPage (MainUIController.PageEnum.Loader, null, () => {
						GameDataManager.SocialManager.RejectFriendRequest (friendCode, (success) => {
							PopupController.RemoveTopPopup();
							if (success) {
								friendPanel.RemoveFriendInfo (friendCode);
							}
							removePage (MainUIController.PageEnum.Loader, null);
						});
					}, ChangePanelSubmission.ChangeActionFlag.IgnoreTitle);
				}
			};
		} else if (GameDataManager.SocialManager.HasFriendData (friendCode)) {
			Dictionary<string, object> friendInfo = GameDataManager.SocialManager.GetFriendData (friendCode);
			// For example, a friend added 5 hours ago leaves about 19 hours, so only the
			// time-limit message appears.
			TimeSpan expire = DateTime.Parse((string)friendInfo["addTime"]).AddDays (1) - DateTime.UtcNow;
			if (expire.TotalSeconds > 0) {
				PopupController.AddMessagePopup(string.Empty, RalmeroDynamicLocalizer.Get("DELETE_FRIEND_TIME_LIMIT"));
			} else {
				string friendId = (string)friendInfo["friendId"];
				Dictionary<string, object> profile = (Dictionary<string, object>)friendInfo ["profile"];

				PopupPanel popup = PopupController.AddConfirmPopup (string.Empty, string.Format(RalmeroDynamicLocalizer.Get("DELETE_FRIEND_COMFIRM"), (string)profile["name"]), RalmeroDynamicLocalizer.Get("Yes"), RalmeroDynamicLocalizer.Get("No"));
				popup.onResponded = delegate (PopupPanel.ResponseEnum _response) {
					if (_response == PopupPanel.ResponseEnum.Yes) {
						addPage (MainUIController.PageEnum.Loader, null, () => {
							GameDataManager.SocialManager.RemoveFriend (friendCode, friendId, (success) => {
								PopupController.RemoveTopPopup();
								if (success) {
									friendPanel.RemoveFriendInfo (friendCode);
								
									// After a successful removal the count label is rebuilt as
									// friends/limit, such as 12/50, in the same format
									// HandleOnPanelEnterAnimationEnd writes.
									Dictionary<string, object> playerBasic = GameDataManager.PlayerDataManager.BasicData;
									int friendLimit = Convert.ToInt32 (playerBasic["friendLimit"]);
									friendPanel.SetTextValue (0, string.Empty + GameDataManager.SocialManager.FriendList.Count + "/" + friendLimit);
								}
								removePage (MainUIController.PageEnum.Loader, null);
							});
						}, ChangePanelSubmission.ChangeActionFlag.IgnoreTitle);
					}
				};
			}
		}
	}

	void HandleOnPanelEnterAnimationEnd ()
	{
        // The loader stays visible from here until SetData reports completion; the label and list
        // are filled even when the refresh fails, using whatever the social manager already holds.
        MainUIController.Instance.SetLoaderVisible(true);
        
        GameDataManager.SocialManager.UpdateFirendList((_isSuccess) => {
			RalmeroDebug.Log("UpdateFirendList:" + (_isSuccess ?  "Success" : "Unsuccess"));
			Dictionary<string, object> playerBasic = GameDataManager.PlayerDataManager.BasicData;
			int friendLimit = Convert.ToInt32 (playerBasic["friendLimit"]);
			friendPanel.SetTextValue (0, string.Empty + GameDataManager.SocialManager.FriendList.Count + "/" + friendLimit);
			friendPanel.SetData (GameDataManager.SocialManager.SentRequestsList, GameDataManager.SocialManager.FriendList, () => {
				MainUIController.Instance.SetLoaderVisible(false);
			});
		});
	}
}
