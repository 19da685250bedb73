// Stand-in for the Facebook SDK for Unity (Facebook.Unity): a local sign-in. Init and login succeed for one local
// user whose id and name come from the environment (GARVIBEX_FB_ID, GARVIBEX_FB_NAME); the user has no friends;
// a photo posted to "me/photos" and invites report success. Only the calls of the game's FacebookHelper are here.
// Callbacks run at once.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void FacebookDelegate<T>(T result);

    public enum HttpMethod
    {
        GET,
        POST
    }

    public class ResultBase
    {
        public string Error { get; internal set; }

        public bool Cancelled { get; internal set; }
    }

    public class LoginResult : ResultBase
    {
        public AccessToken AccessToken { get; internal set; }
    }

    public class GraphResult : ResultBase
    {
        public IDictionary<string, object> ResultDictionary { get; internal set; }
    }

    public class ShareResult : ResultBase
    {
        public string PostId { get; internal set; }
    }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; internal set; }

        public string UserId { get; internal set; }

        public string TokenString { get; internal set; }

        public DateTime ExpirationTime { get; internal set; }
    }

    public static class FB
    {
        public const string UserIdVariable = "GARVIBEX_FB_ID";
        public const string UserNameVariable = "GARVIBEX_FB_NAME";
        public const string DefaultUserId = "100000000000001";
        public const string DefaultUserName = "Player";

        private static int s_PostCount;

        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn
        {
            get
            {
                return AccessToken.CurrentAccessToken != null;
            }
        }

        public static void Init(InitDelegate onInitComplete)
        {
            IsInitialized = true;
            onInitComplete?.Invoke();
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<LoginResult> callback)
        {
            // The permissions are never read. Once Init has run, login succeeds with no dialog and
            // is never Cancelled, whereas the SDK asks the user and the result may be cancelled or
            // lack permissions.
            LoginResult result = new LoginResult();
            if (!IsInitialized)
            {
                result.Error = "FB.Init has not been called";
            }
            else
            {
                AccessToken.CurrentAccessToken = NewToken();
                result.AccessToken = AccessToken.CurrentAccessToken;
            }
            callback?.Invoke(result);
        }

        public static void LogOut()
        {
            AccessToken.CurrentAccessToken = null;
        }

        // The Graph API of the local user: "me" (id, name), "me/friends" (none) and a photo posted to "me/photos" (the
        // form holds the image; answered with its post's id).
        public static void API(string query, HttpMethod method, FacebookDelegate<GraphResult> callback, WWWForm formData = null)
        {
            GraphResult result = new GraphResult();
            // Anything after '?' is dropped, so fields and other parameters change nothing and
            // "me" answers with both id and name, where the Graph API returns only the fields
            // asked for.
            string path = query.Split('?')[0].Trim('/');
            if (!IsLoggedIn)
            {
                result.Error = "not logged in";
            }
            else if (method == HttpMethod.GET && path == "me")
            {
                Dictionary<string, object> me = new Dictionary<string, object>();
                me["id"] = AccessToken.CurrentAccessToken.UserId;
                me["name"] = Setting(UserNameVariable, DefaultUserName);
                result.ResultDictionary = me;
            }
            else if (method == HttpMethod.GET && path == "me/friends")
            {
                Dictionary<string, object> friends = new Dictionary<string, object>();
                friends["data"] = new List<object>();
                result.ResultDictionary = friends;
            }
            else if (method == HttpMethod.POST && path == "me/photos" && formData != null)
            {
                Dictionary<string, object> photo = new Dictionary<string, object>();
                photo["post_id"] = NewPostId();
                result.ResultDictionary = photo;
            }
            else
            {
                result.Error = "unsupported graph request: " + method + " " + query;
            }
            callback?.Invoke(result);
        }

        public static class Mobile
        {
            public static void RefreshCurrentAccessToken(FacebookDelegate<LoginResult> callback)
            {
                LoginResult result = new LoginResult();
                if (!IsLoggedIn)
                {
                    result.Error = "not logged in";
                }
                else
                {
                    AccessToken.CurrentAccessToken = NewToken();
                    result.AccessToken = AccessToken.CurrentAccessToken;
                }
                callback?.Invoke(result);
            }

            // Invites friends to the app; the invitation reports success.
            public static void AppInvite(string appLinkUrl, string previewImageUrl, FacebookDelegate<ShareResult> callback)
            {
                // Both URLs are ignored and only Init is checked, not login. No invite dialog is
                // shown here, unlike the SDK.
                ShareResult result = new ShareResult();
                if (!IsInitialized)
                {
                    result.Error = "FB.Init has not been called";
                }
                else
                {
                    result.PostId = NewPostId();
                }
                callback?.Invoke(result);
            }
        }

        private static AccessToken NewToken()
        {
            AccessToken token = new AccessToken();
            token.UserId = Setting(UserIdVariable, DefaultUserId);
            token.TokenString = Guid.NewGuid().ToString("N");
            token.ExpirationTime = DateTime.Now.AddDays(60);
            return token;
        }

        private static string NewPostId()
        {
            s_PostCount++;
            return AccessToken.CurrentAccessToken == null ? s_PostCount.ToString() : AccessToken.CurrentAccessToken.UserId + "_" + s_PostCount;
        }

        private static string Setting(string name, string defaultValue)
        {
            string value = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrEmpty(value) ? defaultValue : value;
        }
    }
}
