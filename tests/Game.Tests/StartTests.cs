using System.Collections.Generic;
using Garvibex;
using Garvibex.Player;
using Garvibex.UI;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The start (J01, J05): the title scene, init, the guest login and the way into the world, as the Player runs it.
    public class StartTests : PlayerTests
    {
        [Fact]
        public void GuestLoginGoesThroughLoadingToTheWorldMap()
        {
            StartPlayer(m_Server.Url);
            Assert.True(GameManager.Instance.InitOk);
            Assert.Contains("m_SliderText \"", Program.Show());

            Program.Run("call Scene0Manager GuestLoginButtonClick");
            EngineHost.RunSeconds(3f);

            Assert.Equal(new List<string> { "Loading", "World" }, m_Scenes);
            Assert.Equal("World", EngineHost.ActiveScene);
            Assert.Contains("fetchudid", m_Server.GetReceivedCommands());
            Assert.Contains("trysyncuserdata", m_Server.GetReceivedCommands());
            Assert.Matches("^1[0-9]{7}$", UserDataManager.Instance.UserInfoData.UDID.ToString());
            Assert.Empty(EngineHost.Exceptions);

            string screen = Program.Show();
            Assert.Contains("LevelButton0/m_LevelText \"1\"", screen);
            Assert.Contains("LevelButton0/m_StarText \"0/3\"", screen);
            Assert.Contains("LevelButton14/m_LevelText \"15\"", screen);
            Assert.Contains("m_Energy \"30/30\"", screen);
            Assert.Contains("m_Coin1 \"0\"", screen);
        }

        // The first tutorial (J37): on the map before level 1 is passed, Puer's lines, a click each; then done for good.
        [Fact]
        public void ANewPlayersFirstTutorialPlaysItsLinesAndEndsForGood()
        {
            StartPlayer(m_Server.Url);
            Program.Run("call Scene0Manager GuestLoginButtonClick");
            EngineHost.RunSeconds(3f);
            const string line = "Level0Plot/_NormalPlotDialogue/m_Dialogue \"";
            Assert.Contains(line + "Welcome to the Tea Plain! I am Puer and I fight beside you.\"", Program.Show());
            Assert.True(GameUIManager.Instance.InTutorial);
            Program.Run("call UIDialogueUnit OnDialogueClick");
            EngineHost.RunSeconds(3f);
            Assert.Contains(line + "Line up three", Program.Show());
            Program.Run("call UIDialogueUnit OnDialogueClick");
            EngineHost.RunSeconds(3f);
            Program.Run("call UIDialogueUnit OnDialogueClick");
            EngineHost.RunSeconds(1f);
            Assert.False(GameUIManager.Instance.InTutorial);
            Assert.True(UserDataManager.Instance.UserInfoData.IsTutorialComplete(TutorialType.StartGame));
            Assert.DoesNotContain("Level0Plot", Program.Show());

            LevelManager.Instance.LoadLevel(Level.World);
            EngineHost.RunSeconds(4f);
            Assert.DoesNotContain("Level0Plot", Program.Show());
            Assert.Empty(EngineHost.Exceptions);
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
            int fetched = m_Server.GetReceivedCommands().FindAll(c => c == "fetchudid").Count;

            EngineHost.Reset();
            StartPlayer(m_Server.Url);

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
            m_Scenes.Clear();
            StartPlayer(m_Server.Url);
            Assert.Contains("Main/m_StartGameObj", Program.Show());

            Program.Run("call Scene0Manager StartGameButtonClick");
            EngineHost.RunSeconds(3f);
            Assert.Equal(new List<string> { "Loading", "World" }, m_Scenes);
        }

        [Fact]
        public void WithNoServerInitCompletesAndTheGuestPlaysOffline()
        {
            m_Server.Stop();
            StartPlayer(m_Server.Url);
            Assert.True(GameManager.Instance.InitOk);

            Program.Run("call Scene0Manager GuestLoginButtonClick");
            EngineHost.RunSeconds(3f);

            Assert.Equal("World", EngineHost.ActiveScene);
            Assert.True(string.IsNullOrEmpty(UserDataManager.Instance.UserInfoData.UDID.ToString()));
        }
    }
}
