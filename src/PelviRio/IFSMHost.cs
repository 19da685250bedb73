namespace PelviRio
{
    /// <summary>
    /// Marks the owner of a state machine (BattleMain, CharacterFSM, PuzzlePanScene); states receive it and cast it.
    /// </summary>
    public interface IFSMHost
    {
    }
}
