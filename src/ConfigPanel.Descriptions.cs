/*
 * The partial ConfigPanel part turns item (Tovar) data into icons and stat text, jumps the global
 * map to a selected trade point, and recomputes cargo load. Button_GoTo hides the item panels and,
 * when LAST_T_MP123 is set, finds the event whose SaveIndex equals TownIndex. It reads that
 * event's command 34 position on the current map, or an island's position for two town cases, then
 * opens the map, points it there and closes the journal. The icon helpers pick one sprite by a
 * fixed priority, and param and paramDual format one integer stat per text line.
 * GenerateDescription and GenerateDescription_NEW call those formatters group by group, for a
 * passed Tovar or for desc_CURRENT. RecalcMass sums the mass of carried items into __Mass and
 * derives the speed factor GRUZOPODJOMmul from it.
 */
using UnityEngine;
using System;

public partial class ConfigPanel : MonoBehaviour
{
    /// <summary>
    /// Navigates the global map to the trade point last shown in the panel, or shows the
    /// "NotOnThisMap" message when no such point exists on the current map.
    /// </summary>
    public void Button_GoTo()
    {
        // The detail and offer panels are hidden first, so they close whether or not a point is
        // found.
        NEW_UI_aditional.singletne.UI_slot_details.SetActive(false);
        NEW_UI_aditional.singletne.UI_slot_details_BG.SetActive(false);

        NEW_UI_aditional.singletne.UI_slot_predlog.SetActive(false);
        NEW_UI_aditional.singletne.FF_PANEL.SetActive(false);

        // FindOnMap decides the result: a map jump happens only when it becomes true, and the
        // message is shown when it stays false.
        bool FindOnMap = false;
        bool Have_Last_Tovar = false;
        int Last_T_ID = 0;

        // A target exists only when LAST_T_MP123 is non-null; its id is taken from TownIndex
        // rather than from that object.
        if (LAST_T_MP123 != null)
        {
            Have_Last_Tovar = true;
            Last_T_ID = TownIndex;
        }

        //ÒÓÒÓÒ ÈÙÅÌ ÒÎÐÃÎÂÓÞ ÒÎ×ÊÓ

        if (Have_Last_Tovar)
        {
            // Every event with a matching SaveIndex is tried in list order until one has a
            // position on the current map.
            foreach (NewEvent T in Events.Singletone.NewEventsList)
            {
                if (T.SaveIndex == Last_T_ID)
                {
                    Vector2 tpp = new Vector2(0, 0);
                    // A script entry with cmd 34 whose first int parameter equals the current map
                    // number holds this event's position on that map, as param_flo[0] and
                    // param_flo[1].
                    for (int i = 0; i < T.SCR.Count; i++)
                    {
                        if (T.SCR[i].cmd == 34 && T.SCR[i].param_int[0] == SavesManager.Profile.map.currentMapNumber)
                        {
                            FindOnMap = true;
                            // The town position is used as stored, with no SCALE_COORD division,
                            // unlike the island position below.
                            tpp = new Vector2((T.SCR[i].param_flo[0]), (T.SCR[i].param_flo[1]));

                            // && binds tighter than ||, so this matches either pair: SYS_TOWN_1
                            // with id 3101, or SYS_TOWN_2 with id 3102.
                            if (T.ID == "SYS_TOWN_1" && Last_T_ID == 3101 || T.ID == "SYS_TOWN_2" && Last_T_ID == 3102)
                            {
                                foreach (NewEvent T2 in Events.Singletone.NewEventsList)
                                {
                                    if ((T.ID == "SYS_TOWN_1" && T2.ID == "IslLost") || (T.ID == "SYS_TOWN_2" && T2.ID == "IslOskolok"))
                                    {
                                        // The island's own command 34 entry on the current map is
                                        // looked up in T2's script list.
                                        // Unlike the town point, this position is divided by
                                        // NewGlobalMap.SCALE_COORD.
                                        for (int j = 0; j < T2.SCR.Count; j++)
                                        {
                                            if (T2.SCR[j].cmd == 34 && T2.SCR[j].param_int[0] == SavesManager.Profile.map.currentMapNumber)
                                            {
                                                tpp = new Vector2((T2.SCR[j].param_flo[0]) / NewGlobalMap.SCALE_COORD, (T2.SCR[j].param_flo[1]) / NewGlobalMap.SCALE_COORD);
                                                // Child 8 of the island's visual is switched off and
                                                // then on, so its OnDisable and OnEnable run again
                                                // even if it was already active.
                                                T2.SCR[j].visualComponent.transform.GetChild(8).gameObject.SetActive(false);
                                                T2.SCR[j].visualComponent.transform.GetChild(8).gameObject.SetActive(true);
                                                break;
                                            }
                                        }
                                        // The search stops after the first matching island event;
                                        // if that event has no command 34 entry on this map, tpp
                                        // keeps the town position.
                                        break;
                                    }
                                }
                            }

                            // The same off/on toggle is applied to the town's own visual, whether
                            // or not an island replaced the target position.
                            T.SCR[i].visualComponent.transform.GetChild(8).gameObject.SetActive(false);
                            T.SCR[i].visualComponent.transform.GetChild(8).gameObject.SetActive(true);

                            // Only the first command 34 entry for the current map is used.
                            break;
                        }
                    }

                    // When the matching event has no entry on this map, the outer loop goes on to
                    // the next event with the same SaveIndex.
                    if (FindOnMap)
                    {
                        // ShowMap is called only when the map is hidden, so a map that is already
                        // open is not shown a second time.
                        if (!NewGlobalMap.MapShowed)
                        {
                            NewGlobalMap.singletone.ShowMap(true);
                        }
                        // FallowShip, ShowPoint and PointToShow are set together to hand the
                        // target to the map; PointToShow holds the town coordinates or the scaled
                        // island coordinates.
                        ConfigPanel.Singleton.PopBackActionMobile();
                        NewGlobalMap.FallowShip = true;
                        NewGlobalMap.ShowPoint = true;
                        NewGlobalMap.PointToShow = tpp;
                        Journal.singletone.Close_Journal();
                        // This break ends the event loop, so at most one point is shown.
                        break;
                    }
                }
            }
        }

        if (!FindOnMap)
        {
            // Reached when there is no last item, no event with that SaveIndex, or none with a
            // command 34 entry for the current map.
            H_Message.ShowMessage("NotOnThisMap", "ok");
        }
    }

    /// <summary>
    /// Puts an item's icon on a SpriteRenderer. A null item gets NullSprite. Otherwise the sprite
    /// comes from the first that applies: the XP icon for XP_poin, GetIconHere's sprite, the item's
    /// own spriteIcon, or TowarsListSprite[_IconID]. If none applies, for example a negative
    /// _IconID, the renderer keeps its previous sprite.
    /// </summary>
    public static void SetIconTovar(Tovar t, SpriteRenderer where, bool SetRot = true)
    {
        if (t == null)
        {
            where.sprite = Singleton.NullSprite;
            return;
        }

        if (t._Type == AWE_global.SlotType.XP_poin)
            where.sprite = H_Notify.singletone.XP_Icon;
        else if (t.GetIconHere != null)
            where.sprite = t.GetIconHere.spriteIcon;
        else if (t.spriteIcon != null)
            where.sprite = t.spriteIcon;
        else if (t._IconID >= 0)
            where.sprite = Singleton.TowarsListSprite[t._IconID];

        // Flag and Fraction icons are turned -90 degrees about Z, but only when SetRot is true.
        // Every other case, including a flag with SetRot false, resets the rotation to ZeroAngle,
        // so a reused renderer never keeps an old tilt.
        int FRDA = 0;
        if (t._Type == AWE_global.SlotType.Flag || t._Type == AWE_global.SlotType.Fraction)
            FRDA = -90;

        if (SetRot && FRDA != 0)
            where.transform.rotation = Quaternion.Euler(0, 0, FRDA);
        else
            where.transform.rotation = H_math.ZeroAngle;

    }

    //ïîëó÷èòü èêîíêó òîâàðà
    public static Sprite GetIconTovar(Tovar t)
    {
        // Uses the same sprite priority as SetIconTovar, but returns null both for a null item and
        // when no source applies, instead of keeping an old sprite.
        if (t == null)
        {
            return null;
        }

        if (t._Type == AWE_global.SlotType.XP_poin)
            return H_Notify.singletone.XP_Icon;
        else if (t.GetIconHere != null)
            return t.GetIconHere.spriteIcon;
        else if (t.spriteIcon != null)
            return t.spriteIcon;
        else if (t._IconID >= 0)
            return Singleton.TowarsListSprite[t._IconID];

        return null;
    }

    /// <summary>
    /// The UI Image form hides the image's GameObject for a null item and activates it otherwise.
    /// Sprite priority and rotation rules match the SpriteRenderer form.
    /// </summary>
    public static void SetIconTovar(Tovar t, UnityEngine.UI.Image where, bool SetRot = true)
    {
        if (t == null)
        {
            where.sprite = Singleton.NullSprite;

            where.gameObject.SetActive(false);
            return;
        }
        where.gameObject.SetActive(true);

        if (t._Type == AWE_global.SlotType.XP_poin)
            where.sprite = H_Notify.singletone.XP_Icon;
        else if (t.GetIconHere != null)
            where.sprite = t.GetIconHere.spriteIcon;
        else if (t.spriteIcon != null)
            where.sprite = t.spriteIcon;
        else if (t._IconID >= 0)
            where.sprite = Singleton.TowarsListSprite[t._IconID];

        int FRDA = 0;
        if (t._Type == AWE_global.SlotType.Flag || t._Type == AWE_global.SlotType.Fraction)
            FRDA = -90;

        if (SetRot && FRDA != 0)
            where.transform.rotation = Quaternion.Euler(0, 0, FRDA);
        else
            where.transform.rotation = H_math.ZeroAngle;

    }
    //ñãåíåðèðîâàòü îïèñàíèå
    public static void param(ref string intout, int param, string lang, string Ending = "", bool HavePlus = true, bool SmallNumber = false, bool VerySmallNumber = false)
    {
        // A space is always put before Ending, so an empty Ending still leaves one trailing space
        // before the three-space gap and the localized name.
        Ending = " " + Ending;

        // A zero value adds nothing at all, so stats the item lacks leave no empty lines.
        if (param != 0)
        {
            // There are three number modes: plain integer when SmallNumber is false, tenths when
            // only SmallNumber is true, and hundredths when both are true. VerySmallNumber has no
            // effect without SmallNumber.
            if (!SmallNumber)
            {
                // A plus sign is added only for positive values when HavePlus is true; negative
                // values carry their own minus sign from ToString.
                if (param > 0 && HavePlus)
                    intout += "+" + param.ToString() + Ending + "   " + H_Localization.GetTextLang(lang) + "\n";
                else
                    intout += param.ToString() + Ending + "   " + H_Localization.GetTextLang(lang) + "\n";
            }
            else if (VerySmallNumber)
            {
                // param minus (param/100)*100 is the remainder after integer division. For 250 it
                // is 50, so 2.5 is printed. For 300 it is 0, and ".0" is appended so the float
                // text 3 reads 3.0.
                if ((param - ((param / 100) * 100)) != 0)
                {
                    if (param > 0 && HavePlus)
                        intout += "+" + (param * 0.01f).ToString() + Ending + "   " + H_Localization.GetTextLang(lang) + "\n";
                    else
                        intout += (param * 0.01f).ToString() + Ending + "   " + H_Localization.GetTextLang(lang) + "\n";
                }
                else
                {
                    // For whole hundredths the output becomes, for example, "+3.0 kg   Name" with
                    // HavePlus and an Ending of "kg".
                    if (param > 0 && HavePlus)
                        intout += "+" + (param * 0.01f).ToString() + ".0" + Ending + "   " + H_Localization.GetTextLang(lang) + "\n";
                    else
                        intout += (param * 0.01f).ToString() + ".0" + Ending + "   " + H_Localization.GetTextLang(lang) + "\n";
                }
            }
            else
            {
                // The tenths mode works the same way: 15 prints 1.5, and 50 prints the float text
                // 5 plus ".0", so 5.0. Negative values such as -15 leave a remainder of -5 and
                // skip the ".0".
                if ((param - ((param / 10) * 10)) != 0)
                {
                    if (param > 0 && HavePlus)
                        intout += "+" + (param * 0.1f).ToString() + Ending + "   " + H_Localization.GetTextLang(lang) + "\n";
                    else
                        intout += (param * 0.1f).ToString() + Ending + "   " + H_Localization.GetTextLang(lang) + "\n";
                }
                else
                {
                    if (param > 0 && HavePlus)
                        intout += "+" + (param * 0.1f).ToString() + ".0" + Ending + "   " + H_Localization.GetTextLang(lang) + "\n";
                    else
                        intout += (param * 0.1f).ToString() + ".0" + Ending + "   " + H_Localization.GetTextLang(lang) + "\n";
                }
            }
        }
    }

    /// <summary>
    /// Splits one stat into two parallel outputs: the localized name goes into intout_Name and the
    /// formatted value into intout1. Both get exactly one line for each non-zero stat, so two Text
    /// components stay aligned row by row.
    /// </summary>
    public static void paramDual(
        ref string intout_Name,
        ref string intout1,
        int param1,
        string lang, string Ending = "",
        bool HavePlus = true, bool SmallNumber = false,
        bool VerySmallNumber = false)
    {
        Ending = " " + Ending;

        if (param1 != 0)
        {
            //===========
            //îáùàÿ ÷àñòü
            //=========
            if (lang.Equals("_damage_case") || lang.Equals("_damage_parus") || lang.Equals("_damage_team"))
            {
                if (lang.Equals("_damage_case"))
                {
                    intout_Name += H_Localization.GetTextLang(lang).Replace("(", "(<color=#7ff000ff>").Replace(")", "</color>)") + "\n";
                }
                if (lang.Equals("_damage_parus"))
                {
                    intout_Name += H_Localization.GetTextLang(lang).Replace("(", "(<color=#0000ffff>").Replace(")", "</color>)") + "\n";
                }
                if (lang.Equals("_damage_team"))
                {
                    intout_Name += H_Localization.GetTextLang(lang).Replace("(", "(<color=#BA0000FF>").Replace(")", "</color>)") + "\n";
                }
            }
            else
            {
                // _Rotate_speed and _Rotate_limit return before either output is written, which
                // skips the value line as well and keeps the columns aligned.
                if (lang.Equals("_Rotate_speed") || lang.Equals("_Rotate_limit"))
                    return;
                intout_Name += H_Localization.GetTextLang(lang) + "\n";
            }


            //===========
            //àñòü1 ×ÈÑËÀ
            //=========
            if (!SmallNumber)
            {
                // Value lines use the same three number modes and ".0" rule as param, but without
                // the name and its three-space gap.
                if (param1 > 0 && HavePlus)
                    intout1 += "+" + param1.ToString() + Ending + "\n";
                else
                    intout1 += param1.ToString() + Ending + "\n";
            }
            else if (VerySmallNumber)
            {
                if ((param1 - ((param1 / 100) * 100)) != 0)
                {
                    if (param1 > 0 && HavePlus)
                        intout1 += "+" + (param1 * 0.01f).ToString() + Ending + "\n";
                    else
                        intout1 += (param1 * 0.01f).ToString() + Ending + "\n";
                }
                else
                {
                    if (param1 > 0 && HavePlus)
                        intout1 += "+" + (param1 * 0.01f).ToString() + ".0" + Ending + "\n";
                    else
                        intout1 += (param1 * 0.01f).ToString() + ".0" + Ending + "\n";
                }
            }
            else
            {
                if ((param1 - ((param1 / 10) * 10)) != 0)
                {
                    if (param1 > 0 && HavePlus)
                        intout1 += "+" + (param1 * 0.1f).ToString() + Ending + "\n";
                    else
                        intout1 += (param1 * 0.1f).ToString() + Ending + "\n";
                }
                else
                {
                    if (param1 > 0 && HavePlus)
                        intout1 += "+" + (param1 * 0.1f).ToString() + ".0" + Ending + "\n";
                    else
                        intout1 += (param1 * 0.1f).ToString() + ".0" + Ending + "\n";
                }
            }
        }
    }

    /// <summary>
    /// Fills three UI Texts from desc_CURRENT: the localized item name, a column of stat names and
    /// a matching column of values. Each flag enables one stat group, and every group goes through
    /// paramDual, so both columns grow together.
    /// </summary>
    public void GenerateDescription_NEW(
        ref UnityEngine.UI.Text TovName,
        ref UnityEngine.UI.Text Out_Title,
        ref UnityEngine.UI.Text Out_1,
        bool Movement = true,
        bool ShootParam = true, bool TelegraphParam = true, bool TeamAbordageInfo = true, bool DefenceInfo = true,
        bool TeamCountParams = true, bool ArtefactInfo = true, bool ShipParams = true, bool Effectivity = true,
        bool Zoom = true, bool mass = true)
    {

        string Text_1 = string.Empty;
        string Text2 = string.Empty;

        if (desc_CURRENT != null)
        {
            // TeamOrPars is false only for items whose _PerkSlotCategory is 0 and whose type is
            // SHIP, Canonballs, Artefact or Zoom. It is passed as HavePlus, so those items show
            // bare numbers and all others show "+" on positive stats.
            bool TeamOrPars = !((desc_CURRENT != null && desc_CURRENT._PerkSlotCategory == 0) && (desc_CURRENT._Type == AWE_global.SlotType.SHIP || desc_CURRENT._Type == AWE_global.SlotType.Canonballs || desc_CURRENT._Type == AWE_global.SlotType.Artefact || desc_CURRENT._Type == AWE_global.SlotType.Zoom));
            TovName.text = H_Localization.GetTextLang(desc_CURRENT._ID, "...");
            if (Movement)
            {
                paramDual(ref Text_1, ref Text2, desc_CURRENT._Speed, "_Speed", string.Empty, TeamOrPars);
                paramDual(ref Text_1, ref Text2, desc_CURRENT._Maneur, "_Maneur", string.Empty, TeamOrPars);
                paramDual(ref Text_1, ref Text2, desc_CURRENT._ParusOpening, "_ParusOpening", string.Empty, TeamOrPars);
                paramDual(ref Text_1, ref Text2, desc_CURRENT._TrumExtension, "_TrumExtension", string.Empty, TeamOrPars);
                // Loot searching always shows a plus sign and a "%" ending, whatever TeamOrPars
                // is.
                paramDual(ref Text_1, ref Text2, desc_CURRENT._LootSearching, "_LootSearching", "%", true, false, false);
            }
            //==================
            //ÏÀÐÀÌÅÒÐÛ ÑÎÁÈÐÀÍÈß
            //==================
            if (ShootParam)
            {
                paramDual(ref Text_1, ref Text2, desc_CURRENT._damage_case, "_damage_case", string.Empty, TeamOrPars);
                paramDual(ref Text_1, ref Text2, desc_CURRENT._damage_parus, "_damage_parus", string.Empty, TeamOrPars);
                paramDual(ref Text_1, ref Text2, desc_CURRENT._damage_team, "_damage_team", string.Empty, TeamOrPars);
                // The reload ending is the localized "sec" text rather than the raw key.
                paramDual(ref Text_1, ref Text2, desc_CURRENT._ReloadSpeed, "_ReloadSpeed", H_Localization.GetTextLang("sec"), TeamOrPars);
                paramDual(ref Text_1, ref Text2, desc_CURRENT._distance, "_distance", string.Empty, TeamOrPars);
                paramDual(ref Text_1, ref Text2, desc_CURRENT._CanonsShootCount, "_CanonsShootCount", string.Empty, TeamOrPars);
            }
            //==========================
            //ÏÀÐÀÌÅÒÐÛ ÔÎÍÀÐÅÉ ÏÐÈÖÅËÈÂÀÍÈß
            //==========================
            if (TelegraphParam)
            {
                // The extra true argument sets SmallNumber, so this stat is stored in tenths; for
                // example 25 displays as 2.5.
                paramDual(ref Text_1, ref Text2, desc_CURRENT._ShootZone_Wide, "_ShootZone_Wide", string.Empty, TeamOrPars, true);
                paramDual(ref Text_1, ref Text2, desc_CURRENT._Precision, "_Shoot_Precis", "%", TeamOrPars);
                paramDual(ref Text_1, ref Text2, desc_CURRENT._ShootZone_PrecisTime, "_ShootZone_PrecisTime", H_Localization.GetTextLang("sec"), TeamOrPars, true);
            }
            //=============
            //ÊÎÌÀÍÄÀ 
            //=============
            if (TeamAbordageInfo)
            {
                paramDual(ref Text_1, ref Text2, desc_CURRENT._AbordDmg_shoot, "_AbordReload", string.Empty, TeamOrPars);
                paramDual(ref Text_1, ref Text2, desc_CURRENT._AbordDamage_min, "_AbordDamage_min", string.Empty, TeamOrPars);
                paramDual(ref Text_1, ref Text2, desc_CURRENT._AbordDamage_max, "_AbordDamage_max", string.Empty, TeamOrPars);
                paramDual(ref Text_1, ref Text2, desc_CURRENT._TeamXP, "_TeamXP", string.Empty, TeamOrPars);
            }
            //============
            //ÇÀÙÈÒÀ-ÐÀÇÐÓØÅÍÈÅ
            //===========
            if (DefenceInfo)
            {
                paramDual(ref Text_1, ref Text2, desc_CURRENT._ParuHP, "_ParuHP", string.Empty, TeamOrPars);
                paramDual(ref Text_1, ref Text2, desc_CURRENT._TeamHP, "_TeamHP", string.Empty, TeamOrPars);
                paramDual(ref Text_1, ref Text2, desc_CURRENT._CaseHP, "_CaseHP", string.Empty, TeamOrPars);
                paramDual(ref Text_1, ref Text2, desc_CURRENT._Def_pars, "_Def_pars", string.Empty, TeamOrPars);
                paramDual(ref Text_1, ref Text2, desc_CURRENT._Def_team, "_Def_team", string.Empty, TeamOrPars);
                paramDual(ref Text_1, ref Text2, desc_CURRENT._Def_case, "_Def_case", string.Empty, TeamOrPars);
                paramDual(ref Text_1, ref Text2, desc_CURRENT._RepairCase, "_RepairCase", string.Empty, TeamOrPars);
                paramDual(ref Text_1, ref Text2, desc_CURRENT._RepairPars, "_RepairPars", string.Empty, TeamOrPars);
            }
            //===============
            //×ÈÑËÎ ÊÎÌÀÍÄÛ
            //=============
            if (TeamCountParams)
            {
                paramDual(ref Text_1, ref Text2, desc_CURRENT._TeamMAX, "_TeamMAX", string.Empty, TeamOrPars);
            }
            //ÀÐÒÅÔÀÊÒÛ
            if (ArtefactInfo)
            {
                paramDual(ref Text_1, ref Text2, desc_CURRENT._ArtefEnergyCost, "_ArtefEnergyCost", string.Empty, TeamOrPars);
                paramDual(ref Text_1, ref Text2, desc_CURRENT._ArtefMagicMax, "_ArtefMagicMax", string.Empty, TeamOrPars);
                paramDual(ref Text_1, ref Text2, desc_CURRENT._ArtefMagicPow, "_ArtefMagicRes", "%", TeamOrPars);
                // The artefact cooldown always gets a plus sign and is shown in tenths, unlike the
                // other artefact stats.
                paramDual(ref Text_1, ref Text2, desc_CURRENT._ArtefCulldown, "_ArtefCulldown", H_Localization.GetTextLang("sec"), true, true, false);
            }
            //==============
            //ÏÀÐÀÌÅÒÐÛ ÇÀÙÈÒÛ ÈËÈ ÊÎÐÀÁËß Ê ÏÐÈÌÅÐÓ
            //==============
            if (ShipParams)
            {

            }
            //==============
            //ÏÀÐÀÌÅÒÐÛ ÝÔÔÅÊÒÈÂÍÎÑÒÈ Â ÁÎÞ
            //==============
            if (Effectivity)
            {

            }
            //==============
            //ÅÑËÈ ÎÕÓÅÒÜ ÝÒÎÒ ÏÀÐÀÌÅÒÐ
            //==============
            if (Zoom)
            {
                // SmallNumber is passed as false here, so zoom shows as a whole number followed by
                // "x"; scan speed on the next line is shown in tenths of seconds.
                paramDual(ref Text_1, ref Text2, desc_CURRENT._Zoom, "_Zoom", "x", TeamOrPars, false);
                paramDual(ref Text_1, ref Text2, desc_CURRENT._ScanSpeed, "_ScanSpeed", H_Localization.GetTextLang("sec"), TeamOrPars, true);
            }
            if (mass)
            {
                // Mass is shown in hundredths with no plus sign, for example 150 as 1.5. The buy
                // and sell prices follow as plain integers read through Get().
                paramDual(ref Text_1, ref Text2, desc_CURRENT._Mass, "_Mass", string.Empty, false, true, true);
                paramDual(ref Text_1, ref Text2, desc_CURRENT._Price.Get(), "_PriceBuy", string.Empty, false);
                paramDual(ref Text_1, ref Text2, desc_CURRENT._Price_SELL.Get(), "_Price", string.Empty, false);
            }
            // Both columns are written only after every group has been appended.
            Out_Title.text = Text_1;
            Out_1.text = Text2;
        }
        else
        {
            // With no item selected, the name is cleared and the two columns get a single space
            // each rather than an empty string.
            TovName.text = string.Empty;
            Out_Title.text = " ";
            Out_1.text = " ";
        }
    }

    /// <summary>
    /// Builds one text block for item T, with each stat line in the form value, Ending, three
    /// spaces and localized name. T must not be null, because its fields are read before any flag
    /// is checked. TeamOrPars is derived as in GenerateDescription_NEW.
    /// </summary>
    public string GenerateDescription(
        Tovar T,
        bool name = true, bool desc = true, bool Movement = true,
        bool ShootParam = true, bool TelegraphParam = true, bool TeamAbordageInfo = true, bool DefenceInfo = true,
        bool TeamCountParams = true, bool ArtefactInfo = true, bool ShipParams = true, bool Effectivity = true,
        bool Zoom = true, bool mass = true)
    {

        string returns = string.Empty;
        bool TeamOrPars = !((T._PerkSlotCategory == 0) && (T._Type == AWE_global.SlotType.SHIP || T._Type == AWE_global.SlotType.Canonballs || T._Type == AWE_global.SlotType.Artefact || T._Type == AWE_global.SlotType.Zoom));

        if (name)
            returns += H_Localization.GetTextLang(T._ID, "...") + "\n";
        // The description is added only when _Desc is non-empty, followed by a blank line that
        // separates it from the stat lines.
        if (desc && T._Desc.Length > 0)
            returns += H_Localization.GetTextLang(T._Desc) + "\n\n";

        //===============
        //ÏÀÐÀÌÅÒÐÛ ÏÅÐÂÎÉ ÊÎËÎÍÍÛ
        //===============

        if (Movement)
        {
            param(ref returns, T._Speed, "_Speed", string.Empty, TeamOrPars);
            param(ref returns, T._Maneur, "_Maneur", string.Empty, TeamOrPars);
            param(ref returns, T._ParusOpening, "_ParusOpening", string.Empty, TeamOrPars);
            param(ref returns, T._TrumExtension, "_TrumExtension", string.Empty, TeamOrPars);
            // HavePlus keeps its default true here, so loot searching always shows a plus sign.
            param(ref returns, T._LootSearching, "_LootSearching", "%");
        }
        //==================
        //ÏÀÐÀÌÅÒÐÛ ÑÎÁÈÐÀÍÈß
        //==================
        if (ShootParam)
        {
            param(ref returns, T._damage_case, "_damage_case", string.Empty, TeamOrPars);
            param(ref returns, T._damage_parus, "_damage_parus", string.Empty, TeamOrPars);
            param(ref returns, T._damage_team, "_damage_team", string.Empty, TeamOrPars);
            // Here the Ending is the literal "sec", not the localized text used for the other
            // second values in this method.
            param(ref returns, T._ReloadSpeed, "_ReloadSpeed", "sec", TeamOrPars);
            param(ref returns, T._distance, "_distance", string.Empty, TeamOrPars);
            param(ref returns, T._CanonsShootCount, "_CanonsShootCount", string.Empty, TeamOrPars);
        }
        //==========================
        //ÏÀÐÀÌÅÒÐÛ ÔÎÍÀÐÅÉ ÏÐÈÖÅËÈÂÀÍÈß
        //==========================
        if (TelegraphParam)
        {
            param(ref returns, T._ShootZone_Wide, "_ShootZone_Wide", string.Empty, TeamOrPars, true);
            param(ref returns, T._Precision, "_Shoot_Precis", "%", TeamOrPars);
            param(ref returns, T._ShootZone_PrecisTime, "_ShootZone_PrecisTime", H_Localization.GetTextLang("sec"), TeamOrPars, true);
        }
        //=============
        //ÊÎÌÀÍÄÀ 
        //=============
        if (TeamAbordageInfo)
        {
            param(ref returns, T._AbordDmg_shoot, "_AbordReload", string.Empty, TeamOrPars);
            param(ref returns, T._AbordDamage_min, "_AbordDamage_min", string.Empty, TeamOrPars);
            param(ref returns, T._AbordDamage_max, "_AbordDamage_max", string.Empty, TeamOrPars);
            param(ref returns, T._TeamXP, "_TeamXP", string.Empty, TeamOrPars);
        }
        //============
        //ÇÀÙÈÒÀ-ÐÀÇÐÓØÅÍÈÅ
        //===========
        if (DefenceInfo)
        {
            param(ref returns, T._ParuHP, "_ParuHP", string.Empty, TeamOrPars);
            param(ref returns, T._TeamHP, "_TeamHP", string.Empty, TeamOrPars);
            param(ref returns, T._CaseHP, "_CaseHP", string.Empty, TeamOrPars);
            param(ref returns, T._Def_pars, "_Def_pars", string.Empty, TeamOrPars);
            param(ref returns, T._Def_team, "_Def_team", string.Empty, TeamOrPars);
            param(ref returns, T._Def_case, "_Def_case", string.Empty, TeamOrPars);
            param(ref returns, T._RepairCase, "_RepairCase", string.Empty, TeamOrPars);
            param(ref returns, T._RepairPars, "_RepairPars", string.Empty, TeamOrPars);
        }
        //===============
        //×ÈÑËÎ ÊÎÌÀÍÄÛ
        //=============
        if (TeamCountParams)
        {
            param(ref returns, T._TeamMAX, "_TeamMAX", string.Empty, TeamOrPars);
        }
        //ÀÐÒÅÔÀÊÒÛ
        if (ArtefactInfo)
        {
            param(ref returns, T._ArtefEnergyCost, "_ArtefEnergyCost", string.Empty, TeamOrPars);
            param(ref returns, T._ArtefMagicMax, "_ArtefMagicMax", string.Empty, TeamOrPars);
            param(ref returns, T._ArtefMagicPow, "_ArtefMagicRes", "%", TeamOrPars);
            // Unlike GenerateDescription_NEW, the cooldown here follows TeamOrPars for the plus
            // sign, while still being shown in tenths.
            param(ref returns, T._ArtefCulldown, "_ArtefCulldown", H_Localization.GetTextLang("sec"), TeamOrPars, true);
        }
        //==============
        //ÏÀÐÀÌÅÒÐÛ ÇÀÙÈÒÛ ÈËÈ ÊÎÐÀÁËß Ê ÏÐÈÌÅÐÓ
        //==============
        if (ShipParams)
        {

        }
        //==============
        //ÏÀÐÀÌÅÒÐÛ ÝÔÔÅÊÒÈÂÍÎÑÒÈ Â ÁÎÞ
        //==============
        if (Effectivity)
        {

        }
        //==============
        //ÅÑËÈ ÎÕÓÅÒÜ ÝÒÎÒ ÏÀÐÀÌÅÒÐ
        //==============
        if (Zoom)
        {
            param(ref returns, T._Zoom, "_Zoom", "x", TeamOrPars, false);
            param(ref returns, T._ScanSpeed, "_ScanSpeed", H_Localization.GetTextLang("sec"), TeamOrPars, true);
        }
        if (mass)
        {
            // An empty line separates the mass and price lines from the stats above.
            returns += "\n";
            param(ref returns, T._Mass, "_Mass", string.Empty, false, true, true);
            param(ref returns, T._Price.Get(), "_PriceBuy", string.Empty, false);
            param(ref returns, T._Price_SELL.Get(), "_Price", string.Empty, false);
        }

        // An item with every stat at zero and name and desc turned off yields an empty string, or
        // just "\n" when mass is on.
        return returns;
    }

    //ïåðåðàñ÷èòàòü âåñ
    public static void RecalcMass()
    {
        // Recomputes the static __Mass and GRUZOPODJOMmul from the profile's parallel item arrays.
        // itemCount and itemWhere are indexed along itemProduct, so they must be at least as long
        // as it.
        SaveDataProfile SDProfile = SavesManager.Profile;

        __Mass = 0;
        for (int i = 0; i < SDProfile.itemProduct.Length; i++)
        {
            // An item counts only if its count is positive, itemWhere is 0 and its product id is
            // not negative. The product id is used directly as an index into TowarListLoad.Tovars.
            if (SDProfile.itemCount[i] > 0 && SDProfile.itemWhere[i] == 0 && SDProfile.itemProduct[i] >= 0)
            {
                Tovar T_local_temp = Singleton.TowarListLoad.Tovars[SDProfile.itemProduct[i]];
                __Mass += T_local_temp._Mass * SDProfile.itemCount[i];
            }
        }
        // overloadX is the load in hundredths of mass units divided by __TrumExtension. For
        // example, __Mass 500 with __TrumExtension 10 gives 5 / 10 = 0.5, and the factor becomes
        // 1.1 - 0.15 = 0.95.
        float overloadX = (__Mass * 0.01f) / __TrumExtension;
        GRUZOPODJOMmul = 1.1f - (overloadX * 0.3f);
        // Above full load (overloadX over 1) the factor drops to 0. At exactly 1 it is 1.1 - 0.3 =
        // 0.8, so the factor falls from 1 to 0.8 and then jumps to 0.
        if (overloadX > 1)
            GRUZOPODJOMmul = 0;
        // Light loads would give more than 1, for example 1.04 at overloadX 0.2, so the factor is
        // capped at 1.
        if (GRUZOPODJOMmul > 1)
            GRUZOPODJOMmul = 1;
        // A zero factor, from overload or from a load large enough to push the value to zero or
        // below, sets it to exactly 0 and raises the overload notification with its
        // "notf_overload" key.
        if (GRUZOPODJOMmul <= 0)
        {
            GRUZOPODJOMmul = 0; H_Notify.AddNotify(H_Notify.singletone.Overload, 7, true, "notf_overload", false);
        }
    }
}
