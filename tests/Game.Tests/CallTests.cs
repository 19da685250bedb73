using System.Linq;
using Garvibex;
using Garvibex.Player;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // Summon, divination and the world tree (J23, J24, J26) from the world map, as the Player runs them.
    public class CallTests : PlayerTests
    {
        private static int Coins
        {
            get { return (int)UserDataManager.Instance.UserCurrencyData.Coin; }
        }

        private static int PackageCount
        {
            get { return UserDataManager.Instance.UserPackageData.GetALLItemInPackage(false).Sum(i => i.EquipItemCount); }
        }

        private void EnterWorld()
        {
            StartPlayer(m_Server.Url);
            Program.Run("call Scene0Manager GuestLoginButtonClick");
            EngineHost.RunSeconds(3f);
        }

        [Fact]
        public void TheFreeDrawComesOncePerDayAndOtherDrawsTakeTheirCoins()
        {
            EnterWorld();
            Program.Run("call GameUIManager OpenCallStorePanel");
            // The first draw is free and comes from the first-draw table: five Biluochun pieces and an energy potion.
            Program.Run("call CallStorePanel OnCallOneButtonClick");
            Assert.Equal(5, UserDataManager.Instance.UserPackageData.GetItemCount(92106));
            Assert.Equal(0, Coins);
            Program.Run("call CallStorePanel OnCallOneButtonClick");
            Assert.Contains("ConfBoxPanel/m_Text \"Not enough coins\"", Program.Show());

            UserDataManager.Instance.AddCoin(2000);
            int before = PackageCount;
            Program.Run("call CallStorePanel OnCallOneButtonClick");
            Assert.Equal(1900, Coins);
            Assert.Equal(before + 2, PackageCount);
            // Ten for the ten-draw's price less its 10% off; the first ten's sure slot is Biluochun herself.
            Program.Run("call CallStorePanel OnCallTenButtonClick");
            Assert.Equal(1090, Coins);
            Assert.NotNull(UserDataManager.Instance.UserCharacterData.GetCharacterHad(60006));
            Assert.Equal(before + 2 + 9 + 10, PackageCount);

            // A day later (the game left in the background) the draw is free again.
            EngineHost.Sleep(86400f);
            EngineHost.RunSeconds(2f);
            Program.Run("call CallStorePanel OnCallOneButtonClick");
            Assert.Equal(1090, Coins);
            Assert.Empty(EngineHost.Exceptions);
        }
    }
}
