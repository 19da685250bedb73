namespace Garvibex.Core
{
	public enum CheckTag{
	    None = -1,
	    LastBonus,
	    SkillCheck,
	    CrystalCheck,
	    BombCheck,
	    BatCheck,
	    InjectCheck,
	    MoleCheck,
	    BeltCheck,
	    RollCheck,
	    EnergyCheck,
	    MovePanCheck,
	    PillCheck,
	    AutoRecoverCheck,
	    MoleAppearCheck,
	    RelocateCheck,
	    EliminateCheck,
	    FallCheck,
	    LastBonus_1
	}
}
