/*
 * Static wrappers around server and virtual store requests. Each request callback checks success,
 * casts the response's "data" dictionary, pushes its parts into GameDataManager and then calls the
 * caller's callback. Most failures show a popup. Answering Yes reruns the same method with the
 * same arguments, and the caller's callback is carried into the retry. Any other answer reports
 * false. On failure, the callback is called only after the player responds, never while the
 * request is still returning.
 */
using System;
using System.Collections.Generic;
using Ralmero;
using Ralmero.Localization;

public static class StoreAPIHandler
{
	public static void PurchaseProduct(string packageID, Action<bool, Dictionary<string, object>> callback) {
		// Passes iap true, so a failed store purchase returns its raw data without a popup; the
		// retry action does nothing.
		VirtualStoreManager.PurchaseProduct(packageID, (bool success, Dictionary<string, object> data) => HandlePurchasePackage(true, packageID, success, data, callback, () => { }));
	}

	public static void PurchaseCoinPackage(string packageID, Action<bool, Dictionary<string, object>> callback) {
		// The retry action calls PurchaseCoinPackage again with the same package and callback.
		ServerCommManager.BuyCoins(packageID, (bool success, Dictionary<string, object> data) => {
			HandlePurchasePackage(false, packageID, success, data, callback, () => {
				PurchaseCoinPackage(packageID, callback); });
		});
	}

	public static void GetItemShop(Action<bool> callback) {
		ServerCommManager.GetItemShop((success, _data) => {
			if (success) {
				Dictionary<string, object> data = (Dictionary<string, object>)_data["data"];
				GameDataManager.StoreDataManager.UpdateItemData(data);
				callback(success);
			} else {
				// The false result reaches the caller only after the player answers the error
				// popup.
				PopupPanel panel = PopupController.AddErrorPopup(_data);
				panel.onResponded = response => {
					callback(false);
				};
			}
		});
	}

	public static void PurchaseItem(string packageID, int buyCount, Action<bool, List<object>> callback) {
		ServerCommManager.BuyItem(packageID, buyCount, (_success, data) => {
			if (_success) {
				// "rewards" must be present on success, while "info" and "stamina" are optional.
				// The caller receives the rewards list itself.
				Dictionary<string, object> returndata = (Dictionary<string, object>)data["data"];

				if (returndata.ContainsKey("info")) {
					GameDataManager.PlayerDataManager.UpdateInfo((Dictionary<string, object>)returndata["info"]);
				}
				if (returndata.ContainsKey("stamina")) {
					GameDataManager.PlayerDataManager.UpdateStamina((Dictionary<string, object>)returndata["stamina"]);
				}
				List<object> rewards = (List<object>)returndata["rewards"];
				GameDataManager.PlayerDataManager.AddRewards(rewards);
				callback(_success, rewards);
			} else {
				PopupPanel panel = PopupController.AddErrorPopup(data);
				panel.onResponded = response => {
					callback(false, null);
				};
			}
		});
	}

	static void HandlePurchasePackage(bool iap, string packageID, bool success, Dictionary<string, object> _data, Action<bool, Dictionary<string, object>> callback, Action retryCallback) {
		RalmeroDebug.Log("HandlePurchasePackage:" + MiniJsonTools.ToJson(_data));
		if (success) {
			Dictionary<string, object> data = (Dictionary<string, object>)_data["data"];
			// The result always holds "update", which is an empty dictionary when the response has
			// no "info". It holds "rewards" only when the list is non-empty, and "data" only when
			// the response has a nested "data". For example, a response of {data:{rewards:[]}}
			// yields just {update:{}}.
			Dictionary<string, int> updateData = new Dictionary<string, int>();
			Dictionary<string, object> returnData = new Dictionary<string, object>();

			if (data.ContainsKey("info")) {
				updateData = GameDataManager.PlayerDataManager.UpdateInfo((Dictionary<string, object>)data["info"]);
			}
			// Update data
			returnData.Add("update", updateData);

			// Rewarding
			List<object> rewards = new List<object>();
			if (data.ContainsKey("rewards")) {
				rewards = (List<object>)data["rewards"];
				if (rewards.Count != 0) {
					GameDataManager.PlayerDataManager.AddRewards(rewards);
					returnData.Add("rewards", rewards);
				}
			}

			if (data.ContainsKey("data")) {
				returnData["data"] = data["data"];
			}
			callback(success, returnData);

		} else {
			// Store failures hand the raw response to the caller. Other failures ask for
			// confirmation: Yes reruns the purchase, while any other answer reports false and then
			// moves the UI to "RESTART".
			if (iap) {
				callback(success, _data);
			} else {
				PopupPanel panel = PopupController.AddErrorConfirmPopup(_data);
				panel.onResponded = response => {
					if (response == PopupPanel.ResponseEnum.Yes) {
						retryCallback();
					} else {
						callback(false, null);
						MainUIController.Instance.MoveToAction("RESTART");
					}
				};
			}
		}
	}

	public static void RefillStamina(string staminaType, Action<bool> callback) {
		ServerCommManager.RestoreStamina(staminaType, (bool _isSuccess, Dictionary<string, object> _returndata) => {
			RalmeroDebug.Log("RestoreStamina=\n" + MiniJSON.Json.Serialize(_returndata));
			if (_isSuccess) {
				// On success the response must contain both "info" and "stamina"; a missing key
				// throws.
				Dictionary<string, object> data = (Dictionary<string, object>)_returndata["data"];
				GameDataManager.PlayerDataManager.UpdateInfo((Dictionary<string, object>)data["info"]);
				GameDataManager.PlayerDataManager.UpdateStamina((Dictionary<string, object>)data["stamina"]);
				callback(_isSuccess);
			}
			else {
				// Each failed attempt raises a new popup. Yes reruns the whole refill request.
				PopupPanel panel = PopupController.AddConfirmPopup(" ", RalmeroDynamicLocalizer.Get("UPGRADE_FAIL"), RalmeroDynamicLocalizer.Get("RETRY"), RalmeroDynamicLocalizer.Get("CANCEL"), PopupController.PopupActionEnum.Queue);
				panel.onResponded = response => {
					if (response == PopupPanel.ResponseEnum.Yes) {
						RefillStamina(staminaType, callback);
					}
					else {
						callback(false);
					}
				};
			}
		});
	}

	public static void UpgradePartLimit(string partType, int cost, StoreDataManager.Currency currency, Action<bool> callback) {
		ServerCommManager.UpgradePartInventory(partType, (bool _isSuccess, Dictionary<string, object> _returndata) => {
			RalmeroDebug.Log("UpgradePartInventory=\n" + MiniJSON.Json.Serialize(_returndata));
			if (_isSuccess) {
				// The cost is deducted locally only after the server confirms the upgrade. For
				// example, a cost of 50 becomes AddCurrency(currency, -50), followed by the
				// inventory update from the response.
				GameDataManager.PlayerDataManager.AddCurrency(currency, -cost);
				GameDataManager.PlayerDataManager.UpdateInventory((Dictionary<string, object>)_returndata["data"]);
				callback(_isSuccess);
			}
			else {
				PopupPanel panel = PopupController.AddConfirmPopup(" ", RalmeroDynamicLocalizer.Get("UPGRADE_FAIL"), RalmeroDynamicLocalizer.Get("RETRY"), RalmeroDynamicLocalizer.Get("CANCEL"), PopupController.PopupActionEnum.Queue);
				panel.onResponded = response => {
					if (response == PopupPanel.ResponseEnum.Yes) {
						UpgradePartLimit(partType, cost, currency, callback);
					}
					else {
						callback(false);
					}
				};
			}
		});
	}
	public static void DrawGashapon(string packageName, string coupon, Action<bool, Dictionary<string, object>> callback) {
		ServerCommManager.DrawGashapon(packageName, coupon, (bool _isSuccess, Dictionary<string, object> _returndata) => {
			if (_isSuccess) {
				Dictionary<string, object> data = (Dictionary<string, object>)_returndata["data"];
				// "info" and "rewards" are required on success, while "stamina" and "discountInfo"
				// are optional. The result always has "update" and "rewards", and has
				// "discountInfo" only when the server sent it.
				Dictionary<string, int> updateData = GameDataManager.PlayerDataManager.UpdateInfo((Dictionary<string, object>)data["info"]);
				if (data.ContainsKey("stamina")) {
					GameDataManager.PlayerDataManager.UpdateStamina((Dictionary<string, object>)data["stamina"]);
				}
				List<object> rewards = (List<object>)data["rewards"];
				GameDataManager.PlayerDataManager.AddRewards(rewards);
				Dictionary<string, object> returnData = new Dictionary<string, object>();
				returnData.Add("update", updateData);
				returnData.Add("rewards", rewards);
				if (data.ContainsKey("discountInfo")) {
					returnData.Add("discountInfo", data["discountInfo"]);
				}

				callback(_isSuccess, returnData);
			}
			else {
				PopupPanel panel = PopupController.AddConfirmPopup(" ", RalmeroDynamicLocalizer.Get("DRAW_FAIL"), RalmeroDynamicLocalizer.Get("RETRY"), RalmeroDynamicLocalizer.Get("CANCEL"), PopupController.PopupActionEnum.Queue);
				panel.onResponded = response => {
					if (response == PopupPanel.ResponseEnum.Yes) {
						DrawGashapon(packageName, coupon, callback);
					}
					else {
						callback(false, null);
					}
				};
			}
		});
	}

	public static void GetGashaponInfo(Action<bool> callback) {
		ServerCommManager.GetGashaponInfo((bool _isSuccess, Dictionary<string, object> _returndata) => {
			RalmeroDebug.UpdateDictionary("GetGashaponInfo", _returndata);

			if (_isSuccess) {
				//多商品(list)/單商品(dict)
				if (_returndata["data"].IsType<System.Collections.IList>()) {
					List<object> temp = (List<object>)_returndata["data"];
					GameDataManager.StoreDataManager.UpdataDarwList(temp);
				}
				else {
					Dictionary<string, object> temp = (Dictionary<string, object>)_returndata["data"];
					GameDataManager.StoreDataManager.UpdataDarwDict(temp);
				}

				callback(_isSuccess);
			}
			else {
				// Yes repeats the info request, and any other answer reports false.
				PopupPanel panel = PopupController.AddConfirmPopup(" ", RalmeroDynamicLocalizer.Get("UPDATE_DRAW_FAIL"), RalmeroDynamicLocalizer.Get("RETRY"), RalmeroDynamicLocalizer.Get("CANCEL"), PopupController.PopupActionEnum.Queue);
				panel.onResponded = response => {
					if (response == PopupPanel.ResponseEnum.Yes) {
						GetGashaponInfo(callback);
					}
					else {
						callback(false);
					}
				};
			}
		});
	}
}
