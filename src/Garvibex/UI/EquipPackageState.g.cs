namespace Garvibex.UI
{
	public enum EquipPackageState {
	    None,
	    Weapon,
	    Equip,
	    Preview
	}
}
