using Garvibex;
using Garvibex.Player;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The heroes' screens (J20-J22, J25) from the world map, as the Player runs them.
    public class HeroTests : PlayerTests
    {
        private void EnterWorld()
        {
            StartPlayer(m_Server.Url);
            Program.Run("call Scene0Manager GuestLoginButtonClick");
            EngineHost.RunSeconds(3f);
        }

        [Fact]
        public void TheRosterListsTheHeroesAndAnEquipmentRaisesTheAttackItsTableGives()
        {
            EnterWorld();
            UserDataManager.Instance.AddItem(91305, 1);
            Program.Run("call WorldMainPanel OnCharButtonClick");
            string roster = Program.Show();
            Assert.Contains("CharSystemPanel/m_CharName \"Moli\"", roster);
            Assert.Contains("CharSystemPanel/m_CharAtk \"100\"", roster);
            Assert.Contains("m_CharGird/Content/Item1/m_Icon [image Profile_60003]", roster);

            Program.Run("click GameManager/m_FrontCanvas/CharSystemPanel/m_CharGird/Content/Item1");
            Assert.Contains("CharSystemPanel/m_CharAtk \"90\"", Program.Show());
            // The bracer (item 91305, normal attack +20) after Puer's weapon in the grid.
            Program.Run("click GameManager/m_FrontCanvas/CharSystemPanel/m_PackageGird/Content/Item1");
            string equipped = Program.Show();
            Assert.Contains("CharSystemPanel/m_CharAtk \"110\"", equipped);
            Assert.Contains("CharSystemPanel/m_EquipDes \"Normal attack +20.\"", equipped);
            Assert.Equal(91305, (int)UserDataManager.Instance.UserCharacterData.GetAllOnBattleCharacter(false)
                .Find(c => (int)c.DataId == 60003).EquipId);
            Assert.Empty(EngineHost.Exceptions);
        }
    }
}
