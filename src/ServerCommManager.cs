/*
 * Every game-server call goes one way. Each public method packs its arguments with Args, and Send
 * adds the shared session and starts Request on a hidden runner object that persists across
 * scenes. Request posts the JSON, turns the reply or any network or parse failure into a
 * dictionary, and then calls back. The session is static state shared by all calls: a successful
 * reply carrying "session" replaces it, so a login must answer before the calls that need it.
 * Network and parse failures reach the caller as success false with "error" and "desc".
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using UnityEngine;

/// <summary>
/// The game server's calls. Each is a JSON POST to {GAME_SERVER_URL}/{method} holding the call's
/// arguments and the session the login handed out; the reply is a JSON object, a failure when it
/// holds "error" (with "desc"). Callbacks run on the main thread, on the frame after the call.
/// </summary>
public static class ServerCommManager
{
    /// <summary>The setting (environment variable) that holds the server's address.</summary>
    public const string SERVER_URL_SETTING = "GAME_SERVER_URL";

    /// <summary>
    /// One client serves every call. A request still unanswered after 15 seconds fails and reaches
    /// the callback as CONNECT_ERROR with the exception's message.
    /// </summary>
    private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(15) };
    /// <summary>
    /// Sent as "session" with every call and empty until a reply hands one out; the latest
    /// successful reply's value is kept for all later calls.
    /// </summary>
    private static string session = string.Empty;
    /// <summary>
    /// Created on the first Send and reused after that.
    /// </summary>
    private static Runner runner;

    /// <summary>Runs the calls' coroutines: the manager itself is no MonoBehaviour.</summary>
    private class Runner : MonoBehaviour
    {
    }

    public static string ServerUrl
    {
        // Read again on each call, so a changed variable takes effect on the next request.
        // Trailing slashes are trimmed, so "host/" plus "/GetBasicData" gives "host/GetBasicData".
        // When the variable is unset, the address is empty and the post goes to "/" plus the
        // method.
        get { return (Environment.GetEnvironmentVariable(SERVER_URL_SETTING) ?? string.Empty).TrimEnd('/'); }
    }

    private static void Send(string _method, Dictionary<string, object> _args, Action<bool, Dictionary<string, object>> _callback)
    {
        // Unity's null check also holds once the runner's object is destroyed, so a new one is
        // made then; DontDestroyOnLoad keeps the object and its coroutines through scene loads.
        if (runner == null)
        {
            GameObject go = new GameObject("ServerCommManager");
            UnityEngine.Object.DontDestroyOnLoad(go);
            runner = go.AddComponent<Runner>();
        }
        // Written into the dictionary passed in, replacing any "session" key already there; Args
        // builds a fresh dictionary for each call.
        _args["session"] = session;
        runner.StartCoroutine(Request(_method, MiniJSON.Json.Serialize(_args), _callback));
    }

    private static IEnumerator Request(string _method, string _body, Action<bool, Dictionary<string, object>> _callback)
    {
        // The post starts at once and runs apart from the coroutine, which only picks up its
        // result.
        var task = client.PostAsync(ServerUrl + "/" + _method, new StringContent(_body, Encoding.UTF8, "application/json"));
        // Yielding one frame puts the callback on a later frame even for an instant reply. After
        // that, reading Result waits for the request if it is still running.
        yield return null;
        Dictionary<string, object> reply;
        try
        {
            // A reply that does not parse to a JSON object becomes the same error shape as a
            // network failure, so the caller sees one failure form.
            reply = MiniJSON.Json.Deserialize(task.Result.Content.ReadAsStringAsync().Result) as Dictionary<string, object>
                ?? new Dictionary<string, object> { { "error", "CONNECT_ERROR" }, { "desc", "Bad reply" } };
        }
        catch (Exception e)
        {
            // GetBaseException unwraps the AggregateException that Result throws, so desc holds
            // the underlying message, such as a timeout or a refused connection.
            reply = new Dictionary<string, object> { { "error", "CONNECT_ERROR" }, { "desc", e.GetBaseException().Message } };
        }
        // Success is only the absence of "error": an empty object counts as success.
        bool success = !reply.ContainsKey("error");
        // The session is taken only from successful replies, before the callback runs, so any call
        // the callback makes already sends it. Its value must be a string, or the cast throws
        // before the callback runs.
        if (success && reply.ContainsKey("session"))
        {
            session = (string)reply["session"];
        }
        _callback(success, reply);
    }

    /// <summary>
    /// Builds a call's arguments from alternating keys and values: Args("teamId", "t1") gives
    /// {teamId: t1}. Keys must be strings, a repeated key keeps its last value, and an odd count
    /// throws on the missing final value.
    /// </summary>
    private static Dictionary<string, object> Args(params object[] _pairs)
    {
        var args = new Dictionary<string, object>();
        for (int i = 0; i < _pairs.Length; i += 2)
        {
            args[(string)_pairs[i]] = _pairs[i + 1];
        }
        return args;
    }

    #region Player
    public static void GetServerList(Action<bool, Dictionary<string, object>> _callback) { Send("GetServerList", Args(), _callback); }
    public static void Signup(string _name, string _avatarId, string _startPack, Action<bool, Dictionary<string, object>> _callback) { Send("Signup", Args("name", _name, "avatar", _avatarId, "startPack", _startPack), _callback); }
    public static void SignupBeta(string _name, string _avatarId, string _startPack, string _betaKey, string _rsvKey, Action<bool, Dictionary<string, object>> _callback) { Send("SignupBeta", Args("name", _name, "avatar", _avatarId, "startPack", _startPack, "betaKey", _betaKey, "rsvKey", _rsvKey), _callback); }
    public static void SignupByFacebook(string _fbId, string _fbToken, string _name, string _avatarId, string _startPack, Action<bool, Dictionary<string, object>> _callback) { Send("SignupByFacebook", Args("fbId", _fbId, "fbToken", _fbToken, "name", _name, "avatar", _avatarId, "startPack", _startPack), _callback); }
    /// <summary>
    /// Copies the credentials, so adding the session does not change the caller's dictionary.
    /// </summary>
    public static void LoginByCredentials(Dictionary<string, object> _credentials, Action<bool, Dictionary<string, object>> _callback) { Send("LoginByCredentials", new Dictionary<string, object>(_credentials), _callback); }
    public static void LoginByFacebook(string _fbId, string _fbToken, Action<bool, Dictionary<string, object>> _callback) { Send("LoginByFacebook", Args("fbId", _fbId, "fbToken", _fbToken), _callback); }
    public static void ConnectFacebook(string _fbId, string _fbToken, bool _force, Action<bool, Dictionary<string, object>> _callback) { Send("ConnectFacebook", Args("fbId", _fbId, "fbToken", _fbToken, "force", _force), _callback); }
    public static void DisconnectFacebook(string _fbId, string _fbToken, Action<bool, Dictionary<string, object>> _callback) { Send("DisconnectFacebook", Args("fbId", _fbId, "fbToken", _fbToken), _callback); }
    public static void GetAllPlayerData(Action<bool, Dictionary<string, object>> _callback) { Send("GetAllPlayerData", Args(), _callback); }
    public static void GetPartsList(Action<bool, Dictionary<string, object>> _callback) { Send("GetPartsList", Args(), _callback); }
    public static void GetBasicData(Action<bool, Dictionary<string, object>> _callback) { Send("GetBasicData", Args(), _callback); }
    public static void GetDailyBonusData(Action<bool, Dictionary<string, object>> _callback) { Send("GetDailyBonusData", Args(), _callback); }
    public static void GetDailyBonusItem(Action<bool, Dictionary<string, object>> _callback) { Send("GetDailyBonusItem", Args(), _callback); }
    public static void GetMailMessages(Action<bool, Dictionary<string, object>> _callback) { Send("GetMailMessages", Args(), _callback); }
    /// <summary>
    /// The ids go under msgIds as one list value.
    /// </summary>
    public static void MailAction(string _action, List<string> _msgIds, Action<bool, Dictionary<string, object>> _callback) { Send("MailAction", Args("action", _action, "msgIds", _msgIds), _callback); }
    public static void GetStaminaData(Action<bool, Dictionary<string, object>> _callback) { Send("GetStaminaData", Args(), _callback); }
    public static void SetAvatar(string _avatarId, Action<bool, Dictionary<string, object>> _callback) { Send("SetAvatar", Args("avatar", _avatarId), _callback); }
    public static void RenamePlayer(string _name, Action<bool, Dictionary<string, object>> _callback) { Send("RenamePlayer", Args("name", _name), _callback); }
    #endregion

    #region Store
    public static void VerifyPurchase(string _productId, string _receipt, Action<bool, Dictionary<string, object>> _callback) { Send("VerifyPurchase", Args("productId", _productId, "receipt", _receipt), _callback); }
    public static void BuyCoins(string _packageId, Action<bool, Dictionary<string, object>> _callback) { Send("BuyCoins", Args("packageId", _packageId), _callback); }
    public static void GetItemShop(Action<bool, Dictionary<string, object>> _callback) { Send("GetItemShop", Args(), _callback); }
    public static void BuyItem(string _packageId, int _count, Action<bool, Dictionary<string, object>> _callback) { Send("BuyItem", Args("packageId", _packageId, "count", _count), _callback); }
    public static void RestoreStamina(string _staminaType, Action<bool, Dictionary<string, object>> _callback) { Send("RestoreStamina", Args("staminaType", _staminaType), _callback); }
    public static void UpgradePartInventory(string _partType, Action<bool, Dictionary<string, object>> _callback) { Send("UpgradePartInventory", Args("partType", _partType), _callback); }
    public static void DrawGashapon(string _packageId, string _coupon, Action<bool, Dictionary<string, object>> _callback) { Send("DrawGashapon", Args("packageId", _packageId, "coupon", _coupon), _callback); }
    public static void GetGashaponInfo(Action<bool, Dictionary<string, object>> _callback) { Send("GetGashaponInfo", Args(), _callback); }
    #endregion

    #region Ads
    public static void ReportVideoImpressionStart(string _module, string _placement, Action<bool, Dictionary<string, object>> _callback) { Send("ReportVideoImpressionStart", Args("module", _module, "placement", _placement), _callback); }
    /// <summary>
    /// The token is the Sentinel.Challenge answer to the server's challenge; extra passes through
    /// as given.
    /// </summary>
    public static void ReportVideoImpressionFinish(string _module, string _placement, string _token, string _extra, Action<bool, Dictionary<string, object>> _callback) { Send("ReportVideoImpressionFinish", Args("module", _module, "placement", _placement, "token", _token, "extra", _extra), _callback); }
    #endregion

    #region Team
    /// <summary>The session the login handed out (empty before login); the team server takes it too.</summary>
    public static string Session { get { return session; } }
    public static void GetTeamInfo(string _teamId, Action<bool, Dictionary<string, object>> _callback) { Send("GetTeamInfo", Args("teamId", _teamId), _callback); }
    #endregion

    #region Shop
    public static void GetStoreData(Action<bool, Dictionary<string, object>> _callback) { Send("GetStoreData", Args(), _callback); }
    #endregion

    #region Parts
    /// <summary>
    /// The fodder ids are sent under "fodder", not under the parameter's name.
    /// </summary>
    public static void UpgradePart(string _itemId, List<string> _fodderIds, Action<bool, Dictionary<string, object>> _callback) { Send("UpgradePart", Args("itemId", _itemId, "fodder", _fodderIds), _callback); }
    public static void ModPart(string _itemId, int _slotIdx, Action<bool, Dictionary<string, object>> _callback) { Send("ModPart", Args("itemId", _itemId, "slot", _slotIdx), _callback); }
    #endregion

    #region Story
    public static void FinishStage(string _stageId, int _stars, Action<bool, Dictionary<string, object>> _callback) { Send("FinishStage", Args("stageId", _stageId, "stars", _stars), _callback); }
    #endregion

    #region Social
    public static void GetFriendList(Action<bool, Dictionary<string, object>> _callback) { Send("GetFriendList", Args(), _callback); }
    public static void SearchFriend(string _friendCode, Action<bool, Dictionary<string, object>> _callback) { Send("SearchFriend", Args("friendCode", _friendCode), _callback); }
    public static void AddFriend(string _friendCode, Action<bool, Dictionary<string, object>> _callback) { Send("AddFriend", Args("friendCode", _friendCode), _callback); }
    public static void AcceptFriendRequest(string _friendCode, Action<bool, Dictionary<string, object>> _callback) { Send("AcceptFriendRequest", Args("friendCode", _friendCode), _callback); }
    public static void RejectFriendRequest(string _friendCode, Action<bool, Dictionary<string, object>> _callback) { Send("RejectFriendRequest", Args("friendCode", _friendCode), _callback); }
    public static void RemoveFriend(string _friendCode, string _friendId, Action<bool, Dictionary<string, object>> _callback) { Send("RemoveFriend", Args("friendCode", _friendCode, "friendId", _friendId), _callback); }
    public static void SendGiftPoints(string _friendCode, string _friendId, Action<bool, Dictionary<string, object>> _callback) { Send("SendGiftPoints", Args("friendCode", _friendCode, "friendId", _friendId), _callback); }
    #endregion

    #region Customization
    /// <summary>
    /// The color goes as a number.
    /// </summary>
    public static void UpdateBodySticker(string _itemId, string _sticker, int _color, Action<bool, Dictionary<string, object>> _callback) { Send("UpdateBodySticker", Args("itemId", _itemId, "sticker", _sticker, "color", _color), _callback); }
    #endregion
}
