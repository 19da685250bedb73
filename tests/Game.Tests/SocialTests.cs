/*
 * Plays several players against one test server by resetting the engine between turns and starting
 * the Player on each player's own folder under m_Data, so each turn is a fresh run that knows only
 * its folder and what the server sends. Play uses guest login for a folder with no UDID and the
 * start-game button otherwise, then closes the seven-day reward panel; LogIn and
 * LogInWithAGuestsProgress use the social login instead. Whatever one player sends is checked on
 * the other's next turn, so each switch of player tests a round trip through the server.
 */
using System.IO;
using System.Text.RegularExpressions;
using Garvibex;
using Garvibex.Player;
using Garvibex.UI;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // Friends, ranks and sharing: two players on one server stand-in, each a Player with a data folder of its
    // own, played one after the other as the same device would be put down and picked up again.
    public class SocialTests : PlayerTests
    {
        /// <summary>
        /// Each player's folder lies inside the test's own data folder, which Dispose deletes with
        /// everything in it.
        /// </summary>
        private string Folder(string player)
        {
            return Path.Combine(m_Data, player);
        }

        // Starts that player's game (the engine reset, as a new run of the Player) and enters the map.
        private void Play(string player)
        {
            // The reset clears the previous player's world, so nothing of that run stays in the
            // engine when this player starts.
            EngineHost.Reset();
            StartPlayer(m_Server.Url, Folder(player));
            // A UDID already saved means this folder has logged in before, so only a first visit
            // goes through guest login and skips the tutorial.
            if (!UserDataManager.Instance.UserInfoData.HadUDID())
            {
                Program.Run("call Scene0Manager GuestLoginButtonClick");
                EngineHost.RunSeconds(4f);
                Program.Run("call UIDialogueUnit OnSkipButtonClick");
            }
            else
            {
                Program.Run("call Scene0Manager StartGameButtonClick");
            }
            EngineHost.RunSeconds(4f);
            // The seven-day reward panel appears on entering the map in these flows and is closed
            // so that later calls reach the map's panels.
            Program.Run("call SevenDayRewardPanel OnExitButtonClick");
        }

        /// <summary>
        /// Opens the notice box on its friends tab and returns the screen dump.
        /// </summary>
        private static string FriendsMail()
        {
            Program.Run("call WorldMainPanel OnNoticeButtonClick");
            // ToggleClick takes the tab as its number in text.
            Program.Run("call SystemNoticePanel ToggleClick " + (int)NoticeType.FriendsNotice);
            return Program.Show();
        }

        [Fact]
        public void AFriendFoundByIdAcceptsAndAnEnergyGiftArrivesOnce()
        {
            Play("b");
            // Player b plays first so that it has a UDID for a to search for.
            string b = UserDataManager.Instance.UserInfoData.UDID;

            Play("a");
            string a = UserDataManager.Instance.UserInfoData.UDID;
            Program.Run("call WorldMainPanel OnFriendButtonClick");
            Program.Run("call FriendPanel OnAddFriendButtonClick");
            // Switches the add-friend panel to search by ID before the ID is typed.
            Program.Run("call AddFriendPanel OnChangeShowType");
            EngineHost.RunSeconds(1f);
            // The "type" command fills the input field with b's UDID.
            Program.Run("type GameManager/m_FrontCanvas/AddFriendPanel/m_InputUDID " + b);
            Program.Run("call AddFriendPanel OnSearchButtonClick");
            EngineHost.RunSeconds(1f);
            Assert.Contains("AddFriendPanel/m_SearchUserObj/m_FriendName", Program.Show());
            Program.Run("call AddFriendPanel OnSendSearchRequestClick");
            EngineHost.RunSeconds(1f);

            Play("b");
            Assert.Contains("m_Gird/Content/Item0/m_NoticeName \"Friend request\"", FriendsMail());
            // The True argument accepts the request.
            Program.Run("call NoticeItem OnClick True");
            EngineHost.RunSeconds(1f);
            Assert.True(UserDataManager.Instance.UserInfoData.IsFriend(a));

            Play("a");
            // On a's next run the friendship b accepted has come back from the server.
            Assert.True(UserDataManager.Instance.UserInfoData.IsFriend(b));
            Program.Run("call WorldMainPanel OnFriendButtonClick");
            Assert.Contains("FriendPanel/m_FriendCount \"1/99\"", Program.Show());
            // A asks b, the only friend in the list, for energy.
            Program.Run("call FriendItem OnRequestEnergyClick");
            EngineHost.RunSeconds(1f);

            // B grants the request; the energy reaches A's mailbox once.
            Play("b");
            Assert.Contains("m_NoticeName \"A friend asks for energy\"", FriendsMail());
            Program.Run("call NoticeItem OnClick True");
            Program.Run("call SystemNoticePanel OnExitButtonClick");
            EngineHost.RunSeconds(1f);

            Play("a");
            int potions = UserDataManager.Instance.UserPackageData.GetItemCount(GameUtility.SmEnergyItem);
            // Exactly one energy notice proves the grant was delivered once.
            Assert.Single(Regex.Matches(FriendsMail(), "m_NoticeName \"Energy from a friend\""));
            Program.Run("call NoticeItem OnClick True");
            // Claiming it adds one small energy potion to the backpack.
            Assert.Equal(potions + 1, UserDataManager.Instance.UserPackageData.GetItemCount(GameUtility.SmEnergyItem));
            Program.Run("call SystemNoticePanel OnExitButtonClick");
            Play("a");
            // After a new run the claimed notice does not return.
            Assert.DoesNotContain("Energy from a friend", FriendsMail());

            // B asks A in turn; A grants it with the confirm-all button, and the request stays answered.
            Play("b");
            Program.Run("call WorldMainPanel OnFriendButtonClick");
            Program.Run("call FriendItem OnRequestEnergyClick");
            EngineHost.RunSeconds(1f);
            Play("a");
            Assert.Contains("m_NoticeName \"A friend asks for energy\"", FriendsMail());
            // The confirm-all button grants b's request without opening it, and the next run shows
            // that it stays answered.
            Program.Run("call SystemNoticePanel OnAllOkButtonClick");
            Program.Run("call SystemNoticePanel OnExitButtonClick");
            Play("a");
            Assert.DoesNotContain("A friend asks for energy", FriendsMail());
            Assert.Empty(EngineHost.Exceptions);
        }
        [Fact]
        public void ANameWithASensitiveWordIsRefusedAndACleanOneIsKeptByTheServer()
        {
            Play("a");
            string a = UserDataManager.Instance.UserInfoData.UDID;
            // The name is kept so the refusal can be shown to leave it unchanged.
            string before = UserDataManager.Instance.UserInfoData.Name;
            const string field = "type GameManager/m_Canvas/SettingPanel/m_ChangeNamePanel/m_NameText ";
            Program.Run("call WorldMainPanel OnSettingButtonClick");
            Program.Run("call SettingPanel OnChangeNameButtonClick");
            Program.Run(field + "gmTea");
            Program.Run("call ChangeNamePanel OnOkButtonClick");
            // The name "gmTea" is refused with a message at once, and the saved name stays as it
            // was.
            Assert.Contains("MessagePanel/m_Text \"That name is not allowed\"", Program.Show());
            Assert.Equal(before, UserDataManager.Instance.UserInfoData.Name);
            Program.Run(field + "Oolong");
            Program.Run("call ChangeNamePanel OnOkButtonClick");
            // The accepted name waits a second for the server before it is checked.
            EngineHost.RunSeconds(1f);
            Assert.Equal("Oolong", UserDataManager.Instance.UserInfoData.Name);

            // Another player finds the new name at the server.
            Play("b");
            Program.Run("call WorldMainPanel OnFriendButtonClick");
            Program.Run("call FriendPanel OnAddFriendButtonClick");
            Program.Run("call AddFriendPanel OnChangeShowType");
            EngineHost.RunSeconds(1f);
            Program.Run("type GameManager/m_FrontCanvas/AddFriendPanel/m_InputUDID " + a);
            Program.Run("call AddFriendPanel OnSearchButtonClick");
            EngineHost.RunSeconds(1f);
            // Player b's search by a's UDID returns the new name, so the server stored it.
            Assert.Contains("AddFriendPanel/m_SearchUserObj/m_FriendName \"Oolong\"", Program.Show());
            Assert.Empty(EngineHost.Exceptions);
        }

        // The code is checked by the server against the CodeReward table: its reward once, then refused.
        [Fact]
        public void AGiftCodePaysOnceAndAnUnknownCodeIsRefused()
        {
            Play("a");
            const string field = "type GameManager/m_Canvas/SettingPanel/m_CodePanel/m_Input ";
            Program.Run("call WorldMainPanel OnSettingButtonClick");
            Program.Run("call SettingPanel OnCodeChangeButtonClick");
            Program.Run(field + "greentea");
            Program.Run("call CodeExChangePanel OnOkButtonClick");
            EngineHost.RunSeconds(1f);
            // The code's reward brings the player to 300 coins.
            Assert.Equal(300, Coins);
            Program.Run(field + "GREENTEA");
            Program.Run("call CodeExChangePanel OnOkButtonClick");
            // The same code in capitals counts as already used, so codes match regardless of case.
            Assert.Contains("MessagePanel/m_Text \"This code was already used\"", Program.Show());
            Program.Run(field + "ABCD1234");
            Program.Run("call CodeExChangePanel OnOkButtonClick");
            // An unknown code waits half a second for the server's refusal and pays nothing.
            EngineHost.RunSeconds(0.5f);
            Assert.Contains("MessagePanel/m_Text \"That code is not valid\"", Program.Show());
            Assert.Equal(300, Coins);
            Assert.Empty(EngineHost.Exceptions);
        }

        // The settings' switches and the portrait chosen among the heroes the player owns.
        [Fact]
        public void TheMusicAndSoundSwitchOffAndAnOwnedHeroBecomesThePortrait()
        {
            Play("a");
            Program.Run("call WorldMainPanel OnSettingButtonClick");
            // Music and sound each start on and are switched off with one press.
            Program.Run("call SettingPanel OnMusicButtonClick");
            Program.Run("call SettingPanel OnAudioButtonClick");
            Assert.Contains("SettingPanel/m_MusicText \"Music: off\"", Program.Show());
            Assert.False(AudioManager.Instance.IsMusicOpen || AudioManager.Instance.IsAudioOpen);
            Program.Run("call SettingPanel OnChangePortraitClick");
            // The second portrait in the grid is hero 60003, saved as icon index 2.
            Program.Run("click GameManager/m_Canvas/SettingPanel/m_PortraitPanel/m_Gird/Content/Item1");
            Assert.Contains("SettingPanel/m_Portrait [image Profile_60003]", Program.Show());
            Assert.Equal(2, (int)UserDataManager.Instance.UserInfoData.IconIndex);
            Assert.Empty(EngineHost.Exceptions);
        }

        // The operator's notices: an announcement and a bonus mail with an attachment, claimed once into the backpack.
        [Fact]
        public void AnOperatorsNoticeIsShownAndABonusMailsAttachmentIsClaimedOnce()
        {
            // The notices are loaded into the server before the player starts, so its first entry
            // into the world fetches them.
            m_Server.LoadNotices(@"{""Notices"": [{""NoticeId"": ""1001"", ""Type"": 0, ""EndTime"": ""4102444800"", ""Title"": ""Welcome"",
                ""Content"": ""The tea is ready."", ""Attachment"": []}],
                ""Bonus"": [{""Title"": ""A gift"", ""Content"": ""A box"", ""Attachment"": [{""ItemId"": 90051, ""Count"": 1}]}]}");
            Play("a");
            Program.Run("call WorldMainPanel OnNoticeButtonClick");
            Program.Run("call SystemNoticePanel ToggleClick " + (int)NoticeType.SystemNotice);
            // Opening the first notice, the announcement, shows its content in the info panel,
            // while the bonus mail is listed as the second item.
            Program.Run("call NoticeItem OnClick True");
            string box = Program.Show();
            Assert.Contains("SystemNoticePanel/m_InfoPanel/m_Info \"The tea is ready.\"", box);
            Assert.Contains("m_Gird/Content/Item1/m_NoticeName \"A gift\"", box);
            Program.Run("call SystemNoticePanel OnAllGetButtonClick");
            // Claiming all again on a new run must not pay a second time, so the backpack ends
            // with one box.
            Play("a");
            Program.Run("call WorldMainPanel OnNoticeButtonClick");
            Program.Run("call SystemNoticePanel OnAllGetButtonClick");
            Assert.Equal(1, UserDataManager.Instance.UserPackageData.GetItemCount(90051));
            Assert.Empty(EngineHost.Exceptions);
        }

        // Logs out from the settings, confirmed, back to the title.
        private static void LogOut()
        {
            // The logout is confirmed in its box and given 3 s to return to the title.
            Program.Run("call WorldMainPanel OnSettingButtonClick");
            Program.Run("call SettingPanel OnLogOutButtonClick");
            Program.Run("call ConfBoxPanel OnOKButtonClick");
            EngineHost.RunSeconds(3f);
        }

        // After a logout the title's guest login enters the map again.
        [Fact]
        public void AfterALogoutAGuestLoginEntersTheMapAgain()
        {
            Play("a");
            LogOut();
            // The title's guest login then takes the player back to the World scene.
            Program.Run("call Scene0Manager GuestLoginButtonClick");
            EngineHost.RunSeconds(3f);
            Assert.Equal("World", EngineHost.ActiveScene);
        }

        // Starts that device's game and logs in with the one Facebook account.
        private void LogIn(string device)
        {
            // Each device starts with an engine reset and its own folder, then logs in to the
            // account from the title.
            EngineHost.Reset();
            StartPlayer(m_Server.Url, Folder(device));
            Program.Run("call Scene0Manager SocialLoginButtonClick");
            EngineHost.RunSeconds(4f);
        }

        // One account on several devices: its save follows it, and a device with a guest's progress of its own chooses
        // between the account's (download) and its own (upload).
        [Fact]
        public void AnAccountsProgressFollowsItToAnotherDeviceAndAConflictIsChosen()
        {
            LogIn("a");
            Assert.Equal("World", EngineHost.ActiveScene);
            // Device a's progress is two levels, plus 500 of item 90001, which the later asserts
            // read back as 500 coins.
            UserDataManager.Instance.UserLevelData.ResetLevel(2);
            UserDataManager.Instance.AddItem(90001, 500);
            LogOut();
            // Logging out returns to the Main scene and leaves the device with no level progress.
            Assert.Equal("Main", EngineHost.ActiveScene);
            Assert.Equal(0, UserDataManager.Instance.UserLevelData.CurrentLevelIndex);

            LogIn("b");
            Assert.Equal("World", EngineHost.ActiveScene);
            // Device b, a new folder, receives the account's two levels and 500 coins from the
            // server.
            Assert.Equal(2, UserDataManager.Instance.UserLevelData.CurrentLevelIndex);
            Assert.Equal(500, Coins);

            // Download: this device takes the account's progress.
            string panel = LogInWithAGuestsProgress("c", 1);
            // Device c has one level of its own against the account's two, so the sync panel shows
            // both.
            Assert.Contains("SyncSocialPanel/m_LocalLevel \"1\"", panel);
            Assert.Contains("SyncSocialPanel/m_WebLevel \"2\"", panel);
            // Button1 with its confirmation downloads, and c takes the account's two levels and
            // coins.
            Program.Run("call SyncSocialPanel Button1Click");
            Program.Run("call ConfBoxPanel OnOKButtonClick");
            EngineHost.RunSeconds(4f);
            Assert.Equal(2, UserDataManager.Instance.UserLevelData.CurrentLevelIndex);
            Assert.Equal(500, Coins);

            // Upload: the account takes this device's, as the next device finds.
            LogInWithAGuestsProgress("d", 3);
            // Button2 uploads device d's three levels to the account, and a fresh device e then
            // receives 3.
            Program.Run("call SyncSocialPanel Button2Click");
            Program.Run("call ConfBoxPanel OnOKButtonClick");
            EngineHost.RunSeconds(4f);
            Assert.Equal(3, UserDataManager.Instance.UserLevelData.CurrentLevelIndex);
            LogIn("e");
            Assert.Equal(3, UserDataManager.Instance.UserLevelData.CurrentLevelIndex);
            Assert.Empty(EngineHost.Exceptions);
        }

        // A guest who passed that many levels logs out to the title and logs in with the account: the sync panel.
        private string LogInWithAGuestsProgress(string device, int levels)
        {
            // The guest's progress is set after entering, so logging out and in with the account
            // finds local and server saves that differ.
            Play(device);
            UserDataManager.Instance.UserLevelData.ResetLevel(levels);
            LogOut();
            Program.Run("call Scene0Manager SocialLoginButtonClick");
            EngineHost.RunSeconds(2f);
            return Program.Show();
        }
    }
}
