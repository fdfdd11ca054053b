/*
 * Implements the auth service on Android by forwarding each call to the native SDK's "auth"
 * service through Unity's Java interop. It also turns the string callbacks that come back into C#
 * events. The constructor creates a Java listener and registers it with the native service, and
 * the finalizer removes that listener. Requests go out as JSON and comma-joined strings. Replies
 * reach messageDispatch as a method name plus split arguments: account payloads are parsed by
 * deserializeAccount and identityFromJSON, and error payloads become NetErrorEventArgs.
 */
using System;
using System.Collections.Generic;

namespace Aether
{
    [AetherServicePlugin("auth")]
    public class AetherServiceImpl : AuthService, AetherService
    {
        /// <summary>
        /// Registration happens here, so the native listener exists as soon as the plugin loader
        /// creates the service.
        /// </summary>
        public AetherServiceImpl() {
            aethersdk_auth_initialize();
        }

        public event EventHandler<AuthEventArgs> OnAuthenticated;
        public event EventHandler<AuthEventArgs> OnAuthenticationRenewed;
        public event EventHandler<NetErrorEventArgs> OnAuthenticationFailed;
        public event EventHandler OnLinkIdentity;
        public event EventHandler<NetErrorEventArgs> OnLinkIdentityFailed;

        ~AetherServiceImpl() {
            aethersdk_auth_finalize();
        }

        public void SetEndpoint(string endpoint) {
            aethersdk_auth_override_endpoint(endpoint);
        }

        /// <summary>
        /// Services are joined with commas and split back into an array before the Java call, e.g.
        /// {"mediation","x"} travels as "mediation,x". A null identity is passed on as null JSON.
        /// </summary>
        public void Authenticate(string apiKey, string secret, string[] services, AetherIdentity ident) {
            string svcs = string.Join(",", services);
            string i = (ident != null) ? ident.ToJson(): null;
            aethersdk_auth_authenticate(apiKey, secret, svcs, i);
        }

        public void LinkIdentity(AetherIdentity altId) {
            // altId must not be null, because its JSON is built before the call.
            aethersdk_auth_linkidentity(altId.ToJson());
        }

        public void messageDispatch(string method, string[] args) {
            // Arguments are logged only for methods whose names end in "Failed", so account
            // payloads stay out of the log.
            UnityEngine.Debug.Log("[Dispatch: AUTH][" + method + "]" + (method.EndsWith("Failed") ? "[" + string.Join("|", args) + "]" : ""));

            switch(method) {
                case "onAuthenticated":
                    // The account is parsed only when someone is subscribed, and a payload that
                    // cannot be parsed gives a warning (without the payload) rather than an event.
                    if (OnAuthenticated != null) {
                        AetherAccount acct = deserializeAccount(args[0]);
                        if (acct != null)
                            OnAuthenticated(this, new AuthEventArgs(acct));
                        else
                            UnityEngine.Debug.Log("Warning - could not deserialize the account");
                    }
                    break;
                case "onAuthenticationRenewed":
                    // A renewal carries the same account payload as the first authentication and
                    // goes through the same parser.
                    if (OnAuthenticationRenewed != null) {
                        AetherAccount acct = deserializeAccount(args[0]);
                        if (acct != null)
                            OnAuthenticationRenewed(this, new AuthEventArgs(acct));
                        else
                            UnityEngine.Debug.Log("Warning - could not deserialize the account");
                    }
                    break;
                case "onAuthenticationFailed":
                    // Expects four arguments: an integer status, a 64-bit error code, a reference
                    // id and a message, where the literal "nil" stands for null. For example,
                    // 401|12|nil|Bad key gives status 401, code 12, no ref id and the message "Bad
                    // key". Fewer arguments, or non-numeric first fields, throw from the indexer
                    // or from Parse.
                    if (OnAuthenticationFailed != null)
                        OnAuthenticationFailed(
                            this, new NetErrorEventArgs(
                                Int32.Parse(args[0]),
                                Int64.Parse(args[1]),
                                (args[2] == "nil") ? null : args[2],
                                (args[3] == "nil") ? null : args[3])
                        );
                    break;
                case "onLinkIdentity":
                    if (OnLinkIdentity != null)
                        OnLinkIdentity(this, new EventArgs());
                    break;
                case "onLinkIdentityFailed":
                    // Uses the same four-argument error layout as onAuthenticationFailed.
                    if (OnLinkIdentityFailed != null)
                        OnLinkIdentityFailed(
                            this, new NetErrorEventArgs(
                                Int32.Parse(args[0]),
                                Int64.Parse(args[1]),
                                (args[2] == "nil") ? null : args[2],
                                (args[3] == "nil") ? null : args[3])
                        );
                    break;
                default:
                    UnityEngine.Debug.Log("Warning - Unrecognized dispatch received: " + method);
                    break;
            }
        }

        public AetherIdentity deserializeIdentity(string jsonstr) {
            // Returns null when the text does not parse to a JSON object, because identityFromJSON
            // returns null for a null dictionary.
            Dictionary<string, object> dict = AetherJSON.Json.Deserialize(jsonstr) as Dictionary<string, object>;
            return identityFromJSON(dict);
        }

        /// <summary>
        /// Builds an identity from an already parsed JSON object and reads the "uid" field as the
        /// id. Only the "uid", "pw" and "fb" tags give an object. The "svc" tag, any other tag, a
        /// null tag or a null dictionary give null. Both the "idType" and "uid" keys must be
        /// present, because the indexer throws on a missing key.
        /// </summary>
        public AetherIdentity identityFromJSON(Dictionary<string, object> json) {
            if(json != null) {
                string idType = json["idType"] as string;
                string uid = json["uid"] as string;
                if(idType != null) {
                    switch(idType) {
                        case "uid":
                            return new MasterIdentity(uid);
                        case "pw":
                            return new UserPwIdentity(uid, json["pw"] as string);
                        case "fb":
                            return new FacebookIdentity(uid, json["token"] as string);
                        case "svc":
                            UnityEngine.Debug.Log("Warning: Service Identity not yet implemented.");
                            break;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Parses an account object: "uid" becomes the account UID, and each entry of the "ids"
        /// array goes through identityFromJSON, which drops unrecognised entries. For example,
        /// {"uid":"u1","ids":[{"idType":"uid","uid":"u1"},{"idType":"svc","uid":"s"}]} yields an
        /// account with one identity. Both keys must be present, and non-object text gives null.
        /// </summary>
        public AetherAccount deserializeAccount(string jsonstr) {
            Dictionary<string, object> dict = AetherJSON.Json.Deserialize(jsonstr) as Dictionary<string, object>;
            if(dict != null) {
                AetherAccount acct = new AetherAccount();
                acct.UID = dict["uid"] as string;
                List<object> ids = dict["ids"] as List<object>;
                if(ids != null)
                {
                    foreach (object idobj in ids)
                    {
                        Dictionary<string, object> idjson = idobj as Dictionary<string, object>;
                        AetherIdentity altId = identityFromJSON(idjson);
                        if (altId != null)
                            acct.addIdentity(altId);
                    }
                }

                return acct;
            }
            return null;
        }

        /// <summary>
        /// Keeps the Java listener for the service's lifetime, so the finalizer can remove the same
        /// reference it registered.
        /// </summary>
        private UnityEngine.AndroidJavaObject mListener;

        private void aethersdk_auth_initialize() {
            mListener = new UnityEngine.AndroidJavaObject("com/dorvivo/aethersdkbridgeandroid/AuthServiceListener");
            UnityEngine.AndroidJavaClass sdkClass = new UnityEngine.AndroidJavaClass("com/dorvivo/aether/AetherSDK");
            UnityEngine.AndroidJavaObject svc = sdkClass.CallStatic<UnityEngine.AndroidJavaObject>("getService", "auth");
            svc.Call("registerListener", mListener);
        }

        private void aethersdk_auth_authenticate(string apiKey, string secret, string services, string identity) {
            // Each helper looks up the "auth" service afresh from the native SDK class instead of
            // caching it.
            UnityEngine.AndroidJavaClass sdkClass = new UnityEngine.AndroidJavaClass("com/dorvivo/aether/AetherSDK");
            UnityEngine.AndroidJavaObject svc = sdkClass.CallStatic<UnityEngine.AndroidJavaObject>("getService", "auth");
            svc.Call("authenticate", apiKey, secret, services.Split(','), identity);
        }

        private void aethersdk_auth_linkidentity(string aetherId) {
            UnityEngine.AndroidJavaClass sdkClass = new UnityEngine.AndroidJavaClass("com/dorvivo/aether/AetherSDK");
            UnityEngine.AndroidJavaObject svc = sdkClass.CallStatic<UnityEngine.AndroidJavaObject>("getService", "auth");
            svc.Call("linkIdentity", aetherId);
        }

        private void aethersdk_auth_override_endpoint(string endpoint) {
            UnityEngine.AndroidJavaClass sdkClass = new UnityEngine.AndroidJavaClass("com/dorvivo/aether/AetherSDK");
            UnityEngine.AndroidJavaObject svc = sdkClass.CallStatic<UnityEngine.AndroidJavaObject>("getService", "auth");
            svc.Call("overrideEndpoint", endpoint);
        }

        private void aethersdk_auth_finalize() {
            UnityEngine.AndroidJavaClass sdkClass = new UnityEngine.AndroidJavaClass("com/dorvivo/aether/AetherSDK");
            UnityEngine.AndroidJavaObject svc = sdkClass.CallStatic<UnityEngine.AndroidJavaObject>("getService", "auth");
            svc.Call("removeListener", mListener);
        }
    }
}
