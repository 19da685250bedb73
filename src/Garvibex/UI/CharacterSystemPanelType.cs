/*
 * Lists the sub-panels of the character system, with None meaning that no sub-panel is shown.
 */
using Garvibex.Battle;
using PelviRio;
using PelviRio.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Garvibex.UI
{
    public enum CharacterSystemPanelType
    {
        None,
        CharPanel,
        BattleSystemPanel,
        LvUpSystemPanel,
        EquipmentSystemPanel
    }
}
