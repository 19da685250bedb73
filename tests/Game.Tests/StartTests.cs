/*
 * These tests drive the game's start from outside. StartPlayer boots the game against m_Server's
 * URL, Program.Run sends commands such as "call Type Method" or "type path text", and Program.Show
 * returns a text dump of the screen with each label as path "text". EngineHost.RunSeconds advances
 * game time so that requests and scene loads can finish. m_Server records the commands it
 * receives, and m_Scenes records scene loads in order. In the save-data tests, EngineHost.Reset
 * followed by another StartPlayer stands for a second launch of the game.
 */
using System.Collections.Generic;
using System.Reflection;
using Garvibex;
using Garvibex.Player;
using Garvibex.UI;
using UnityEngine;
using Object = UnityEngine.Object;
using Xunit;

namespace Game.Tests
{
    // The start: the title scene, init, the guest login and the way into the world, as the Player runs it.
    public class StartTests : PlayerTests
    {
        [Fact]
        public void GuestLoginGoesThroughLoadingToTheWorldMap()
        {
            StartPlayer(m_Server.Url);
            Assert.True(GameManager.Instance.InitOk);
            // Only the label's presence is checked, so its text can be anything.
            Assert.Contains("m_SliderText \"", Program.Show());

            Program.Run("call Scene0Manager GuestLoginButtonClick");
            // Three seconds of game time let the login requests and both scene loads complete.
            EngineHost.RunSeconds(3f);

            // The list must be exactly these two loads in this order, with no scene in between.
            Assert.Equal(new List<string> { "Loading", "World" }, m_Scenes);
            Assert.Equal("World", EngineHost.ActiveScene);
            Assert.Contains("fetchudid", m_Server.GetReceivedCommands());
            Assert.Contains("trysyncuserdata", m_Server.GetReceivedCommands());
            // The UDID must be eight digits starting with 1, for example 10000042.
            Assert.Matches("^1[0-9]{7}$", UserDataManager.Instance.UserInfoData.UDID.ToString());
            Assert.Empty(EngineHost.Exceptions);

            string screen = Program.Show();
            // Button indexes start at 0 and shown level numbers start at 1, so LevelButton14 reads
            // "15".
            Assert.Contains("LevelButton0/m_LevelText \"1\"", screen);
            Assert.Contains("LevelButton0/m_StarText \"0/3\"", screen);
            Assert.Contains("LevelButton14/m_LevelText \"15\"", screen);
            // A fresh guest starts with full energy, 30 of a cap of 30, and no coins.
            Assert.Contains("m_Energy \"30/30\"", screen);
            Assert.Contains("m_Coin1 \"0\"", screen);
        }

        // The tutorials: on the map before level 1 is passed, Puer's lines, a click each, then done for good; once
        // level 1 is passed, the next one, which grants its gems and coins.
        [Fact]
        public void TheFirstTutorialsPlayTheirLinesOnceAndGrantTheirItems()
        {
            StartPlayer(m_Server.Url);
            Program.Run("call Scene0Manager GuestLoginButtonClick");
            EngineHost.RunSeconds(3f);
            // The prefix stops before the closing quote, so the checks below can match just the
            // start of each line.
            const string line = "Level0Plot/_NormalPlotDialogue/m_Dialogue \"";
            Assert.Contains(line + "Welcome to the Tea Plain! I am Puer and I fight beside you.\"", Program.Show());
            Assert.True(GameUIManager.Instance.InTutorial);
            Program.Run("call UIDialogueUnit OnDialogueClick");
            EngineHost.RunSeconds(3f);
            Assert.Contains(line + "Line up three", Program.Show());
            Program.Run("call UIDialogueUnit OnDialogueClick");
            EngineHost.RunSeconds(3f);
            // The third click closes the dialogue, so one second later the tutorial flag is off.
            Program.Run("call UIDialogueUnit OnDialogueClick");
            EngineHost.RunSeconds(1f);
            Assert.False(GameUIManager.Instance.InTutorial);
            Assert.True(UserDataManager.Instance.UserInfoData.IsTutorialComplete(TutorialType.StartGame));
            Assert.DoesNotContain("Level0Plot", Program.Show());

            // Level 1 passed, the map's next tutorial brings its gems and coins.
            UserDataManager.Instance.UserLevelData.ResetLevel(1);
            // The World scene is loaded again, with four seconds to load, so that the map shows
            // what is now due after the level data change.
            LevelManager.Instance.LoadLevel(Level.World);
            EngineHost.RunSeconds(4f);
            string map = Program.Show();
            // StartGame stays complete, so its plot does not come back.
            Assert.DoesNotContain("Level0Plot", map);
            Assert.Contains("Level1Plot/_NormalPlotDialogue/m_Dialogue \"Level 1 passed!", map);
            // Both currencies start at zero for a guest, so 150 gems and 20 coins are exactly the
            // tutorial's grant.
            Assert.Equal(150, (int)UserDataManager.Instance.UserCurrencyData.Cash);
            Assert.Equal(20, (int)UserDataManager.Instance.UserCurrencyData.Coin);
            Assert.Empty(EngineHost.Exceptions);
        }

        // The activation box, which nothing in the game opens: shown as Scene0Manager.ShowCDKeyUI would, a key is
        // sent and refused.
        [Fact]
        public void AnActivationKeyIsRefused()
        {
            StartPlayer(m_Server.Url);
            Scene0Manager title = Object.FindObjectOfType<Scene0Manager>();
            // ShowCDKeyUI is a non-public instance method, so it is found by reflection and
            // invoked with no arguments; if it is renamed, GetMethod returns null and Invoke
            // throws.
            typeof(Scene0Manager).GetMethod("ShowCDKeyUI", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(title, null);
            Program.Run("type Main/m_CDKEYObj/m_Input ABCD-1234");
            Program.Run("call CDKEYPanel OnOkButtonClick");
            EngineHost.RunSeconds(1f);
            Assert.Contains("checkcdkey", m_Server.GetReceivedCommands());
            // The refusal message is matched exactly as the game shows it.
            Assert.Contains("MessagePanel/m_Text \"无效的激活码!\"", Program.Show());
            Assert.False(UserDataManager.Instance.UserInfoData.IsHadCDKEY());
        }

        [Fact]
        public void StartedAgainWithTheSameDataTheGameReadsItsSaveBack()
        {
            StartPlayer(m_Server.Url);
            Program.Run("call Scene0Manager GuestLoginButtonClick");
            EngineHost.RunSeconds(3f);
            UserDataManager.Instance.AddCoin(25);
            string udid = UserDataManager.Instance.UserInfoData.UDID.ToString();
            int coin = UserDataManager.Instance.UserCurrencyData.Coin;
            // This count is kept so the second start can be shown to send no new fetchudid.
            int fetched = m_Server.GetReceivedCommands().FindAll(c => c == "fetchudid").Count;

            EngineHost.Reset();
            StartPlayer(m_Server.Url);

            // The UDID and the 25 added coins must come back from the save, not from the server.
            Assert.Equal(udid, UserDataManager.Instance.UserInfoData.UDID.ToString());
            Assert.Equal(coin, (int)UserDataManager.Instance.UserCurrencyData.Coin);
            Assert.Equal(fetched, m_Server.GetReceivedCommands().FindAll(c => c == "fetchudid").Count);
        }

        [Fact]
        public void AfterASocialLoginTheNextStartShowsTheStartButton()
        {
            StartPlayer(m_Server.Url);
            Program.Run("call Scene0Manager SocialLoginButtonClick");
            EngineHost.RunSeconds(3f);
            Assert.Equal("World", EngineHost.ActiveScene);

            EngineHost.Reset();
            // Clearing the list leaves only the second start's scene loads for the check below.
            m_Scenes.Clear();
            StartPlayer(m_Server.Url);
            // A player who is already logged in sees the start button instead of the login
            // buttons.
            Assert.Contains("Main/m_StartGameObj", Program.Show());

            Program.Run("call Scene0Manager StartGameButtonClick");
            EngineHost.RunSeconds(3f);
            Assert.Equal(new List<string> { "Loading", "World" }, m_Scenes);
        }

        [Fact]
        public void WithNoServerInitCompletesAndTheGuestPlaysOffline()
        {
            // The URL is still passed, but nothing answers, so every request fails.
            m_Server.Stop();
            StartPlayer(m_Server.Url);
            Assert.True(GameManager.Instance.InitOk);

            Program.Run("call Scene0Manager GuestLoginButtonClick");
            EngineHost.RunSeconds(3f);

            Assert.Equal("World", EngineHost.ActiveScene);
            // With fetchudid unanswered, the guest never gets a UDID and plays with an empty one.
            Assert.True(string.IsNullOrEmpty(UserDataManager.Instance.UserInfoData.UDID.ToString()));
        }
    }
}
