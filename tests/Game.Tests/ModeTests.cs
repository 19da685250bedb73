using Garvibex;
using Garvibex.Player;
using Garvibex.UI;
using Garvibex.World;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The special modes from the world map, as the Player runs them.
    public class ModeTests : PlayerTests
    {
        [Fact]
        public void AHighLevelsSweepUsesATryAndATicketAndTriesAreBoughtWithCoins()
        {
            EnterWorld();
            // Levels 1 to 3 passed and the challenge (level 4, two enemies) won once, as a sweep needs.
            for (int id = 150001; id <= 150004; id++)
            {
                UserDataManager.Instance.UserLevelData.SetAndSaveLevelRecord(id, 1000, 1);
            }
            UserDataManager.Instance.UserLevelData.RefreshGameManagerCurrentLevel();
            LevelManager.Instance.LoadLevel(Level.World);
            EngineHost.RunSeconds(4f);
            // The reloaded map opens the seven-day reward panel, so it is closed before the map is
            // used.
            Program.Run("call SevenDayRewardPanel OnExitButtonClick");
            UserDataManager.Instance.AddItem(GameUtility.SweepItemId, 3);
            UserDataManager.Instance.AddCoin(100);

            // Button indices count from zero, so LevelButton3 is the challenge at level 4.
            Program.Run("click World/m_LevelButtonPanel/LevelButton3");
            Assert.Contains("HighLevelPanel/m_HighLevelStartTime \"3/3\"", Program.Show());
            // Three sweeps: each a ticket, a try and a drop of the challenge's table (coins or an energy potion).
            for (int i = 0; i < 3; i++)
            {
                // A drop is either coins or a potion, so this sum rises whichever one comes.
                int before = Coins + UserDataManager.Instance.UserPackageData.GetItemCount(90004)
                    + UserDataManager.Instance.UserPackageData.GetItemCount(90005);
                Program.Run("call HighLevelPanel OnQuickPassLevelClick");
                Assert.True(Coins + UserDataManager.Instance.UserPackageData.GetItemCount(90004)
                    + UserDataManager.Instance.UserPackageData.GetItemCount(90005) > before);
                Program.Run("call RandomRewardPanel OnExitButtonClick");
            }
            // The three sweeps used all three tickets.
            Assert.Equal(0, UserDataManager.Instance.UserPackageData.GetItemCount(GameUtility.SweepItemId));
            // With no tries left, the count shows in red.
            Assert.Contains("HighLevelPanel/m_HighLevelStartTime \"<color=#FF3030>0</color>/3\"", Program.Show());
            int coins = Coins;
            Program.Run("call HighLevelPanel OnBuyTimeButtonClick");
            Program.Run("call BuyTimePanel OnBuyTimeButtonClick");
            // Buying the tries back costs 10 coins and restores all three.
            Assert.Equal(coins - 10, Coins);
            Assert.Contains("HighLevelPanel/m_HighLevelStartTime \"3/3\"", Program.Show());
            Assert.Empty(EngineHost.Exceptions);
        }
    }
}
