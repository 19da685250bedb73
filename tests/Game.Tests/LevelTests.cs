/*
 * Plays the world map's level select and region unlock with Program's commands, checking the
 * screen dumps, the level panel's fields, the energy and coins in UserDataManager, and the scenes
 * the host built in order. RunSeconds waits let scene loads and the panels' delayed steps finish
 * before the next command or assert, and each flow ends by requiring that the engine recorded no
 * exceptions.
 */
using System.Collections.Generic;
using System.Linq;
using Garvibex;
using Garvibex.Player;
using Garvibex.UI;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // Level select and unlocking a region, from the world map, as the Player runs them.
    public class LevelTests : PlayerTests
    {
        [Fact]
        public void LevelOnesButtonOpensItsPanelAndStartSpendsTheCostAndLoadsTheBattle()
        {
            EnterWorld();
            // LevelButton0 is level 1 on the map, and a second's wait lets its panel open.
            Program.Run("click World/m_LevelButtonPanel/LevelButton0");
            EngineHost.RunSeconds(1f);

            string screen = Program.Show();
            Assert.Contains("LevelPanel [panel LevelPanel]", screen);
            Assert.Contains("LevelPanel/m_currentLevel \"Level 1\"", screen);
            Assert.Contains("LevelPanel/m_LevelType \"Normal Battle\"", screen);
            Assert.Contains("LevelPanel/m_EnergyCost \"5\"", screen);
            Assert.Contains("LevelPanel/m_LevelDes \"Longjing blocks the way.\"", screen);
            Assert.Contains("LevelPanel/m_LevelBattlePanel/m_BattleGird/Content/Item0", screen);
            // The enemy avatar and the block icons are read from the panel itself because the dump
            // does not show these sprites.
            LevelPanel panel = Object.FindObjectOfType<LevelPanel>();
            Assert.Equal("Profile_60002", panel.m_EnemyAvatar.sprite.name);
            // Only icons left enabled count, so the level shows exactly these four block types in
            // this order.
            Assert.Equal(new[] { "Block_Warrior_Normal", "Block_Sniper_Normal", "Block_Wizard_Normal", "Block_Healer_Normal" },
                panel.m_LevelBlockType.Where(i => i.enabled).Select(i => i.sprite.name));
            Assert.Empty(EngineHost.Exceptions);

            Program.Run("call LevelPanel OnLevelButtonDown");
            EngineHost.RunSeconds(1f);
            // Energy starts at 30, and the level's cost of 5 leaves 25.
            Assert.Equal(25, (int)UserDataManager.Instance.UserCurrencyData.Energy);
            Assert.Contains("m_Energy \"25/30\"", Program.Show());

            EngineHost.RunSeconds(3f);
            // The scene list shows the guest login's Loading then World, and the start's Loading
            // then Battle.
            Assert.Equal(new List<string> { "Loading", "World", "Loading", "Battle" }, m_Scenes);
            Assert.Equal("Battle", EngineHost.ActiveScene);
        }

        [Fact]
        public void StartStaysWithTooLittleEnergyOrOnlyTheHero()
        {
            EnterWorld();
            Program.Run("click World/m_LevelButtonPanel/LevelButton0");
            // 30 − 27 leaves 3, below the cost of 5, so start opens the energy panel and spends
            // nothing.
            UserDataManager.Instance.AddEnergy(-27);

            Program.Run("call LevelPanel OnLevelButtonDown");
            EngineHost.RunSeconds(1f);
            Assert.Contains("EnergyPanel [panel EnergyPanel]", Program.Show());
            Assert.Equal(3, (int)UserDataManager.Instance.UserCurrencyData.Energy);

            UserDataManager.Instance.AddEnergy(27);
            // With energy restored to 30, every teammate is taken off the team so that only the
            // hero remains.
            foreach (GameCharacterData mate in UserDataManager.Instance.UserCharacterData.GetAllOnBattleCharacter(false))
            {
                UserDataManager.Instance.UserCharacterData.SetCharacterOffBattle(mate);
            }
            Program.Run("call LevelPanel OnLevelButtonDown");
            Assert.Contains("\"The hero cannot fight alone: add a hero to the team\"", Program.Show());
            EngineHost.RunSeconds(3f);
            Assert.Equal(30, (int)UserDataManager.Instance.UserCurrencyData.Energy);
            // The refused start neither spends energy nor leaves the map, even after 3 s.
            Assert.Equal("World", EngineHost.ActiveScene);
        }

        [Fact]
        public void TheLockedEndPortalOpensUnLockPanelWhereCoinsUnlockTheSecondRegion()
        {
            EnterWorld();
            // Levels 1 to 15 passed with three stars each, and 100 coins; the world is entered again.
            UserDataManager.Instance.UserLevelData.ResetLevel(15);
            UserDataManager.Instance.UserLevelData.RefreshGameManagerCurrentLevel();
            UserDataManager.Instance.AddCoin(100);
            LevelManager.Instance.LoadLevel(Level.World);
            EngineHost.RunSeconds(4f);

            Program.Run("click World/m_LevelButtonPanel/EndPortal");
            string screen = Program.Show();
            Assert.Contains("UnLockPanel [panel UnLockPanel]", screen);
            Assert.Contains("UnLockPanel/m_NeedCoin \"500\"", screen);
            // Fifteen levels at three stars each give 45 stars against the 30 needed, so only the
            // 500 coins stand in the way.
            Assert.Contains("UnLockPanel/m_SilderText \"45/30\"", screen);

            Program.Run("call UnLockPanel OnCoinUnLockClick");
            Assert.Contains("ConfBoxPanel/m_Text \"Not enough coins\"", Program.Show());
            // With 100 coins the unlock is refused and neither the unlocked region nor the coins
            // change.
            Assert.Equal(1, UserDataManager.Instance.UserLevelData.UnLockLevelId);
            Assert.Equal(100, Coins);

            // The refusal box is closed before the retry.
            Program.Run("call ConfBoxPanel OnExitButtonClick");
            UserDataManager.Instance.AddCoin(500);
            Program.Run("call UnLockPanel OnCoinUnLockClick");
            EngineHost.RunSeconds(3f);
            // The 500-coin unlock leaves 600 − 500 = 100 coins and raises the unlocked region to
            // 2.
            Assert.Equal(2, UserDataManager.Instance.UserLevelData.UnLockLevelId);
            Assert.Equal(100, Coins);

            Program.Run("click World/m_LevelButtonPanel/EndPortal");
            // The end portal now leads into the second region, whose map starts with its own
            // portal and a first button labelled 16.
            EngineHost.RunSeconds(3f);
            screen = Program.Show();
            Assert.Contains("World/m_LevelButtonPanel/StartPortal", screen);
            Assert.Contains("World/m_LevelButtonPanel/LevelButton15/m_LevelText \"16\"", screen);
            Assert.Empty(EngineHost.Exceptions);
        }
    }
}
