/// <summary>
/// Holds one ship's configuration as the list loader fills it: identifiers, decor indices, base
/// stats with HP defaulting to 10, four artefact slots and three ammunition types. Copy is a
/// memberwise clone that gets its own artefact array, so clearing a copy's slots leaves the source
/// intact. Loot and Tovar objects stay shared.
/// </summary>
public class ShipParams {
	public string ID;
	public string NameLang;
	public int MyArrayNumber;
    public int XP_and_POP;

    public int CaseIndex, CaseDecor, CaseColor, Herb;
    public int dcr_nose = -1, dcr_bort = -1, dcr_watr = -1, dcr_aura = -1, dcr_ptch = -1;//-1 - не переназначается
    public int _PrecissionOnUs = 100;

    public Loot ShipLoot;
	public int Fraction = -1;

	public int Base_Speed, Base_Parus_Open, Base_Maneur, Base_Reload,
	Base_Precission, Base_Width,
	Base_Shoot_count,
	Base_Abord_min, Base_Abord_max, Base_Abord_rel,
	Base_Range,
	Base_DefCase, Base_DefTeam, Base_DefParu,
		Base_MaxHP_Case = 10, Base_MaxHP_Paru = 10, Base_MaxHP_Team = 10;

	public Tovar[] ArtefactOnBoard = new Tovar[4];

	public Tovar Amunition_case, Amunition_paru, Amunition_team;

	public ShipParams Copy()
	{
		ShipParams newShip = (ShipParams)this.MemberwiseClone ();
		newShip.ArtefactOnBoard = (Tovar[])ArtefactOnBoard.Clone ();
		return newShip;
	}
}
