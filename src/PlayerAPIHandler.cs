using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Ralmero;
using Ralmero.Localization;
using DG.Tweening;

#if PLAYMAKER
using HutongGames.PlayMaker;
#endif

public static class PlayerAPIHandler{
	
	public static void GetServerList (Action<bool,List<object>> callback) {
		ServerCommManager.GetServerList ((bool success, Dictionary<string,object> data) => {
			if (success == true) {
				List<object> serverList = (List<object>)data["data"];
				callback(success,serverList);
			}
			else {
				PopupPanel popup = PopupController.AddErrorConfirmPopup (data);
				popup.onResponded = delegate(PopupPanel.ResponseEnum _response) {
					if(_response == PopupPanel.ResponseEnum.Yes){
						GetServerList(callback);
					}else{
						callback(false, null);
						MainUIController.Instance.MoveToAction("RESTART");
					}
				};
			}
		});
	}
	

	#region "Sign up"
	public static void Signup (string playerName, string avatarId, string startPackId, Action<bool> callback) {
        ServerCommManager.Signup (playerName,avatarId,startPackId, (bool _isSuccess, Dictionary<string,object> _returnData) =>
        {
            HandleSignup(_isSuccess, _returnData, callback, delegate () {
                Signup(playerName,avatarId,startPackId,callback);
            });
        });
	}

	public static void SignupBeta (string playerName, string avatarId, string startPackId, string betaKey, string rsvKey, Action<bool> callback) {
        ServerCommManager.SignupBeta (playerName,avatarId,startPackId,betaKey, rsvKey, (bool _isSuccess, Dictionary<string,object> _returnData) =>
        {
            HandleSignup(_isSuccess, _returnData, callback, delegate () {
                SignupBeta(playerName,avatarId,startPackId,betaKey,rsvKey,callback);
            });
        });
	}

	public static void SignupByFacebook (string name, string avatarId, string startPack, Action<bool> callback) {
		FacebookManager.Login (delegate (string loginState, string fbid, string fbtoken) {
			if(loginState == "SUCCESSFUL"){
                ServerCommManager.SignupByFacebook (fbid, fbtoken, name, avatarId, startPack, (bool _isSuccess, Dictionary<string,object> _returnData) =>
                {
                    if (_isSuccess)
                    {
                        GameLocalSaveManager.SetFacebookAccess(fbid,fbtoken);
                    }

                    HandleSignup(_isSuccess, _returnData, callback, delegate () {
                        SignupByFacebook(name,avatarId,startPack,callback);
                    });
                });
			}
			else if(loginState == "ERROR"){
				HandleSignup(false, null, callback, delegate () {
					SignupByFacebook(name,avatarId,startPack,callback);
				});
			}
			else{
				callback(false);
			}
		});

	}

    private static void HandleSignup(bool _isSuccess, Dictionary<string,object> _returnData, Action<bool> _callback, Action _retryCallback)
    {
        if(_isSuccess)
        {
			// get new playerId and secret
			if(_returnData.ContainsKey("playerId") && _returnData.ContainsKey("secret")){
				GameLocalSaveManager.SetPlayerCredential(Convert.ToString(_returnData["playerId"]),(string)_returnData["secret"]);
			}
			
			GameDataManager.PlayerDataManager.SetFriendCode((string)_returnData["friendCode"]);
			GameDataManager.PlayerDataManager.SetStartingData((Dictionary<string,object>)_returnData["startingData"]);
			// == initialize virtual store
			VirtualStoreManager.Initialize((bool a, Dictionary<string,object> b) => {
				if(a == true){}
			});
			// == delete betakey
			GameLocalSaveManager.SaveBetaKey(String.Empty,String.Empty);
			_callback(true);
        }
        else
        {
            string errorTerm = "SIGNUP_FAIL";
            if (_returnData != null && _returnData.ContainsKey("desc"))
            {
                string _descText = (string)_returnData["desc"];
                if (_descText.Contains("Voucher code not found"))
                {
                    GameLocalSaveManager.SaveBetaKey(String.Empty, String.Empty);
                    errorTerm = "BETA_KEY_ERROR";
                }else if (_descText.Contains("Voucher already reserved"))
                {
                    errorTerm = "BETA_KEY_INUSE";
                }
                else
                {
                    errorTerm = "CONNECT_ERROR";
                }
            }

            PopupPanel errorPopup = PopupController.AddConfirmPopup(" ", RalmeroDynamicLocalizer.Get(errorTerm), RalmeroDynamicLocalizer.Get("RETRY"), RalmeroDynamicLocalizer.Get("CANCEL"), PopupController.PopupActionEnum.Queue);
            errorPopup.onResponded = delegate (global::PopupPanel.ResponseEnum _response) 
            {
                if (_response == global::PopupPanel.ResponseEnum.Yes)
                {
                    _retryCallback();
                }
                else
                {
                    _callback(false);
                }
            };
        }
    }
	#endregion
	
	#region "Login"
	// === login
	public static void Login (Action<bool> callback) {
		if(GameLocalSaveManager.HasFacebookAccess() == true){
			LoginWithFacebook(callback);
			return;
		}
		Dictionary<string,object> _playerCredentials = GameLocalSaveManager.GetPlayerCredential();

		if (_playerCredentials == null){
			PopupPanel _errorPopup = PopupController.AddMessagePopup(" ",RalmeroDynamicLocalizer.Get("PLAYER_CREDENTIAL_NULL"),String.Empty, PopupController.PopupActionEnum.Queue);
			_errorPopup.onResponded = delegate(PopupPanel.ResponseEnum _response) {
				callback(false);
			};
		}
		else{
			ServerCommManager.LoginByCredentials(_playerCredentials, delegate (bool _isSuccess, Dictionary<string, object> _returnData)
            {
                HandleLogin(_isSuccess, _returnData, callback, delegate ()
                {
                    Login(callback);
                });
            });
		}
	}
	
	public static void Login (Dictionary<string,object> playerCredentials, Action<bool> callback) {
		ServerCommManager.LoginByCredentials(playerCredentials, delegate (bool _isSuccess, Dictionary<string, object> _returnData)
        {
            HandleLogin(_isSuccess, _returnData, callback, delegate ()
            {
                Login(playerCredentials, callback);
            });
        });
	}

    public static void LoginWithFacebook (Action<bool> callback) {
		// == attmpt to login with Facebook first
		FacebookManager.Login (delegate (string loginState, string fbUserID, string fbAccessToken) {

            if(loginState == "SUCCESSFUL"){

                Dictionary<string,object> LocalFbAccessData = GameLocalSaveManager.GetFacebookAccess();
                if (LocalFbAccessData != null) {
                    // facebook userid changed! remove old player data
                    if(LocalFbAccessData.ContainsKey("UserId") && LocalFbAccessData["UserId"].ToString() != fbUserID){
                        GameLocalSaveManager.RemoveAccountRelatedData();
                    }
                }

                ServerCommManager.LoginByFacebook(fbUserID, fbAccessToken, delegate (bool _isSuccess, Dictionary<string,object> _returnData) {

                    if(_isSuccess){
                        GameLocalSaveManager.SetFacebookAccess(fbUserID,fbAccessToken);
                    }
                    
                    HandleLogin(_isSuccess, _returnData, callback, delegate () {
                        LoginWithFacebook(callback);
                    },true);
                });
            }
            else if (loginState == "ERROR"){
                HandleLogin(false, null, callback, delegate () {
                    LoginWithFacebook(callback);
                },false);
            }
            else{
                callback(false);
            }
		});
	}
	
	static void HandleLogin(bool _isSuccess, Dictionary<string,object> _returnData, Action<bool> _callback, Action _retryCallback, bool fbLogin = false){
		RalmeroDebug.UpdateDictionary("HandleLogin",_returnData);
		if(_isSuccess)
		{
			// get new playerId and secret
			if(_returnData.ContainsKey("playerId") && _returnData.ContainsKey("secret")){
				GameLocalSaveManager.SetPlayerCredential(Convert.ToString(_returnData["playerId"]),(string)_returnData["secret"]);
			}
			
			GameDataManager.PlayerDataManager.SetFriendCode((string)_returnData["friendCode"]);
			GameDataManager.PlayerDataManager.SetStartingData((Dictionary<string,object>)_returnData["startingData"]);
			// == initialize virtual store
			VirtualStoreManager.Initialize((bool a, Dictionary<string,object> b) => {
				if(a == true){}
			});

			// == initialize ad
			AdManager.Initialize(Convert.ToString(_returnData["playerId"]), delegate(bool _success) {
				if(_success){
					AdManager.RequestAd("homescreen");
				}	
			});
			// == load current player team data
			GameDataManager.PlayerDataManager.LoadPlayerTeamData(_callback);
		}else{
			if(_returnData != null && _returnData.ContainsKey("error")){
				string _descText = _returnData["error"].ToString();

				if(fbLogin == true && _descText == "SRVERR_IDNOTFOUND"){	// only happened after fb login
					if(_descText == "SRVERR_IDNOTFOUND")
					{
						FacebookManager.SetupNewAccountFBAutoLink();
						_callback(false);
						return;
					}
				}
				else{
					Debug.Log(RalmeroDynamicLocalizer.Get(_descText));
					Debug.Log("HandleLogin:"+MiniJsonTools.ToJson(_returnData));

					PopupPanel errorPopup = PopupController.AddConfirmPopup(String.Empty, RalmeroDynamicLocalizer.Get(_descText), RalmeroDynamicLocalizer.Get("RETRY"), RalmeroDynamicLocalizer.Get("CANCEL"), PopupController.PopupActionEnum.Queue);
					errorPopup.onResponded = delegate(PopupPanel.ResponseEnum _response) 
					{
						if(_response == PopupPanel.ResponseEnum.Yes)
						{
							_retryCallback();
						}
						else
						{
							_callback(false);
						}
					};
				}
			}
			else{
				PopupPanel errorPopup = PopupController.AddConfirmPopup(String.Empty, RalmeroDynamicLocalizer.Get("LOGIN_FAIL"), RalmeroDynamicLocalizer.Get("RETRY"), RalmeroDynamicLocalizer.Get("CANCEL"), PopupController.PopupActionEnum.Queue);
						errorPopup.onResponded = delegate(PopupPanel.ResponseEnum _response) {
						if(_response == PopupPanel.ResponseEnum.Yes)
						{
							_retryCallback();
						}
						else
						{
							_callback(false);
						}
					};
				}
			}
	}
	#endregion
	
	#region "FACEBOOK CONNECTION"
	public static void ConnectFacebook (bool force, Action<bool,Dictionary<string,object>> callback) {
		
		Action retryCallback = delegate() {
			PopupPanel errorPopup = PopupController.AddConfirmPopup(" ",RalmeroDynamicLocalizer.Get("CONNECT_FB_FAIL"),RalmeroDynamicLocalizer.Get("RETRY"),RalmeroDynamicLocalizer.Get("CANCEL"), PopupController.PopupActionEnum.Queue);
			errorPopup.onResponded = delegate (global::PopupPanel.ResponseEnum _response) {
				if (_response == global::PopupPanel.ResponseEnum.Yes){
					ConnectFacebook(force,callback);
				}else{
					callback(false, null);
				}
			};	
		};

		FacebookManager.Login (delegate (string loginState, string fbUserID, string fbAccessToken) {
			if(loginState == "SUCCESSFUL"){
				ServerCommManager.ConnectFacebook(fbUserID, fbAccessToken, force, (bool _isSuccess, Dictionary<string,object> _returnData) =>
                {
					if(_isSuccess){
						GameLocalSaveManager.SetFacebookAccess(fbUserID,fbAccessToken);
                        callback(true, _returnData);
                    }
                    else{
						FacebookManager.Logout();
						
						//temporary fix for duplicate facebook login
						if((string)_returnData["error"] == "SRVERR_DUPID"){
							PopupPanel errorPopup = PopupController.AddMessagePopup(" ",RalmeroDynamicLocalizer.Get("FB_AC_USED"),String.Empty, PopupController.PopupActionEnum.Queue);
							callback(false, null);
						}
						else{
							retryCallback();
						}
					}
				});
			}
			else if(loginState == "ERROR"){
				retryCallback();
			}else{
				callback(false, null);
			}
		});
	}

	public static void DisconnectFacebook (Action<bool, Dictionary<string,object>> callback) {
		string _fbUId = String.Empty, _fbToken = String.Empty;
		if(FacebookManager.GetFBSessionDetail(out _fbUId, out _fbToken) == true){
			ServerCommManager.DisconnectFacebook(_fbUId, _fbToken, delegate (bool _isSuccess, Dictionary<string,object> _returnData)
            {
				RalmeroDebug.Log("DisconnectFacebook:"+_isSuccess);
				
				if(_isSuccess){
					GameLocalSaveManager.RemoveFacebookAccess();
					// set new player credential
					Dictionary<string,object> _parsedData = (Dictionary<string,object>)_returnData["data"];
					if(_parsedData.ContainsKey("playerId") && _parsedData.ContainsKey("secret")){
						GameLocalSaveManager.SetPlayerCredential(Convert.ToString(_parsedData["playerId"]),(string)_parsedData["secret"]);
					}

					FacebookManager.Logout();
					callback(true, _returnData);
				}
				else{
					PopupPanel errorPopup = PopupController.AddConfirmPopup(" ",RalmeroDynamicLocalizer.Get("DISCONNECT_FAIL"),RalmeroDynamicLocalizer.Get("RETRY"),RalmeroDynamicLocalizer.Get("CANCEL"), PopupController.PopupActionEnum.Queue);
					errorPopup.onResponded = delegate (global::PopupPanel.ResponseEnum _response) {
						if (_response == global::PopupPanel.ResponseEnum.Yes){
							DisconnectFacebook(callback);
						}else{
							callback(false, null);
						}
					};
				}
			});
		}
		else{
			PopupPanel populaPopupPanel=PopupController.AddMessagePopup(" ",RalmeroDynamicLocalizer.Get("FB_AC_NOT_FOUND"),String.Empty, PopupController.PopupActionEnum.Queue);
			populaPopupPanel.onResponded=(_response)=>{
				ResourcesManager.GetIcon (GameDataManager.PlayerDataManager.AvatarId, (Sprite _avatarIcon) => {
					MainUIController.MenuPair.PlayerInfo.UpdateAvatarIcon(_avatarIcon);
				});	
				GameLocalSaveManager.RemoveFacebookAccess();
				callback(true, null);	
			};
		}
	}
	#endregion 
	
	#region DATA EXCHANGE
	public static void ReloadAllPlayerData (Action<bool> callback) {
		ServerCommManager.GetAllPlayerData(delegate(bool _isSuccess, Dictionary<string,object> _returnData) {
			if(_isSuccess){
				callback(true);
			}
			else{
				PopupPanel errorPopup = PopupController.AddErrorConfirmPopup(_returnData);
				errorPopup.onResponded = delegate(PopupPanel.ResponseEnum _response) {
					if(_response == PopupPanel.ResponseEnum.Yes)
					{
						ReloadAllPlayerData(callback);
					}
					else
					{
						callback(false);
					}
				};
			}
		});
	}
	
	public static void ReloadPlayerPartsData (Action<bool> callback) {
		ServerCommManager.GetPartsList(delegate(bool _isSuccess, Dictionary<string,object> _data) {
			if(_isSuccess){
				RalmeroDebug.UpdateDictionary("PartsData",_data);
				if(_data.ContainsKey("data")){
					GameDataManager.PlayerDataManager.UpdatePartsList((Dictionary<string,object>)_data["data"]);
				}
				callback(true);
			}
			else{
				PopupPanel errorPopup = PopupController.AddErrorConfirmPopup(_data);
				errorPopup.onResponded = delegate(PopupPanel.ResponseEnum _response) {
					if(_response == PopupPanel.ResponseEnum.Yes)
					{
						ReloadPlayerPartsData(callback);
					}
					else
					{
						callback(false);
						MainUIController.Instance.MoveToAction("RESTART");
					}
				};
			}
		});
	}
	
	public static void ReloadPlayerBasicData (Action<bool> callback) {
		ServerCommManager.GetBasicData(delegate(bool _isSuccess, Dictionary<string,object> _data) {
			if(_isSuccess){
				if(_data.ContainsKey("data")){
					GameDataManager.PlayerDataManager.UpdateInfo((Dictionary<string,object>)_data["data"]);
				}
				callback(true);
			}
			else{
				PopupPanel errorPopup = PopupController.AddErrorConfirmPopup(_data);
				errorPopup.onResponded = delegate(PopupPanel.ResponseEnum _response) {
					if(_response == PopupPanel.ResponseEnum.Yes)
					{
						ReloadPlayerBasicData(callback);
					}
					else
					{
						callback(false);
						MainUIController.Instance.MoveToAction("RESTART");
					}
				};
			}
		});
	}
	#endregion
	
	#region DAILY BONUS
	public static void GetDailyBonusData (Action<bool> callback) {
		ServerCommManager.GetDailyBonusData(delegate(bool _isSuccess,Dictionary<string,object> _data) {
			if(_isSuccess){
				if(String.IsNullOrEmpty(_data["data"].ToString())){
					callback(false);
				}
				else{
					GameDataManager.PlayerDataManager.UpdateDailyBonusRecord((Dictionary<string,object>)_data["data"]);
					callback(true);
				}
			}
			else{
				PopupPanel errorPopup = PopupController.AddErrorConfirmPopup(_data);
				errorPopup.onResponded = delegate(PopupPanel.ResponseEnum _response) {
					if(_response == PopupPanel.ResponseEnum.Yes){
						GetDailyBonusData(callback);
					}
					else{
						callback(false);
						MainUIController.Instance.MoveToAction("RESTART");
					}
				};
			}
		});
	}
	
	
	
	public static void GetDailyBonusItem (Action<bool> callback) {
		ServerCommManager.GetDailyBonusItem(delegate(bool _isSuccess,Dictionary<string,object> _data) {
			if(_isSuccess){
				GameDataManager.PlayerDataManager.AddDailyBonusItem((List<object>)_data["data"]);
				callback(true);
			}
			else{
				PopupPanel errorPopup = PopupController.AddErrorConfirmPopup(_data);
				errorPopup.onResponded = delegate(PopupPanel.ResponseEnum _response) {
					if(_response == PopupPanel.ResponseEnum.Yes){
						GetDailyBonusItem(callback);
					}
					else{
						callback(false);
						MainUIController.Instance.MoveToAction("RESTART");
					}
				};
			}
		});
	}
	
	// == MESSAGES
	public static void GetMailMessages (Action<bool> callback) {
		ServerCommManager.GetMailMessages(delegate(bool _isSuccess,Dictionary<string,object> _data) {
			if(_isSuccess){
				GameDataManager.PlayerDataManager.SetMailData(_data);
				callback(true);
			}
			else{
				PopupPanel errorPopup = PopupController.AddErrorConfirmPopup(_data);
				errorPopup.onResponded = delegate(PopupPanel.ResponseEnum _response) {
					if(_response == PopupPanel.ResponseEnum.Yes){
						GetMailMessages(callback);
					}
					else{
						callback(false);
						MainUIController.Instance.MoveToAction("RESTART");
					}
				};
			}
		});
	}
	
	public static void MailAction (string action, List<string> msgIds, Action<bool,Dictionary<string,object>> callback) {
		ServerCommManager.MailAction (action, msgIds, callback);
	}
	
	public static void RedeemMail (List<string> msgIds, Action<bool,List<object>> callback) {
		ServerCommManager.MailAction ("redeem", msgIds, delegate (bool _success, Dictionary<string,object> _redeemdata) {
			if(_success){
				Dictionary<string,object> _data = (Dictionary<string,object>)_redeemdata["data"];
				if(_data.ContainsKey("info")){
					GameDataManager.PlayerDataManager.UpdateInfo((Dictionary<string,object>)_data["info"]);
				}
				if(_data.ContainsKey("stamina")){
					GameDataManager.PlayerDataManager.UpdateStamina((Dictionary<string,object>)_data["stamina"]);
				}
				List<object> _rewards = (List<object>)_data["rewards"];
				
				GameDataManager.PlayerDataManager.AddRewards(_rewards);
				GameDataManager.PlayerDataManager.ReadMail(msgIds);
				callback(_success,_rewards);
			}
			else{
				PopupPanel errorPopup = PopupController.AddErrorConfirmPopup(_redeemdata);
				errorPopup.onResponded = delegate(PopupPanel.ResponseEnum _response) {
					callback(false,null);
					MainUIController.Instance.MoveToAction("RESTART");
				};
			}
		});
	}
	
	public static void DeleteMail (List<string> msgIds, Action<bool,Dictionary<string,object>> callback) {
		ServerCommManager.MailAction ("delete", msgIds, callback);
	}
	
	public static void ReadMail (List<string> msgIds, Action<bool,Dictionary<string,object>> callback) {
		ServerCommManager.MailAction ("read", msgIds, callback);
	}
	#endregion
	
	// == STAMINA
	public static void GetStaminaData(Action<bool,Dictionary<string,object>> callback){
		ServerCommManager.GetStaminaData(callback);
	}
	
	public static void RestoreStamina(Action<bool,Dictionary<string,object>> callback){
	}
	
	// == Player Profile
	public static void SetAvatar(string _avatarID, Action<bool> callback){
		ServerCommManager.SetAvatar (_avatarID,delegate (bool _isSuccess, Dictionary<string,object> _data) {
			if(_isSuccess){
				GameDataManager.PlayerDataManager.UpdateInfo((Dictionary<string,object>)_data["data"]);
				callback(true);
			}
			else{
				PopupPanel errorPopup = PopupController.AddErrorConfirmPopup(_data);
				errorPopup.onResponded = delegate(PopupPanel.ResponseEnum _response) {
					if(_response == PopupPanel.ResponseEnum.Yes)
					{
						SetAvatar (_avatarID,callback);
					}
					else
					{
						callback(false);
						MainUIController.Instance.MoveToAction("RESTART");
					}
				};
			}
		});
	}
	
	public static void RenamePlayer(string newName, Action<bool> callback){
		ServerCommManager.RenamePlayer (newName, delegate (bool _isSuccess, Dictionary<string,object> _data) {
			if(_isSuccess){
				GameDataManager.PlayerDataManager.UpdateInfo((Dictionary<string,object>)_data["data"]);
				callback(true);
			}
			else{
				PopupPanel errorPopup = PopupController.AddErrorConfirmPopup(_data);
				errorPopup.onResponded = delegate(PopupPanel.ResponseEnum _response) {
					if(_response == PopupPanel.ResponseEnum.Yes)
					{
						RenamePlayer (newName,callback);
					}
					else
					{
						callback(false);
						MainUIController.Instance.MoveToAction("RESTART");
					}
				};
			}
		});	
	}
	
}
