/*
 * Models the kinds of login identity that the auth service accepts and turns each one into the
 * JSON string passed to the native auth calls. Each subclass fixes its Type and writes an "idType"
 * tag and an "id". It adds a secret field only where its format needs one. The parser in the auth
 * service maps the tags back to identity objects.
 */
using System;
using System.Collections.Generic;

namespace Aether
{
    [Serializable]
    public abstract class AetherIdentity
    {
        public string Id { get; set; }
        public string Token { get; set; }

        public abstract IdentityType Type { get; }

        /// <summary>
        /// Returns the JSON text sent to the native side; each subclass decides whether Token is
        /// part of it.
        /// </summary>
        public abstract string ToJson();
    }

    [Serializable]
    public class MasterIdentity : AetherIdentity
    {
        public MasterIdentity(string uid) {
            Id = uid;
            Token = null;
        }

        public MasterIdentity(string uid, string token) {
            Id = uid;
            Token = token;
        }

        public override IdentityType Type {
            get { return IdentityType.MASTER; }
        }

        /// <summary>
        /// Token is never written, so a master identity is sent by its "uid" tag and id alone.
        /// </summary>
        public override string ToJson() {
            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add("idType", "uid");
            dict.Add("id", Id);
            return AetherJSON.Json.Serialize(dict);
        }
    }

    [Serializable]
    public class CustomIdentity : AetherIdentity
    {
        public CustomIdentity(string id, string data = null) {
            Id = id;
            // Token is only assigned when data is given, and this identity's JSON leaves it out
            // either way.
            if(data != null) { Token = data; }
        }

        public override IdentityType Type {
            get { return IdentityType.CUSTOM; }
        }

        public override string ToJson() {
            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add("idType", "custom");
            dict.Add("id", Id);
            return AetherJSON.Json.Serialize(dict);
        }
    }

    [Serializable]
    public class UserPwIdentity : AetherIdentity
    {
        public UserPwIdentity(string username, string pw) {
            Id = username;
            Token = pw;
        }

        public override IdentityType Type {
            get { return IdentityType.USERPW; }
        }

        public override string ToJson() {
            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add("idType", "pw");
            dict.Add("id", Id);
            // The password goes into the JSON as given, next to the username stored as "id".
            dict.Add("pw", Token);
            return AetherJSON.Json.Serialize(dict);
        }
    }

    [Serializable]
    public class FacebookIdentity : AetherIdentity
    {
        public FacebookIdentity(string fbid, string token) {
            Id = fbid;
            Token = token;
        }

        public override IdentityType Type {
            get { return IdentityType.FACEBOOK; }
        }

        public override string ToJson() {
            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add("idType", "fb");
            dict.Add("id", Id);
            dict.Add("token", Token);
            return AetherJSON.Json.Serialize(dict);
        }
    }
}
