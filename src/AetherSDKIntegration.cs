/*
 * Scene component that starts the SDK, points the auth service at the production or development
 * endpoint, and keeps retrying authentication until it succeeds. Start copies the analytics keys
 * into statics before SDK.Init, because the analytics service reads them when the plugin loader
 * constructs it. When OnSDKInitialized fires, the handlers are attached and the first
 * authentication request is sent. Each failure reschedules that request with a doubling delay.
 */
using System;
using UnityEngine;
using Aether;

public class AetherSDKIntegration : MonoBehaviour
{
    [SerializeField] public string PRODUCTION_URL = "https://api.aether.example/";
    [SerializeField] public string DEVELOPMENT_URL = "https://dev-aether.example/";
    [SerializeField] public bool isProduction = true;
    [SerializeField] public string[] AUTHORIZED_SERVICES = {"mediation"};
    [SerializeField] public string ANDROID_APIKEY = string.Empty;
    [SerializeField] public string ANDROID_SECRET = string.Empty;
    [SerializeField] public string IOS_APIKEY = string.Empty;
    [SerializeField] public string IOS_SECRET = string.Empty;
    [SerializeField] public string ANDROID_FLURRY_APIKEY = string.Empty;
    [SerializeField] public string IOS_FLURRY_APIKEY = string.Empty;
    [SerializeField] public string ANDROID_APPSFLYER_APIKEY = string.Empty;
    [SerializeField] public string IOS_APPSFLYER_APIKEY = string.Empty;
    [SerializeField] public string APPLE_APPSTORE_ID = string.Empty;

    /// <summary>
    /// Static copies, so the analytics service can read the keys without a reference to this
    /// component.
    /// </summary>
    public static string S_ANDROID_FLURRY_APIKEY = string.Empty;
    public static string S_IOS_FLURRY_APIKEY = string.Empty;
    public static string S_ANDROID_APPSFLYER_APIKEY = string.Empty;
    public static string S_IOS_APPSFLYER_APIKEY = string.Empty;
    public static string S_APPLE_APPSTORE_ID = string.Empty;

    /// <summary>
    /// Seconds before the next retry; the value doubles after each failure and is reset to 5 on
    /// success.
    /// </summary>
    private float retryTimeout = 1f;

    private void Start()
    {
        S_ANDROID_FLURRY_APIKEY = this.ANDROID_FLURRY_APIKEY;
        S_IOS_FLURRY_APIKEY = this.IOS_FLURRY_APIKEY;
        S_ANDROID_APPSFLYER_APIKEY = this.ANDROID_APPSFLYER_APIKEY;
        S_IOS_APPSFLYER_APIKEY = this.IOS_APPSFLYER_APIKEY;
        S_APPLE_APPSTORE_ID = this.APPLE_APPSTORE_ID;

        DontDestroyOnLoad(this.gameObject);
        SDK.Init();
        // Subscribes after Init, because the event is raised from the SDK component's Start and
        // not from Init.
        SDK.OnSDKInitialized += HandleOnInit;
    }

    private void HandleOnInit() {
        AuthService svc = SDK.getService("auth") as AuthService;
        if (svc == null) {
            Debug.LogError("[AetherSDK][Error] Unable to retrieve authentication service.");
            return;
        }
        else {
            if (isProduction)
                svc.SetEndpoint(PRODUCTION_URL);
            else
                svc.SetEndpoint(DEVELOPMENT_URL);

            svc.OnAuthenticated += HandleOnAuthenticated;
            svc.OnAuthenticationRenewed += HandleOnAuthenticationRenewed;
            svc.OnAuthenticationFailed += HandleOnAuthenticationFailed;

            runAuthentication();
        }
    }

    private void Update()
    {

    }

    /// <summary>
    /// Sends the platform's key and secret (iOS's on iOS, else Android's) with no identity.
    /// </summary>
    private void runAuthentication() {
        // Called by name through Invoke from the failure handler, so renaming this method silently
        // stops the retries.
        Debug.Log("[AetherSDK] RunAuthentication @ " + System.DateTime.UtcNow.ToLongTimeString());
        AuthService svc = SDK.getService("auth") as AuthService;
        bool ios = Application.platform == RuntimePlatform.IPhonePlayer;
        svc.Authenticate(ios ? IOS_APIKEY : ANDROID_APIKEY, ios ? IOS_SECRET : ANDROID_SECRET, AUTHORIZED_SERVICES, null);
    }

    private void HandleOnAuthenticated(object sender, AuthEventArgs args) {
        Debug.LogFormat("[AetherSDK][Info] Authetnicated");
        retryTimeout = 5f;
    }

    private void HandleOnAuthenticationRenewed(object sender, AuthEventArgs args) {
        Debug.LogFormat("[AetherSDK][Info] Reauthenticated.");
        HandleOnAuthenticated(sender, args);
    }

    private void HandleOnAuthenticationFailed(object sender, NetErrorEventArgs args) {
        Debug.LogFormat("[AetherSDK][Warning] Authentication Failed.");

        // Cancels any pending retry, so at most one is scheduled at a time.
        if(IsInvoking())
            CancelInvoke();

        Invoke("runAuthentication", retryTimeout);
        // The delay doubles up to 6000 seconds: starting at 1, the retries wait 1, 2, 4, 8 seconds
        // and so on, and 4096 doubles to 8192, which is capped at 6000. After a success it
        // restarts from 5, so the next failures wait 5, 10, 20 seconds.
        retryTimeout = Math.Min(6000f, retryTimeout * 2f);
    }
}
