using System.Linq;
using Garvibex;
using Garvibex.Player;
using Garvibex.UI;
using UnityEngine;
using Object = UnityEngine.Object;
using Xunit;

namespace Game.Tests
{
    // Summon, divination and the world tree from the world map, as the Player runs them.
    public class CallTests : PlayerTests
    {
        /// <summary>
        /// Total pieces over every package item. The tests measure what a draw or reward gave by
        /// the difference before and after.
        /// </summary>
        private static int PackageCount
        {
            get { return UserDataManager.Instance.UserPackageData.GetALLItemInPackage(false).Sum(i => i.EquipItemCount); }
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
            // 1900 - 1090 = 810, the ten-draw price after its 10% off. Having 900 coins is enough
            // for it, as the reveal test relies on.
            Assert.Equal(1090, Coins);
            Assert.NotNull(UserDataManager.Instance.UserCharacterData.GetCharacterHad(60006));
            // Each draw adds two pieces, as the paid single draw shows. The sure slot yields a
            // hero, not a package item, so ten draws add 9 + 10 rather than 20.
            Assert.Equal(before + 2 + 9 + 10, PackageCount);

            // A day later (the game left in the background) the draw is free again.
            EngineHost.Sleep(86400f);
            EngineHost.RunSeconds(2f);
            Program.Run("call CallStorePanel OnCallOneButtonClick");
            Assert.Equal(1090, Coins);
            Assert.Empty(EngineHost.Exceptions);
        }
        [Fact]
        public void ADivinationSpendsItsCrystalsForARewardAndSurplusPiecesBecomeCrystals()
        {
            EnterWorld();
            // Biluochun and the bracer owned: their pieces are surplus (5 and 2 crystals each).
            UserDataManager.Instance.AddItem(92006, 1);
            UserDataManager.Instance.AddItem(91305, 1);
            UserDataManager.Instance.AddItem(92106, 3);
            UserDataManager.Instance.AddItem(91306, 2);
            // The first opening plays its tutorial (Puer's line), which brings 10 crystals.
            Program.Run("call GameUIManager OpenDivinationPanel");
            Assert.Contains("DivinationPlot/_NormalPlotDialogue/m_CharName \"Puer\"", Program.Show());
            Program.Run("call UIDialogueUnit OnDialogueClick");
            Program.Run("call UIDialogueUnit OnDialogueClick");
            Assert.Equal(10, (int)UserDataManager.Instance.UserCurrencyData.DiCash);

            Program.Run("call DivinationPanel OnExchangeButtonClick");
            // The surplus is 3 Biluochun pieces * 5 + 2 bracer pieces * 2 = 19.
            Assert.Contains("m_ExChangePanel/m_ExchangeValue \"19\"", Program.Show());
            Program.Run("call ExChangePanel OnExChangeButtonClick");
            // The 10 crystals from the tutorial plus the 19 from the exchange give 29. Every
            // Biluochun piece is exchanged.
            Assert.Equal(29, (int)UserDataManager.Instance.UserCurrencyData.DiCash);
            Assert.Equal(0, UserDataManager.Instance.UserPackageData.GetItemCount(92106));

            // One divination: 10 crystals for a bracer piece, a Biluochun piece or 200 coins, and an energy potion.
            int before = PackageCount + Coins;
            Program.Run("call DivinationPanel OnDiviButtonClick");
            Assert.Equal(19, (int)UserDataManager.Instance.UserCurrencyData.DiCash);
            int gained = PackageCount + Coins - before;
            // Two pieces means a hero or bracer piece plus the potion. 201 means 200 coins plus
            // the potion.
            Assert.True(gained == 2 || gained == 201, "gained " + gained);
            Program.Run("call DivinationPanel OnDiviButtonClick");
            Program.Run("call DivinationPanel OnDiviButtonClick");
            // 19 crystals pay for one more divination, leaving 9, so the third one fails.
            Assert.Contains("MessagePanel/m_Text \"Not enough divination crystals\"", Program.Show());
            Assert.Empty(EngineHost.Exceptions);
        }
        [Fact]
        public void TheTenDrawRevealsItsItemsOneByOneAndANewHeroInNewCharPanel()
        {
            EnterWorld();
            UserDataManager.Instance.AddCoin(900);
            const string item = "GameManager/m_Canvas/CallStorePanel/m_CallTenPanel/PackageItem";
            Program.Run("call GameUIManager OpenCallStorePanel");
            Program.Run("call CallStorePanel OnCallTenButtonClick");
            // The first ten's sure slot, Biluochun, is new: the reveal waits on NewCharPanel until it is closed.
            EngineHost.RunSeconds(6f);
            string screen = Program.Show();
            Assert.Contains("NewCharPanel/m_CharName \"Biluochun\"", screen);
            Assert.DoesNotContain(item + "10 [button]", screen);
            Program.Run("call NewCharPanel OnExitButtonClick");
            EngineHost.RunSeconds(3f);
            screen = Program.Show();
            Assert.All(Enumerable.Range(1, 10), i => Assert.Contains(item + i + " [button]", screen));
            Assert.Empty(EngineHost.Exceptions);
        }
        [Fact]
        public void TheDaysCardRaisesTheDivinationOddsOfItsKind()
        {
            EnterWorld();
            UserDataManager.Instance.AddCoin(100);
            // Exactly one divination's worth of crystals.
            UserDataManager.Instance.AddDivCash(10);
            Program.Run("call GameUIManager OpenDivinationPanel");
            Program.Run("call DivinationPanel OnCallCardButtonClick");
            EngineHost.RunSeconds(8f);
            // The card names equipment or weapons; the draw holds no weapon, so the card is redrawn until it names equipment.
            ItemType card;
            BlockType family;
            UserDataManager.Instance.UserInfoData.GetDivCardInfo(out card, out family);
            // The redraws are capped at 10 so a card that never names equipment cannot hang the
            // test. Ten redraws at 5 coins each stay within the 100 coins added.
            for (int i = 0; card != ItemType.Equipment && i < 10; i++)
            {
                Program.Run("call DivinationPanel CallCardAgainButtonClick");
                // Waits for the redrawn card to be shown before its kind is read.
                EngineHost.RunSeconds(8f);
                UserDataManager.Instance.UserInfoData.GetDivCardInfo(out card, out family);
            }
            Program.Run("call DivinationPanel OnDiviButtonClick");
            // The piece of the bracer (equipment) gains DivCardPieceRP; Biluochun's (a hero's) and the coins keep theirs.
            Assert.Equal(50 + GameConfigDataManager.Instance.DivCardPieceRP, DivinationDataManager.Instance.GetData(1).RealPercent);
            Assert.Equal(30, DivinationDataManager.Instance.GetData(2).RealPercent);
            Assert.Empty(EngineHost.Exceptions);
        }
        [Fact]
        public void TheCardsRedrawIsOfferedWhenTheCardIsClicked()
        {
            EnterWorld();
            UserDataManager.Instance.AddCoin(100);
            const string offer = "DivinationPanel/m_CallCardAgainObj";
            Program.Run("call GameUIManager OpenDivinationPanel");
            Program.Run("call DivinationPanel OnCallCardButtonClick");
            EngineHost.RunSeconds(8f);
            // The offer stays hidden after the card appears until the card itself is clicked.
            Assert.DoesNotContain(offer, Program.Show());
            Program.Run("call DivinationPanel OnDivCardButtonClick");
            Assert.Contains(offer, Program.Show());
            // A redraw for 5 coins hides the offer until the new card is shown.
            Program.Run("call DivinationPanel CallCardAgainButtonClick");
            Assert.Equal(95, Coins);
            Assert.DoesNotContain(offer, Program.Show());
            EngineHost.RunSeconds(8f);
            Assert.Contains(offer, Program.Show());
            Assert.Empty(EngineHost.Exceptions);
        }
        [Fact]
        public void ASeedPlantedGrowsIntoAFruitWhoseHarvestGivesItsReward()
        {
            EnterWorld();
            const string tree = "GameManager/m_Canvas/WorldTreePanel/";
            Program.Run("call GameUIManager OpenWorldTreePanel");
            EngineHost.RunSeconds(1f);
            Assert.Contains("m_Dialog/m_CharDiglog \"No seeds yet. Win some to plant here.\"", Program.Show());
            Program.Run("call WorldTreePanel OnExitButtonClick");

            UserDataManager.Instance.AddItem(93001, 1);
            Program.Run("call GameUIManager OpenWorldTreePanel");
            Program.Run("click " + tree + "m_SeedGird/Content/Item0");
            Program.Run("click " + tree + "WorldTreePlantPos1");
            Assert.Equal(0, UserDataManager.Instance.UserPackageData.GetItemCount(93001));
            // The tea seed grows 300 coins in 30 minutes (the game left in the background meanwhile): not ripe after 29.
            EngineHost.Sleep(28 * 60f);
            // Sleep and the frames run here add up to 29 minutes 1 second, short of the 30.
            EngineHost.RunSeconds(61f);
            Program.Run("click " + tree + "WorldTreePlantPos1/m_Fruit");
            Assert.Equal(0, Coins);
            EngineHost.Sleep(60f);
            // Another 2 minutes 1 second brings the total to 31 minutes 2 seconds, so the fruit is
            // ripe.
            EngineHost.RunSeconds(61f);
            Program.Run("click " + tree + "WorldTreePlantPos1/m_Fruit");
            Assert.Equal(300, Coins);
            // Harvesting frees plot 1.
            Assert.Null(UserDataManager.Instance.UserInfoData.GetWorldTreePlantData(1));
            Assert.Empty(EngineHost.Exceptions);
        }
        [Fact]
        public void TheSevenDayPanelGivesDayOnesRewardOnceADay()
        {
            EnterWorld();
            // Entering the map (after the first tutorial) with the day's reward unclaimed opens the panel.
            LevelManager.Instance.LoadLevel(Level.World);
            // Gives the level load time to open the panel.
            EngineHost.RunSeconds(4f);
            Assert.NotNull(Object.FindObjectOfType<SevenDayRewardPanel>());
            const string day = "click GameManager/m_Canvas/SevenDayRewardPanel/SevenDayRewardItem";
            Program.Run(day + "1/m_CanRewardButton");
            Assert.Equal(200, Coins);
            Program.Run("call GetRewardPanel OnExitButtonClick");
            GameUIManager.Instance.OpenPanel<SevenDayRewardPanel>(UIPanelType.SevenDayRewardPanel);
            // Day 1 cannot be claimed twice, and day 2 stays closed on the same day. Coins stay at
            // 200 and no item 90004 arrives.
            Program.Run(day + "1/m_CanRewardButton");
            Program.Run(day + "2/m_CanRewardButton");
            Assert.Equal(200, Coins);
            Assert.Equal(0, UserDataManager.Instance.UserPackageData.GetItemCount(90004));
            Assert.Empty(EngineHost.Exceptions);
        }
        [Fact]
        public void AStarQuestWithItsStarsPaysAndOneWithoutTurnsTheMapToTheFirstLevelUnderThreeStars()
        {
            EnterWorld();
            // Entering the world opens the seven-day panel over the map, so it is closed first.
            Program.Run("call SevenDayRewardPanel OnExitButtonClick");
            UserDataManager.Instance.UserLevelData.SetAndSaveLevelRecord(150001, 1000, 1);
            Program.Run("call WorldMainPanel OnStarQuestButtonClick");
            // The plain's first quest (1 star) is met: 200 coins, once.
            Program.Run("click GameManager/m_Canvas/StarQuestPanel/m_Gird/Content/Item0");
            Assert.Equal(200, Coins);
            Program.Run("call GetRewardPanel OnExitButtonClick");
            // The next one wants 6 stars: its button turns the map to level 1, which has one.
            GameObject map = GameObject.Find("World/m_MapRoot");
            // The map is tilted away from level 1, so finding it back at 0 shows the button turned
            // it.
            map.transform.localEulerAngles = new Vector3(-90f, 0f, 0f);
            Program.Run("click GameManager/m_Canvas/StarQuestPanel/m_Gird/Content/Item0");
            Assert.Equal(200, Coins);
            Assert.Null(Object.FindObjectOfType<StarQuestPanel>());
            // Compared to three decimals, since Euler angles read back as floats.
            Assert.Equal(0f, map.transform.localEulerAngles.x, 3);
            Assert.Empty(EngineHost.Exceptions);
        }
            // Leaves the game in the background until that hour of the game's clock (the server's time).
        private static void SleepUntilHour(int hour)
        {
            System.DateTime now = TimeManager.Instance.GetTimeNow();
            // Hours left until the target hour, made negative once that hour has passed today. At
            // 13:30:00 with hour 14 this is (14 - 13 + 24) % 24 - 0.5 = 0.5. At 14:10 it is -0.17,
            // and at exactly 14:00:00 it is 0, so both wrap to the next day.
            double hours = (hour - now.Hour + 24) % 24 - now.Minute / 60.0 - now.Second / 3600.0;
            // The extra 60 seconds lands a minute past the hour, inside the window. At 13:30 the
            // sleep is 0.5 * 3600 + 60 = 1860 seconds.
            EngineHost.Sleep((float)((hours <= 0 ? hours + 24 : hours) * 3600 + 60));
            // Runs a frame after the sleep so the game notices the new time before the panel
            // opens.
            EngineHost.RunSeconds(1f);
        }

        [Fact]
        public void TheSlotDrawsOnceInEachOfItsWindowsAndTheAdWheelDrawsAfterTheAd()
        {
            EnterWorld();
            Program.Run("call SevenDayRewardPanel OnExitButtonClick");
            const string slot = "click GameManager/m_Canvas/SlotPanel/m_Button";
            // 14 and 19 are hours inside the slot's two windows.
            SleepUntilHour(14);
            Program.Run("call GameUIManager OpenSlotPanel");
            // A slot prize may be coins, items or cash, so all three are summed.
            int before = Coins + PackageCount + (int)UserDataManager.Instance.UserCurrencyData.Cash;
            Assert.StartsWith("clicked", Program.Run(slot));
            EngineHost.RunSeconds(3f);
            Assert.True(Coins + PackageCount + (int)UserDataManager.Instance.UserCurrencyData.Cash > before);
            Program.Run("call GetRewardPanel OnExitButtonClick");
            // A second draw in the same window is refused.
            Assert.EndsWith("is disabled", Program.Run(slot));
            Program.Run("call SlotPanel OnExitButtonClick");
            SleepUntilHour(19);
            Program.Run("call GameUIManager OpenSlotPanel");
            Assert.StartsWith("clicked", Program.Run(slot));
            EngineHost.RunSeconds(3f);
            Program.Run("call GetRewardPanel OnExitButtonClick");
            Program.Run("call SlotPanel OnExitButtonClick");

            // The ad wheel: the rewarded ad (the stand-in plays it) then a draw of 100 coins or an energy potion.
            before = Coins + PackageCount;
            Program.Run("call GameUIManager OpenAdPanel");
            Program.Run("click GameManager/m_Canvas/AdPanel/m_Button");
            Assert.True(Coins + PackageCount > before);
            // The wheel counts the ad it has played.
            Assert.Equal(1, UserDataManager.Instance.UserInfoData.AdHadPlayTime);
            Assert.Empty(EngineHost.Exceptions);
        }
    }
}
