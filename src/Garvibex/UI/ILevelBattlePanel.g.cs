namespace Garvibex.UI{
    public interface ILevelBattlePanel{
        void OnBattleItemClick(LevelBattlePanelItem item, bool hadChangeBattle);
    }
}
