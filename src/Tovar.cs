using AWE_global;
using UnityEngine;

/// <summary>
/// One kind of goods or equipment (an entry of TowarListLoad.Tovars). Stats are whole numbers
/// as the goods table gives them; a stat that does not apply to the kind stays 0.
/// </summary>
[System.Serializable]
public class Tovar
{
    public string _ID;                  // localization key and the name the code looks it up by
    public string _Desc = string.Empty; // localization key of the description
    public SlotType _Type;
    public int _SysIndex;               // index in TowarListLoad.Tovars
    public int _UnvrsalSysIndex;        // index among the goods of the same kind (hull, flag, ball type...)
    public int _IconID = -1;            // index in ConfigPanel.TowarsListSprite, -1 for none
    public Sprite spriteIcon;
    public Tovar GetIconHere;           // item whose icon this one shows
    public int _PerkSlotCategory;
    public bool _CantThrowAway;
    public int _Mass;                   // in hundredths

    public int_z _Price = new int_z(0);
    public int_z _Price_SELL = new int_z(0);
    public int_z _Price_Premium = new int_z(0);
    public Tovar[] _Price_TOW = new Tovar[0];      // goods asked as the price (craft/upgrade)
    public int_z[] _Price_TOW_cnt = new int_z[0];  // and how many of each

    // Crew and hit points
    public int _TeamMAX, _TeamXP, _TeamHP, _ParuHP, _CaseHP;
    // Ammunition and guns
    public int _damage_case, _damage_parus, _damage_team, _damage_TYPE, _distance;
    public int _AbordDamage_min, _AbordDamage_max, _AbordDmg_shoot;
    public int _ReloadSpeed, _CanonsShootCount, _ShootZone_Wide, _Precision, _ShootZone_PrecisTime, _PrecissionOnUs;
    // Sailing
    public int _Speed, _Maneur, _ParusOpening, _TrumExtension, _Rotate_speed, _Rotate_limit;
    // Defence and repair
    public int _Def_pars, _Def_team, _Def_case, _RepairCase, _RepairPars, _ReqEffect_pars, _ReqEffect_case;
    // Artefacts, search, spyglass
    public int _ArtefMagicMax, _ArtefEnergyCost, _ArtefMagicPow, _ArtefCulldown, _LootSearching, _ScanSpeed, _Zoom;
    public string _ScanPARAMS = string.Empty;       // six '0'/'1' flags of what the spyglass shows
    // Equipment slots a hull gives
    public int _SlotParus, _SlotCase, _SlotCanon;

    public bool IsOfficer
    {
        get { return _Type == SlotType.Officer_Abordage || _Type == SlotType.Officer_Canon || _Type == SlotType.Officer_Parus; }
    }

    /// <summary>Cosmetics: flags, fractions, herbs, hull colours and the decor kinds.</summary>
    public bool IsDecor
    {
        get
        {
            return _Type == SlotType.Flag || _Type == SlotType.Fraction || _Type == SlotType.Herb || _Type == SlotType.Case_color ||
                   (_Type >= SlotType.Decor_skin && _Type <= SlotType.Accessory_Belt);
        }
    }

    /// <summary>Flag and fraction icons are drawn turned.</summary>
    public bool NeedRotateIcon
    {
        get { return _Type == SlotType.Flag || _Type == SlotType.Fraction; }
    }
}
