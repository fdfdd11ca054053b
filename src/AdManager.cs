using System;
using System.Collections.Generic;
using System.Linq;
using QuavoLio;
using Ralmero.Localization;
using UnityEngine;

/// <summary>
/// The game's ads: starts after login with the player's id and runs the ad modules' coroutines
/// (the modules are no MonoBehaviours). Its directives (a data file, Resources/Ads/AdDirectives)
/// name the modules to create, by MODULE_NAME, with their start settings, and each placement's
/// AdDirective: provider, ad unit, show rate (0..1) and request parameters. It forwards Unity's
/// messages to the modules and reports their events.
/// </summary>
public class AdManager : MonoBehaviour
{
    /// <summary>The start-settings key that carries the player's id to each module.</summary>
    public static string UIDKEY = "uid";

    public static AdManager Instance { get; private set; }

    /// <summary>Every module there is; one is created for each MODULE_NAME the directives name.</summary>
    private static readonly Func<AdModule>[] moduleTypes =
    {
        () => new NoOpAdModule(), () => new AdMobInterstitialModule(), () => new AdMobRewardedVideoAdModule(),
        () => new ChartboostAdModule(), () => new PokktModule(), () => new SupersonicAdModule(),
    };

    /// <summary>Where the directives are (a Resources path).</summary>
    [SerializeField]
    private string directivesResource = "Ads/AdDirectives";

    private static string playerId;
    private readonly Dictionary<string, AdModule> modules = new Dictionary<string, AdModule>();
    private readonly Dictionary<string, AdDirective> directives = new Dictionary<string, AdDirective>();
    private bool started;

    private void Awake()
    {
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    private void Start()
    {
        started = true;
        foreach (AdModule module in modules.Values)
        {
            module.OnStart();
        }
    }

    private void OnEnable()
    {
        foreach (AdModule module in modules.Values)
        {
            module.OnEnable();
        }
    }

    private void OnDisable()
    {
        foreach (AdModule module in modules.Values)
        {
            module.OnDisable();
        }
    }

    private void OnApplicationPause(bool _paused)
    {
        foreach (AdModule module in modules.Values)
        {
            module.OnApplicationPause(_paused);
        }
    }

    private void OnDestroy()
    {
        Cleanup();
        if (Instance == this)
        {
            Instance = null;
        }
    }

    public static void Initialize(string _playerId, Action<bool> _callback)
    {
        playerId = _playerId;
        _callback(Instance != null && Instance.CreateModules());
    }

    public static void RequestAd(string _placement)
    {
        AdDirective directive;
        if (Instance == null || !Instance.directives.TryGetValue(_placement, out directive))
        {
            Debug.Log("[Ads] no directive for placement " + _placement);
            return;
        }
        AdModule module;
        if (!Instance.modules.TryGetValue(directive.provider, out module))
        {
            Debug.LogError("[Ads] no module " + directive.provider + " for placement " + _placement);
            return;
        }
        if (UnityEngine.Random.value > directive.rate)
        {
            Debug.Log("[Ads] placement " + _placement + " skipped (show rate " + directive.rate + ")");
            return;
        }
        // A copy for each request: modules keep and add to the parameters they are given.
        Dictionary<string, object> param = new Dictionary<string, object>(directive.param ?? new Dictionary<string, object>());
        param["adunit"] = directive.adunitId;
        module.RequestAd(_placement, directive.adunitId, param);
    }

    private bool CreateModules()
    {
        Cleanup();
        TextAsset data = Resources.Load<TextAsset>(directivesResource);
        Dictionary<string, object> config = data == null ? null : MiniJSON.Json.Deserialize(data.text) as Dictionary<string, object>;
        if (config == null)
        {
            Debug.LogError("[Ads] no ad directives at " + directivesResource);
            return false;
        }
        foreach (KeyValuePair<string, object> entry in (Dictionary<string, object>)config["modules"])
        {
            AdModule module = moduleTypes.Select(_create => _create()).FirstOrDefault(_m => _m.ModuleName == entry.Key);
            if (module == null)
            {
                Debug.LogError("[Ads] unknown ad module " + entry.Key);
                continue;
            }
            Dictionary<string, object> settings = new Dictionary<string, object>(entry.Value as Dictionary<string, object> ?? new Dictionary<string, object>());
            settings[UIDKEY] = playerId;
            module.Initialize(settings);
            Listen(module, true);
            modules[entry.Key] = module;
            if (isActiveAndEnabled)
            {
                module.OnEnable();
            }
            if (started)
            {
                module.OnStart();
            }
        }
        foreach (KeyValuePair<string, object> entry in (Dictionary<string, object>)config["placements"])
        {
            Dictionary<string, object> d = (Dictionary<string, object>)entry.Value;
            directives[entry.Key] = new AdDirective((string)d["provider"], (string)d["adunit"], Convert.ToSingle(d["rate"]), d["param"] as Dictionary<string, object>);
        }
        Debug.Log("[Ads] modules: " + string.Join(", ", modules.Keys));
        return modules.Count > 0;
    }

    private void Cleanup()
    {
        foreach (AdModule module in modules.Values)
        {
            Listen(module, false);
            module.OnDisable();
            module.Cleanup();
        }
        modules.Clear();
        directives.Clear();
    }

    private void Listen(AdModule _module, bool _on)
    {
        if (_on)
        {
            _module.AdLoaded += OnAdLoaded;
            _module.AdFailedToLoad += OnAdFailedToLoad;
            _module.AdOpening += OnAdOpening;
            _module.AdClosed += OnAdClosed;
            _module.AdLeavingApplication += OnAdLeavingApplication;
            _module.AdAvailabilityChanged += OnAdAvailabilityChanged;
            _module.AdRewardReceived += OnAdRewardReceived;
        }
        else
        {
            _module.AdLoaded -= OnAdLoaded;
            _module.AdFailedToLoad -= OnAdFailedToLoad;
            _module.AdOpening -= OnAdOpening;
            _module.AdClosed -= OnAdClosed;
            _module.AdLeavingApplication -= OnAdLeavingApplication;
            _module.AdAvailabilityChanged -= OnAdAvailabilityChanged;
            _module.AdRewardReceived -= OnAdRewardReceived;
        }
    }

    private static void Report(object _sender, string _what)
    {
        Debug.Log("[Ads] " + ((AdModule)_sender).ModuleName + ": " + _what);
    }

    private void OnAdLoaded(object _sender, AdModuleEventArgs _e) { Report(_sender, "loaded " + _e.PlacementId); }
    private void OnAdFailedToLoad(object _sender, AdModuleEventArgs _e) { Report(_sender, "failed to load " + _e.PlacementId + ": " + _e.Message); }
    private void OnAdOpening(object _sender, AdModuleEventArgs _e) { Report(_sender, "opened " + _e.PlacementId); }
    private void OnAdClosed(object _sender, AdModuleEventArgs _e) { Report(_sender, "closed " + _e.PlacementId); }
    private void OnAdLeavingApplication(object _sender, AdModuleEventArgs _e) { Report(_sender, "left the game from " + _e.PlacementId); }
    private void OnAdAvailabilityChanged(object _sender, AdAvailabilityEventArgs _e) { Report(_sender, _e.Available ? "ad available" : "no ad available"); }

    /// <summary>The game server sends the reward to the player's mail; the player is told so.</summary>
    private void OnAdRewardReceived(object _sender, AdRewardEventArgs _e)
    {
        Report(_sender, "reward " + _e.RewardName + " x" + _e.Qty + " for " + _e.Placement);
        PopupController.AddMessagePopup(" ", RalmeroDynamicLocalizer.Get("AD_REWARD_TO_MAIL"), string.Empty, PopupController.PopupActionEnum.Queue);
    }
}
