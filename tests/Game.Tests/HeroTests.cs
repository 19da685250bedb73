/*
 * Drives the hero screens with Program's text commands on a world entered as a guest: "call" runs
 * a panel's method, "click" presses an object by its scene path, and Show returns a text dump of
 * the screen that the asserts search for fragments. Each test first seeds items, gems or level
 * records straight through UserDataManager, then plays the screens and checks both the dump and
 * the saved data, and ends by requiring that the engine recorded no exceptions.
 */
using Garvibex;
using Garvibex.Player;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The heroes' screens from the world map, as the Player runs them.
    public class HeroTests : PlayerTests
    {
        [Fact]
        public void TheRosterListsTheHeroesAndAnEquipmentRaisesTheAttackItsTableGives()
        {
            EnterWorld();
            // The bracer goes into the backpack before the roster opens, so the roster's package
            // grid lists it.
            UserDataManager.Instance.AddItem(91305, 1);
            Program.Run("call WorldMainPanel OnCharButtonClick");
            string roster = Program.Show();
            Assert.Contains("CharSystemPanel/m_CharName \"Moli\"", roster);
            // The roster opens on its first hero, whose attack shows as 100.
            Assert.Contains("CharSystemPanel/m_CharAtk \"100\"", roster);
            Assert.Contains("m_CharGird/Content/Item1/m_Icon [image Profile_60003]", roster);

            // Selecting the second hero (portrait Profile_60003) shows its attack of 90; equipping
            // the bracer's +20 below brings it to 110.
            Program.Run("click GameManager/m_FrontCanvas/CharSystemPanel/m_CharGird/Content/Item1");
            Assert.Contains("CharSystemPanel/m_CharAtk \"90\"", Program.Show());
            // The bracer (item 91305, normal attack +20) after Puer's weapon in the grid.
            Program.Run("click GameManager/m_FrontCanvas/CharSystemPanel/m_PackageGird/Content/Item1");
            string equipped = Program.Show();
            Assert.Contains("CharSystemPanel/m_CharAtk \"110\"", equipped);
            Assert.Contains("CharSystemPanel/m_EquipDes \"Normal attack +20.\"", equipped);
            // The equip is checked in the saved team data for hero 60003, not only on the screen.
            Assert.Equal(91305, (int)UserDataManager.Instance.UserCharacterData.GetAllOnBattleCharacter(false)
                .Find(c => (int)c.DataId == 60003).EquipId);
            // EngineHost collects exceptions thrown while frames run, so an empty list means no
            // script failed during the whole flow.
            Assert.Empty(EngineHost.Exceptions);
        }
        [Fact]
        public void TheBackpackOpensARandomBoxAndQuickGainStartsALevelThatDropsAPiece()
        {
            EnterWorld();
            // One box (90051), three pieces (91306) and a level record for 150001 are added before
            // the backpack opens, so the grid holds the box at Item0 and the pieces at Item1.
            UserDataManager.Instance.AddItem(90051, 1);
            UserDataManager.Instance.AddItem(91306, 3);
            UserDataManager.Instance.UserLevelData.SetAndSaveLevelRecord(150001, 1000, 1);
            Program.Run("call WorldMainPanel OnPackageButtonClick");
            const string grid = "click GameManager/m_Canvas/PackagePanel/m_Gird/Content/";
            Program.Run(grid + "Item0");
            Assert.Contains("m_PackageInfoPanel/m_ItemName \"Treasure Box\"", Program.Show());
            Program.Run("call PackageInfo OnClick");
            // Confirming opens the box: it leaves the backpack, and either possible content (90004
            // or 90005) is accepted because the drop is random.
            Program.Run("call ConfBoxPanel OnOKButtonClick");
            var package = UserDataManager.Instance.UserPackageData.GetALLItemInPackage(false);
            Assert.DoesNotContain(package, i => i.EquipItemId == 90051);
            Assert.Contains(package, i => i.EquipItemId == 90004 || i.EquipItemId == 90005);

            // Three of the five pieces: the backpack offers to find more, in the levels that drop them.
            Program.Run(grid + "Item1");
            Program.Run("call PackageInfo OnClick");
            string gain = Program.Show();
            Assert.Contains("QuickGainPanel/m_Gird/Content/Item0/m_LevelDefaultText \"Level 1\"", gain);
            Assert.Contains("QuickGainPanel/m_Gird/Content/Item1/m_LevelDefaultText \"Level 2\"", gain);
            // Level 2's row has no button, so only Level 1 can be started from this list.
            Assert.DoesNotContain("QuickGainPanel/m_Gird/Content/Item1/m_Button [button]", gain);
            // Pressing Level 1's button goes straight to that level's panel.
            Program.Run("click GameManager/m_FrontCanvas/QuickGainPanel/m_Gird/Content/Item0/m_Button");
            Assert.Contains("LevelPanel/m_currentLevel \"Level 1\"", Program.Show());

            // A use that spans two stacks (999 and 5 pieces) empties the first and takes the rest from the next.
            UserDataManager.Instance.AddItem(91306, 1001);
            Assert.True(UserDataManager.Instance.UserPackageData.UseItem(91306, 1000));
            Assert.Equal(4, UserDataManager.Instance.UserPackageData.GetItemCount(91306));
            Assert.Empty(EngineHost.Exceptions);
        }
        [Fact]
        public void ATrainingSessionEndsAfterItsGameTimeAndFinishingEarlyTakesCoins()
        {
            EnterWorld();
            // The hero starts with no gems here, so 20 are added to pay for the studies.
            UserDataManager.Instance.AddCash(20);
            HeroData hero = UserDataManager.Instance.UserCharacterData.HeroData;
            Program.Run("call GameUIManager OpenLvUpSystemPanel");
            // Starting a new block type picks Assassin as the one in progress.
            Program.Run("call LvUpSystemPanel LearnNewBlockTypeButtonClick");
            Assert.Equal(BlockType.Assassin, hero.InProgressLearnBlock);
            // The first tenth takes 0.1 h: a study of 1 gem buys 12 minutes, and ends when the 6 are learned.
            Program.Run("call LvUpSystemPanel LearnSixHourButtonClick");
            // The first study costs 1 gem, 20 to 19, and the quick end it offers costs 10.
            Assert.Equal(19, (int)UserDataManager.Instance.UserCurrencyData.Cash);
            Assert.Contains("LvUpSystemPanel/m_QuickEndObj/m_ValueText \"10\"", Program.Show());
            // The first tenth takes 0.1 h = 360 s, so progress is still 0 at 300 s and 1 at 420 s.
            EngineHost.RunSeconds(300f);
            Assert.Equal(0, (int)hero.LearnProgress);
            EngineHost.RunSeconds(120f);
            Assert.Equal(1, (int)hero.LearnProgress);
            // One tenth learned shows as 10%.
            Assert.Contains("LvUpSystemPanel/m_NowBlockProgress \"10%\"", Program.Show());

            // Both rewards claimed, the next tenth (1 h) is studied and finished at once for 10 coins.
            int coins = Coins;
            // Claiming the reward item pays 100 coins.
            Program.Run("click GameManager/m_FrontCanvas/LvUpSystemPanel/m_LvUpRewardItem/m_PackageItem");
            Assert.Equal(coins + 100, Coins);
            Program.Run("call LvUpSystemPanel GetLearnRewardClick");
            // The study of the next tenth costs 5 gems here, 19 to 14.
            Program.Run("call LvUpSystemPanel LearnSixHourButtonClick");
            Assert.Equal(14, (int)UserDataManager.Instance.UserCurrencyData.Cash);
            // Finishing at once costs 10 coins, so the total is coins + 100 − 10 = coins + 90.
            Program.Run("call LvUpSystemPanel QuickLearnEndButtonClick");
            Assert.Equal(coins + 90, Coins);
            Assert.Equal(2, (int)hero.LearnProgress);
            Assert.Empty(EngineHost.Exceptions);
        }
        [Fact]
        public void AHeroCompoundedFromItsPiecesJoinsTheRosterAndIsShown()
        {
            EnterWorld();
            // Ten pieces of 92106 fill the piece slider to 10/10, enough for the compound.
            UserDataManager.Instance.AddItem(92106, 10);
            Program.Run("call WorldMainPanel OnCharStoreButtonClick");
            Assert.Contains("CharStorePanel/m_PieceSliderText \"10/10\"", Program.Show());
            Program.Run("call CharStorePanel OnButtonClick");
            Assert.Contains("ConfBoxPanel/m_Text \"Use 20 gems to call Biluochun?\"", Program.Show());
            Program.Run("call ConfBoxPanel OnOKButtonClick");
            // With no gems the 20-gem call is refused and hero 60006 is not added.
            Assert.Contains("ConfBoxPanel/m_Text \"Not enough gems\"", Program.Show());
            Assert.Null(UserDataManager.Instance.UserCharacterData.GetCharacterHad(60006));

            // Thirty gems cover the call: 30 − 20 leaves 10, and all ten pieces are used.
            UserDataManager.Instance.AddCash(30);
            Program.Run("call CharStorePanel OnButtonClick");
            Program.Run("call ConfBoxPanel OnOKButtonClick");
            Assert.NotNull(UserDataManager.Instance.UserCharacterData.GetCharacterHad(60006));
            Assert.Equal(10, (int)UserDataManager.Instance.UserCurrencyData.Cash);
            Assert.Equal(0, (int)UserDataManager.Instance.UserPackageData.GetPieceCountByCharId(60006).Count);
            // The new hero's panel opens once the call succeeds.
            Assert.Contains("NewCharPanel/m_CharName \"Biluochun\"", Program.Show());
            Assert.Empty(EngineHost.Exceptions);
        }
    }
}
