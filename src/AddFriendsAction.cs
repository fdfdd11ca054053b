using System;
using System.Collections.Generic;
using HutongGames.PlayMaker;

/// <summary>
/// The add-friends tab: lists the requests to the player and recommended players; accept, add and
/// remove (reject) hide the handled row. The panel's button 0 opens the search by friend code,
/// whose result can be added the same way. Home shows the player's car beside the player's own.
/// </summary>
[ActionCategory("GameUI")]
public class AddFriendsAction : SocialGroupAction
{
    private SocialAddFriendPanel addPanel;

    protected override void firstPageEntering()
    {
        addPanel = (SocialAddFriendPanel)MainUIController.Instance.GetPanelView(MainUIController.PanelViewID.SocialAddFriend);
        addPanel.OnClickPlayerHome = HandleOnClickPlayerHome;
        addPanel.OnClickAddPlayer = (string _code) => HandleFriendCall(GameDataManager.SocialManager.AddFriend, _code, addPanel.RemoveFriendInfo);
        addPanel.OnClickAcceptPlayer = (string _code) => HandleFriendCall(GameDataManager.SocialManager.AcceptFriendRequest, _code, addPanel.RemoveFriendInfo);
        addPanel.OnClickRemovePlayer = (string _code) => HandleFriendCall(GameDataManager.SocialManager.RejectFriendRequest, _code, addPanel.RemoveFriendInfo);
        addPanel.OnClickPanelButton = (int _idx) => {
            if (_idx == 0) {
                OpenSearch();
            }
        };

        MainUIController.Instance.SetLoaderVisible(true);
        GameDataManager.SocialManager.UpdateFirendList((bool _isSuccess) => {
            if (addPanel == null) {
                return;
            }
            addPanel.SetData(GameDataManager.SocialManager.ReceivedRequestsList, GameDataManager.SocialManager.RecommendList, () => {
                MainUIController.Instance.SetLoaderVisible(false);
            });
        });
        base.firstPageEntering();
    }

    protected override void atBeginLeave(string _executingEvent)
    {
        MainUIController.Instance.SetLoaderVisible(false);
        base.atBeginLeave(_executingEvent);
    }

    /// <summary>
    /// A friend call behind the loader page; on success the player's row is handled.
    /// </summary>
    void HandleFriendCall(Action<string, Action<bool>> _call, string _code, Action<string> _onHandled)
    {
        addPage(MainUIController.PageEnum.Loader, null, () => {
            _call(_code, (bool _success) => {
                if (_success) {
                    _onHandled(_code);
                }
                removePage(MainUIController.PageEnum.Loader);
            });
        }, ChangePanelSubmission.ChangeActionFlag.IgnoreTitle);
    }

    void HandleOnClickPlayerHome(string _code)
    {
        Dictionary<string, object> profile;
        if (GameDataManager.SocialManager.ReceivedRequestsList.ContainsKey(_code)) {
            profile = (Dictionary<string, object>)((Dictionary<string, object>)GameDataManager.SocialManager.ReceivedRequestsList[_code])["profile"];
        } else {
            profile = (Dictionary<string, object>)GameDataManager.SocialManager.RecommendList[_code];
        }
        ShowPlayerCar(profile);
    }

    /// <summary>
    /// The list steps aside while the player's car shows.
    /// </summary>
    void ShowPlayerCar(Dictionary<string, object> _profile)
    {
        if (!_profile.ContainsKey("car")) {
            return;
        }
        addPanel.gameObject.SetActive(false);
        ShowFirendCarDetial(_profile, () => {
            addPanel.gameObject.SetActive(true);
        });
    }

    void OpenSearch()
    {
        addPage(MainUIController.PageEnum.SocialSearchFriendPop, () => {
            var searchPanel = (SocialSearchFriendPopPanel)MainUIController.Instance.GetPanelView(MainUIController.PanelViewID.SocialSearchFriendPop);
            searchPanel.OnClickBackButton = () => removePage(MainUIController.PageEnum.SocialSearchFriendPop);
            searchPanel.OnSearch = HandleOnSearch;
        }, null, ChangePanelSubmission.ChangeActionFlag.IgnoreTitle);
    }

    /// <summary>
    /// The search stays open when no player has the code (the server's error shows).
    /// </summary>
    void HandleOnSearch(string _code)
    {
        GameDataManager.SocialManager.SearchFriend(_code, (bool _success, Dictionary<string, object> _player) => {
            if (!_success) {
                return;
            }
            removePage(MainUIController.PageEnum.SocialSearchFriendPop);
            addPage(MainUIController.PageEnum.SocialSearchFriendResultPop, () => {
                var resultPanel = (SocialSearchFriendResultPopPanel)MainUIController.Instance.GetPanelView(MainUIController.PanelViewID.SocialSearchFriendResultPop);
                Action close = () => removePage(MainUIController.PageEnum.SocialSearchFriendResultPop);
                resultPanel.OnClickBackButton = close;
                resultPanel.SetFriendData(_code, _player);
                resultPanel.OnClickPlayerHome = (string _found) => {
                    close();
                    ShowPlayerCar(_player);
                };
                resultPanel.OnClickAddPlayer = (string _found) => HandleFriendCall(GameDataManager.SocialManager.AddFriend, _found, (string _added) => {
                    addPanel.RemoveFriendInfo(_added);
                    close();
                });
            }, null, ChangePanelSubmission.ChangeActionFlag.IgnoreTitle);
        });
    }
}
