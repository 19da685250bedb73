using Garvibex;
using Garvibex.Player;
using GooglePlay.Billing;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // Energy, the store and the new-player gift packs, from the world map, as the Player runs them.
    public class StoreTests : PlayerTests
    {
        /// <summary>
        /// This is the first coin pack on the coin tab, and clicking it starts a real-money
        /// purchase.
        /// </summary>
        private const string CoinPack = "GameManager/m_FrontCanvas/StorePanel/m_CoinGird/Content/Item0";

        private static int Energy
        {
            get { return UserDataManager.Instance.UserCurrencyData.Energy; }
        }

        [Fact]
        public void EnergyComesBackAPointAnIntervalUpToTheCapAndCoinsRefillIt()
        {
            EnterWorld();
            Program.Run("click World/m_LevelButtonPanel/LevelButton0");
            Program.Run("call LevelPanel OnLevelButtonDown");
            EngineHost.RunSeconds(8f);
            Program.Run("call UIPausePanel Init");
            Program.Run("call UIPausePanel Return");
            // Leaving the level does not return the energy spent to enter it: 30 - 5 = 25.
            Program.Run("call ConfBoxPanel OnOKButtonClick");
            EngineHost.RunSeconds(4f);
            Assert.Equal(25, Energy);

            // One point each ReplyEnergyTime (300 s) of game time from the spend (12 s ago), no more than the cap of 30.
            EngineHost.RunSeconds(270f);
            Assert.Equal(25, Energy);
            // 312 s have now passed since the spend, so the 300 s mark has been reached.
            EngineHost.RunSeconds(30f);
            Assert.Equal(26, Energy);
            Assert.Contains("m_Energy \"26/30\"", Program.Show());
            // 1500 s is five more intervals, which would make 26 + 5 = 31, and the cap holds it at
            // 30.
            EngineHost.RunSeconds(1500f);
            Assert.Equal(30, Energy);

            // A refill costs BuyEnergyCoin (10) a missing point.
            UserDataManager.Instance.AddEnergy(-10);
            UserDataManager.Instance.AddCoin(150);
            Program.Run("call UICurrencyPanel OnEnergyButtonDown");
            // 10 missing points × 10 coins = 100.
            Assert.Contains("EnergyPanel/m_BuyEnergyNeed \"100\"", Program.Show());
            Program.Run("call EnergyPanel OnBuyEnergyButtonClick");
            Assert.Equal(30, Energy);
            // 150 - 100 = 50.
            Assert.Equal(50, Coins);

            // Away from the game with 18 s left of the running interval: 1000 s bring that point and three more,
            // not the five that fill the cap (those need 18 s and four whole intervals).
            UserDataManager.Instance.AddEnergy(-5);
            EngineHost.RunSeconds(282f);
            Assert.Equal(25, Energy);
            EngineHost.Sleep(1000f);
            Assert.Equal(29, Energy);
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void TheStoreSellsAnItemForCoinsAndWithTooFewShowsTheNotEnoughPanel()
        {
            EnterWorld();
            Program.Run("call WorldMainPanel OnStoreButtonClick");
            Program.Run("call StorePanel ToggleClick 3");
            Assert.Contains("StorePanel/m_ItemGird/Content/Item1/m_ItemName \"Hammer\"", Program.Show());

            Program.Run("click GameManager/m_FrontCanvas/StorePanel/m_ItemGird/Content/Item1");
            Program.Run("call BuyItemPanel OnBuyButtonClick");
            // With 0 coins the buy fails, and the item count stays at 0.
            Assert.Contains("ConfBoxPanel/m_Text \"Not enough coins\"", Program.Show());
            Assert.Equal(0, UserDataManager.Instance.UserPackageData.GetItemCount(90015));
            Program.Run("call ConfBoxPanel OnCancelButtonClick");

            // 250 - 150 left means the Hammer costs 100 coins.
            UserDataManager.Instance.AddCoin(250);
            Program.Run("click GameManager/m_FrontCanvas/StorePanel/m_ItemGird/Content/Item1");
            Program.Run("call BuyItemPanel OnBuyButtonClick");
            Assert.Equal(1, UserDataManager.Instance.UserPackageData.GetItemCount(90015));
            Assert.Equal(150, Coins);
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void RealMoneyPurchasesEndUnpaidAndGiveOnlyAfterTheServerChecksAPaidOrder()
        {
            EnterWorld();
            Program.Run("call WorldMainPanel OnNewPlayerGiftButtonClick");
            Program.Run("call NewPlayerGiftPanel On1RMBBuyClick");
            EngineHost.RunSeconds(1f);
            // With no paid order at the billing client, the purchase ends unpaid and gives
            // nothing.
            Assert.Contains("MessagePanel/m_Text \"The purchase did not go through.\"", Program.Show());
            Assert.False(UserDataManager.Instance.UserCurrencyData.IsOneRMBHadBuy());
            Program.Run("call NewPlayerGiftPanel OnExitButtonClick");

            Program.Run("call WorldMainPanel OnStoreButtonClick");
            Program.Run("call StorePanel ToggleClick 4");
            Program.Run("click " + CoinPack);
            EngineHost.RunSeconds(1f);
            Assert.Contains("MessagePanel/m_Text \"The purchase did not go through.\"", Program.Show());
            Assert.Equal(0, Coins);

            // Paid at the store (the test's own call) but not on the pay server: still nothing.
            BillingClient.SetPaidForTest("garvibex_coin_1000");
            EngineHost.RunSeconds(3f);
            Program.Run("click " + CoinPack);
            EngineHost.RunSeconds(1f);
            // The receipt reaches the server, but the server does not yet hold the order as paid.
            Assert.Contains("checkgpreceipt", m_Server.GetReceivedCommands());
            Assert.Equal(0, Coins);

            // The server holds the order paid: the game's next check of its unchecked orders gives the coins, once.
            string token = null;
            // The token is used on the next line, so the callback must have run by then, and
            // purchases[0] is the only order made so far.
            BillingClient.QueryPurchases((response, purchases) => token = purchases[0].PurchaseToken);
            m_Server.SetOrderPaid(token, "garvibex_coin_1000");
            // 600 s of game time cover at least one check of unchecked orders.
            EngineHost.RunSeconds(600f);
            Assert.Equal(1000, Coins);
            // Another 600 s with no change shows that the order is given only once.
            EngineHost.RunSeconds(600f);
            Assert.Equal(1000, Coins);
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void APaidNewPlayerPackGrantsItsGiftBox()
        {
            EnterWorld();
            // The order is marked paid before the click, so it goes through at the store but still
            // waits for the server.
            BillingClient.SetPaidForTest("garvibex_gift_1");
            Program.Run("call WorldMainPanel OnNewPlayerGiftButtonClick");
            Program.Run("call NewPlayerGiftPanel On1RMBBuyClick");
            EngineHost.RunSeconds(1f);
            string token = null;
            BillingClient.QueryPurchases((response, purchases) => token = purchases[0].PurchaseToken);
            m_Server.SetOrderPaid(token, "garvibex_gift_1");
            EngineHost.RunSeconds(600f);

            // The pack's gift box (90061): 500 coins, 20 gems and 2 hammers, once.
            Assert.True(UserDataManager.Instance.UserCurrencyData.IsOneRMBHadBuy());
            // These amounts start from 0, so they come from the gift box alone.
            Assert.Equal(500, Coins);
            Assert.Equal(20, (int)UserDataManager.Instance.UserCurrencyData.Cash);
            Assert.Equal(2, UserDataManager.Instance.UserPackageData.GetItemCount(90015));
            Assert.Empty(EngineHost.Exceptions);
        }
    }
}
