namespace Garvibex.UI{
	public enum PackageSelectType {
	    None,
	    All,
	    Item,
	    Weapon,
	    Equip,
	    Piece
	}
}
