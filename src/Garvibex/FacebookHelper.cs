/*
 * Wraps Facebook SDK calls in static methods whose callbacks report to PlatFormManager,
 * UserDataManager, NetworkManager or GameUIManager. InitSDK has to complete before login and Graph
 * calls, and it reports at once when the SDK is already initialised. Login asks for the read
 * permissions in m_Permissions and, on success, passes the token's user id on. A failed login is
 * logged and hides the loading screen. Friend ids from the Graph API are turned into game social
 * ids and sent to the server in one command.
 */
using System.Collections.Generic;
using System.IO;
using PelviRio;
using Garvibex.UI;
using Facebook.Unity;
using UnityEngine;

namespace Garvibex
{
    /// <summary>
    /// The game's wrapper over the Facebook SDK: sign-in, the player's name, friends, invites and shares.
    /// Results go back to PlatFormManager.
    /// </summary>
    public static class FacebookHelper
    {
        private static readonly List<string> m_Permissions = new List<string> { "public_profile", "user_friends" };

        public static void InitSDK()
        {
            // Skips FB.Init and reports success straight away when the SDK is already up.
            if (FB.IsInitialized)
            {
                Singleton<PlatFormManager>.Instance.SocialSDKInitCallBack(true);
                return;
            }
            FB.Init(InitCallBack);
        }

        private static void InitCallBack()
        {
            GameDebug.Log("FB init:" + FB.IsInitialized);
            // Passes the real state on, so a failed init reaches PlatFormManager as false.
            Singleton<PlatFormManager>.Instance.SocialSDKInitCallBack(FB.IsInitialized);
        }

        public static void LoginWithFB()
        {
            FB.LogInWithReadPermissions(m_Permissions, LoginCallBack);
        }

        private static void LoginCallBack(LoginResult result)
        {
            // Success needs no error, no cancel and a token; any other result takes the failure
            // branch.
            if (string.IsNullOrEmpty(result.Error) && !result.Cancelled && result.AccessToken != null)
            {
                GameDebug.Log("FB login:" + result.AccessToken.UserId);
                Singleton<PlatFormManager>.Instance.SocialSDKLoginCallBack(SocialType.FACEBOOK, result.AccessToken.UserId);
            }
            else
            {
                GameDebug.LogError("FB login fail:" + result.Error + ",cancelled:" + result.Cancelled);
                // Hides the loading screen so a failed or cancelled login doesn't leave it shown.
                Singleton<GameUIManager>.Instance.ScreenLoading(false);
            }
        }

        public static void LogoutFB()
        {
            FB.LogOut();
            // PlatFormManager is told right after FB.LogOut, which takes no callback.
            Singleton<PlatFormManager>.Instance.SocialSDKLogOut();
        }

        public static void RefreshCurrentAccessToken()
        {
            // A refresh is requested only while logged in; otherwise the call does nothing.
            if (FB.IsLoggedIn)
            {
                FB.Mobile.RefreshCurrentAccessToken(RefreshCallBack);
            }
        }

        private static void RefreshCallBack(LoginResult result)
        {
            // Only a failure is acted on, by logging its error.
            if (!string.IsNullOrEmpty(result.Error))
            {
                GameDebug.LogError("FB refresh token fail:" + result.Error);
            }
        }

        /// <summary>
        /// Takes the player's name from Facebook.
        /// </summary>
        public static void ChangeSocialData()
        {
            // The Graph request asks only for the id and name fields.
            FB.API("/me?fields=id,name", HttpMethod.GET, ChangeSocialDataCallBack);
        }

        private static void ChangeSocialDataCallBack(GraphResult result)
        {
            object name;
            // The name is stored only when the call succeeded and the result has a name key; the
            // value is cast to string.
            if (string.IsNullOrEmpty(result.Error) && result.ResultDictionary.TryGetValue("name", out name))
            {
                Singleton<UserDataManager>.Instance.UserInfoData.ChangeSocialData((string)name);
            }
            else
            {
                GameDebug.LogError("FB fetch me fail:" + result.Error);
            }
        }

        /// <summary>
        /// Asks the server for the game data of the player's Facebook friends.
        /// </summary>
        public static void FetchFriendsList()
        {
            FB.API("/me/friends", HttpMethod.GET, FetchFriendsCallBack);
        }

        private static void FetchFriendsCallBack(GraphResult result)
        {
            object data;
            // An error, or a result with no data key, ends here without sending anything.
            if (!string.IsNullOrEmpty(result.Error) || !result.ResultDictionary.TryGetValue("data", out data))
            {
                GameDebug.LogError("FB fetch friends fail:" + result.Error);
                return;
            }
            FetchSocialFriendsDataCmd cmd = new FetchSocialFriendsDataCmd();
            cmd.UDID = Singleton<UserDataManager>.Instance.UserInfoData.UDID;
            // The data value is cast to a list of dictionaries, each with an id. Each Facebook id
            // becomes a game social id through GetSocialUserId.
            foreach (object friend in (List<object>)data)
            {
                IDictionary<string, object> friendData = (IDictionary<string, object>)friend;
                cmd.FriendsSocialID.Add(GameUtility.GetSocialUserId(SocialType.FACEBOOK, (string)friendData["id"]));
            }
            GameDebug.Log("FB friends:" + cmd.FriendsSocialID.Count);
            // An empty friend list sends no command.
            if (cmd.FriendsSocialID.Count > 0)
            {
                NetworkManager.Instance.Send(cmd);
            }
        }

        public static void InviteFriends(string imageUrl)
        {
            // Invites through the app URL from the string table; the result goes to ShareCallBack.
            FB.Mobile.AppInvite(GameUtility.GetString(StringType.Share_AddFriendAPPURL), imageUrl, ShareCallBack);
        }

        /// <summary>
        /// Posts the screenshot to the player's photos through the Graph API.
        /// </summary>
        public static void ShareScreenshot(string imagePath)
        {
            WWWForm form = new WWWForm();
            // Reads the whole file into memory and attaches it as the image field, under the
            // file's own name.
            form.AddBinaryData("image", File.ReadAllBytes(imagePath), Path.GetFileName(imagePath));
            FB.API("me/photos", HttpMethod.POST, SharePhotoCallBack, form);
        }

        private static void SharePhotoCallBack(GraphResult result)
        {
            if (string.IsNullOrEmpty(result.Error) && !result.Cancelled)
            {
                GameDebug.Log("FB share:" + result.ResultDictionary["post_id"]);
                Singleton<PlatFormManager>.Instance.SharedSuccessCallBack();
            }
            else
            {
                GameDebug.LogError("FB share fail:" + result.Error + ",cancelled:" + result.Cancelled);
                // An error and a cancel both show the same share-failed message.
                Singleton<GameUIManager>.Instance.ShowMessage(StringType.Shared_Fail);
            }
        }

        /// <summary>
        /// Handles app-invite results the same way as photo posts, but logs PostId instead of
        /// post_id.
        /// </summary>
        private static void ShareCallBack(ShareResult result)
        {
            if (string.IsNullOrEmpty(result.Error) && !result.Cancelled)
            {
                GameDebug.Log("FB share:" + result.PostId);
                Singleton<PlatFormManager>.Instance.SharedSuccessCallBack();
            }
            else
            {
                GameDebug.LogError("FB share fail:" + result.Error + ",cancelled:" + result.Cancelled);
                Singleton<GameUIManager>.Instance.ShowMessage(StringType.Shared_Fail);
            }
        }
    }
}
