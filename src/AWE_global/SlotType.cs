namespace AWE_global
{
    /// <summary>
    /// Kind of a goods item (Tovar._Type) and of an equipment slot. The numbers are fixed:
    /// the hold categories pass them as ints (UI_Hold: 0 goods, 1+3 hull and sails, 2+4
    /// boarding guns and spyglass, 5 artefacts, 6+7 cannons and balls, 25 all); everything
    /// below Case_color is shown in the ALL list, and Decor_skin..Accessory_Belt are decor.
    /// </summary>
    public enum SlotType
    {
        NONE = -1,
        TOWAR = 0,
        Case = 1,
        Guns = 2,
        Parus = 3,
        Zoom = 4,
        Artefact = 5,
        Canon = 6,
        Canonballs = 7,
        Towel = 8,
        Gold = 9,
        XP_poin = 10,
        Case_color = 11,
        SHIP = 12,
        Fraction = 13,
        Flag = 14,
        Herb = 15,
        Team_Abordage = 16,
        Team_Canon = 17,
        Team_Parus = 18,
        Team_wunded = 19,
        Officer_Abordage = 20,
        Officer_Canon = 21,
        Officer_Parus = 22,
        ALL_decor = 24,
        ALL = 25,
        Decor_skin = 26,
        decor_aura = 27,
        decor_bort = 28,
        decor_nose = 29,
        decor_patch = 30,
        decor_water = 31,
        Accessory_Belt = 32
    }
}
