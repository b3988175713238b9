/*
 * Sets up each ship or tower when Unity creates it and reacts to its collisions. Awake runs first:
 * it caches transforms, finds the tower's parameter record by ID, resets status flags and hides
 * the helper marker renderers. Start then reads those results (ParamsLink, MyShootPoints,
 * LootLink) together with the player's ship in T_Core.MyShip. From them it sets faction indices,
 * derives a position-based UniqueID, rolls defences scaled to the player, builds either the
 * player's first-person extras or the marker for others, and rolls artefacts and loot.
 * OnCollisionEnter applies ram and collision damage, SetAllayOrEnemyView colours the marker by
 * whether FracIndex is below 100, and JunkParusRefresh blends the sail transforms by the current
 * speed.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public partial class Ship : MonoBehaviour
{
    /// <summary>
    /// Runs once, after Awake, and relies on Awake having set MyTransform, ParamsLink (for towers)
    /// and the visual transforms; for AI ships it also reads T_Core.MyShip, so the player's ship
    /// must already exist.
    /// </summary>
    private void Start()
    {
        // A FracIndex of 10 is below 100, which SetAllayOrEnemyView and the marker code treat as
        // the allied side.
        if (!is_Me && Events.InTown)
        {
            // Set ALL faction ships to fort!
            FracIndex = 10;
        }

        // Each hull object and the sails renderer is null-checked on its own, so a ship lacking
        // one still moves the others onto layer 14.
        if (CaseLOD != null)
        {
            CaseLOD.layer = 14; 
        }
        if (CaseDET != null)
        {
            CaseDET.layer = 14;
        }
        if (CaseDET_Macht != null)
        {
            CaseDET_Macht.layer = 14;
        }

        if (ParusesRenderer)
        {
            ParusesRenderer.gameObject.layer = 14;
        }

        // Генерация уникального ID
        if (UniqueID == 0 && !is_Me)
        {
            // Builds the ID from the world-offset x and z at two decimals and the heading at one
            // decimal, e.g. x 12.34, z 5.6, heading 90 gives "12.345.6090.0".
            string Uid = (transform.position.x + NewGlobalMap.OFFSET.x).ToString("0.00")
                + (transform.position.z + NewGlobalMap.OFFSET.z).ToString("0.00") + transform.rotation.eulerAngles.y.ToString("0.0");
            // Signs, dots and commas are stripped so only digits remain whatever decimal separator
            // the culture uses; the example becomes "1234560900".
            Uid = Uid.Replace("-", String.Empty);
            Uid = Uid.Replace(".", String.Empty);
            Uid = Uid.Replace(",", String.Empty);
            String _newUID = String.Empty;

            for (int i = 0; i < Uid.Length; i++)
            {
                // When offset x is zero or more, only the even-indexed digits are kept, and when
                // it is negative only the odd-indexed ones; the example keeps "13500".
                if ((i % 2 != 0 || !(transform.position.x + NewGlobalMap.OFFSET.x >= 0)) && (i % 2 == 0 || !(transform.position.x + NewGlobalMap.OFFSET.x < 0))) continue;
                _newUID += Uid[i];
            }
            // The kept digits are parsed and halved, so the example gives UniqueID 6750.
            UniqueID = int.Parse(_newUID) / 2;
        }

        // Генерация отношения фракций
        #region
        if (IsTower)
        {
            // Towers already at 900 or above skip all of this and become FracIndex 200 with
            // FlagIndex 0.
            if (FracIndex < 900)
            {
                // Inside a town with a fort faction, the tower joins that faction. Adding 200
                // lifts it to 100 or more (hostile) unless the player belongs to the same faction
                // and that faction's standing toward the player is not below -250.
                if (Events.InTownFortFraction != -1)
                {
                    FracIndex = Events.InTownFortFraction;
                    FlagIndex = Events.InTownFortFraction;
                    if (T_Core.MyShip.FracIndex == Events.InTownFortFraction)
                    {
                        if (SavesManager.Fractions.fractionToPlayer[T_Core.MyShip.FracIndex].Get() < -250)
                        {
                            FracIndex += 200;
                        }
                    }
                    else
                    {
                        FracIndex += 200; 
                    }
                }
                else
                {
                    // With no town fort faction, towers with more than one shoot point take their
                    // flag as their faction, plus 100 during the tutorial; single-point towers
                    // become 500 with FlagIndex -1.
                    if (MyShootPoints.childCount > 1)
                    {
                        FracIndex = FlagIndex;
                        if (TUT.TUT_enabled)
                        {
                            FracIndex += 100;
                        }
                    }
                    else
                    {
                        FracIndex = 500;
                        FlagIndex = -1;
                    }
                }
                // Quest towers get a further 100 on top of whichever value was chosen above.
                if (IsQwest)
                {
                    FracIndex += 100;
                }
            }
            else
            {
                FracIndex = 200;
                FlagIndex = 0;
            }

            // Рандомизация выстрелов
            AUTO_reload_left = UnityEngine.Random.Range(-2f, 12f);
            // The two broadside reload timers are rolled independently between -2 and 12, so
            // towers spawned together don't start in sync.
            AUTO_reload_right = UnityEngine.Random.Range(-2f, 12f);
        }
        #endregion

        // Генерация защиты
        #region
        if (!is_Me)
        {
            // Ships that aren't the player lose the first-person camera position, the pirate
            // object and the side damage cameras.
            if (FirstPersonCampos != null)
            {
                DestroyImmediate(FirstPersonCampos.gameObject);
            }
            if (PirateOnShip != null)
            {
                DestroyImmediate(PirateOnShip);
            }
            for (int i = 0; i < LeftRightDamageCamera.Length; i++)
            {
                Destroy(LeftRightDamageCamera[i].gameObject);
            }
            if (!IsTower)
            {
                // DefMax combines this ship's hull tier, the config defence bonuses and the
                // player's hull HP minus this ship's base max HP. The HP difference can be
                // negative and lower DefMax; all divisions are integer and truncate.
                int ConfigResourceModifierDefAdd = ConfigPanel.__Def_case + ConfigPanel.__Def_pars;
                int _imHP = T_Core.MyShip.case_HP.Get() - ParamsLink.Base_MaxHP_Case;

                // The tier is taken from this ship's parameters and capped at 8, so tiers 9 and
                // above count the same as 9.
                int IndexPlayer = ParamsLink.CaseIndex - 1;
                if (IndexPlayer > 8)
                {
                    IndexPlayer = 8;
                }
                // Example: CaseIndex 5 gives IndexPlayer 4; with a bonus of 12 and an HP gap of
                // 1200 this is 4+3+2+2+2 = 13.
                int DefMax = IndexPlayer + 3 + IndexPlayer / 2 + ConfigResourceModifierDefAdd / 6 + _imHP / 600;

                if (!TUT.TUT_enabled)
                {
                    // Outside the tutorial, difficulties exactly equal to 1.0 or 1.4 replace the
                    // formula with steeper ones; any other difficulty value keeps the default
                    // above.
                    if (SingletonMonoBehaviour<SavesManager>.Instance.Settings.difficulty == 1.0f) DefMax = IndexPlayer + 2 + IndexPlayer + ConfigResourceModifierDefAdd / 7 + _imHP / 450;
                    if (SingletonMonoBehaviour<SavesManager>.Instance.Settings.difficulty == 1.4f) DefMax = IndexPlayer + 1 + IndexPlayer + ConfigResourceModifierDefAdd / 7 + _imHP / 320;
                }

                float Hull = 0f;
                float Team = 0f;
                float Part = 0f;

                // The integer Range excludes the upper bound, so Spread is 0–4 and the last branch
                // only ever sees 4.
                int Spread = UnityEngine.Random.Range(0, 5);

                if (Spread == 0)
                {
                    Part = 0.4f;
                    Team = 0.3f;
                    Hull = 0.1f;
                }
                else if (Spread == 1)
                {
                    Part = 0.3f;
                    Team = 0.1f;
                    Hull = 0.3f;
                }
                else if (Spread == 2)
                {
                    Part = 0.6f;
                    Team = 0.2f;
                    Hull = 0f;
                }
                else if (Spread == 3)
                {
                    Part = 0.0f;
                    Team = 0.1f;
                    Hull = 0.7f;
                }
                else if (Spread >= 4)
                {
                    Part = 0.2f;
                    Team = 0.2f;
                    Hull = 0.2f;
                }
                // DefenceCase takes the Part share and DefenceParus the Hull share, while the team
                // gets its share of only half of DefMax. E.g. DefMax 13 with Spread 0 gives
                // round(5.2)=5, round(1.3)=1 and round(1.95)=2.
                DefenceCase = Mathf.RoundToInt(DefMax * Part);
                DefenceParus = Mathf.RoundToInt(DefMax * Hull);
                DefenceTeam = Mathf.RoundToInt((DefMax * 0.5f) * Team);

                // Each defence is capped at 11 after rounding.
                if (DefenceCase > 11) DefenceCase = 11;
                if (DefenceParus > 11) DefenceParus = 11;
                if (DefenceTeam > 11) DefenceTeam = 11;

            }
            else // Towers
            {
                // Multi-point towers use their base defences unchanged; other towers scale hull
                // defence with the player's tier, e.g. player CaseIndex 5 gives base -2 +4 = base
                // +2.
                if (MyShootPoints.childCount > 1)
                {
                    DefenceCase = ParamsLink.Base_DefCase;
                    DefenceTeam = ParamsLink.Base_DefTeam;
                    DefenceParus = ParamsLink.Base_DefParu;
                }
                else
                {
                    int IndexPlayer = T_Core.MyShip.CaseIndex - 1;
                    if (IndexPlayer > 8)
                    {
                        IndexPlayer = 8;
                    }
                    DefenceCase = ParamsLink.Base_DefCase - 2 + IndexPlayer;
                    DefenceTeam = ParamsLink.Base_DefTeam;
                    DefenceParus = ParamsLink.Base_DefParu;
                }
            }
        }
        else
        {
            // Only the player's ship keeps its damage cameras; they copy the main camera's culling
            // mask so they render the same layers.
            if (Auto_camera.singletone != null)
            {
                for (int i = 0; i < LeftRightDamageCamera.Length; i++)
                {
                    LeftRightDamageCamera[i].cullingMask = Auto_camera.singletone.MainCamera.GetComponent<Camera>().cullingMask;
                }
            }

            // The small map starts at height ShowHide. Map numbers 0–2 pick a matching material;
            // any other number keeps the renderer's existing material.
            OnLanguageChanged();
            ShowHide = -0.023f;
            MapFP.transform.localPosition = new Vector3(-0.0154f, ShowHide, 0.01335f);
            if (SavesManager.Profile.map.currentMapNumber == 0)
            {
                MapFP.GetComponent<Renderer>().material = T_Core.MySelf.MapSmall0;
            }
            else if (SavesManager.Profile.map.currentMapNumber == 1)
            {
                MapFP.GetComponent<Renderer>().material = T_Core.MySelf.MapSmall1;
            }
            else if (SavesManager.Profile.map.currentMapNumber == 2)
            {
                MapFP.GetComponent<Renderer>().material = T_Core.MySelf.MapSmall2;
            }
            // The wind indicator becomes a child 0.15 above the ship. Its offset is set a frame
            // later and uses 90% of the model's half-length along z plus its move distance.
            windDirection = Instantiate(NewControlling.singletone.WindDirectionPrefab);
            windDirection.transform.SetParent(transform, false);
            windDirection.transform.SetLocalPositionY(0.15f);
            this.ActionAfterFrame(() =>
            {
                windDirection.Offset = (ModelBounds.Value.extents.z + windDirection.MoveDistance) * 0.9f;
            });
        }
        // вид с бака 0 кильватера
        SetShipView(ViewType.Default);

        // Точность стрельбы
        if (ParamsLink == null)
        {
            // Without a parameter record the precision falls back to 50.
            ShootPrecission_z = 50f;
        }
        else
        {
            ShootPrecission_z = ParamsLink.Base_Precission;
        }

        // Позиционииование команды
        #region
        positionAround = positionAround + 0.4f;
        // positionAround advances by 0.4 and is wrapped by subtracting H_math.PI2 once it exceeds
        // it; this ship keeps the result in mypositionAround.
        if (positionAround > H_math.PI2)
        {
            positionAround = positionAround - H_math.PI2;
        }
        mypositionAround = positionAround;
        #endregion

        // А для Ай это помошь
        if (IsTower)
        {
            // Single-point towers are forced back to 500 here, after the defence setup.
            // Multi-point towers get a Telegraph placed under them at water level, y = 0.
            if (MyShootPoints.childCount > 1)
            {
            }
            else
            {
                FracIndex = 500;
            }

            if (MyShootPoints.childCount > 1)
            {
                GameObject TelegraphRes = (GameObject)Instantiate(T_Core.MySelf._Telegraph);
                Telegraph_LEFT = TelegraphRes.GetComponent<Telegraph>();
                Vector3 posit = transform.position;
                posit.y = 0;
                TelegraphRes.transform.position = posit;
            }
        }
        else
        {
            // Non-towers pose their junk sails for the current speed; Awake has just set that
            // speed to 0, so they start in the ParusJunkFinPos pose.
            JunkParusRefresh();
        }
        // если это игрок
        if (is_Me)
        {
            // A player ship that loads already defeated or with hull HP at or below 0 is revived
            // by clearing DEFEATED and the sink amount.
            HerbIndex = ConfigPanel.HerbIndex;

            if (T_Core.MyShip.DEFEATED || case_HP.Get() <= 0)
            {
                T_Core.MyShip.DEFEATED = false;
                T_Core.MyShip.sinkin = 0f;
            }
        } // если врагкорабль
        else
        {
            // Enemy ships start at full HP, with every maximum and current value rebuilt from the
            // base values in ParamsLink.
            Max_HP_case = new int_z(ParamsLink.Base_MaxHP_Case);
            Max_HP_parus = new int_z(ParamsLink.Base_MaxHP_Paru);
            Max_HP_team = new int_z(ParamsLink.Base_MaxHP_Team);
            case_HP = new int_z(ParamsLink.Base_MaxHP_Case);
            parus_HP = new int_z(ParamsLink.Base_MaxHP_Paru);
            team_HP = new int_z(ParamsLink.Base_MaxHP_Team);
            // Fraction 1 ships and tutorial ships get a surrender threshold of -0.35.
            if (ParamsLink.Fraction == 1 || TUT.TUT_enabled)
            {
                AI_surrender_value = -0.35f;
                AI_surrender_value_team = -0.35f;
            }

            // Флажок врагкорабль
            if (!is_Preview)
            {
                // MyMarker must be assigned before SetAllayOrEnemyView is called, because that
                // method returns at once without a marker. Towers then hide marker children 1 and
                // 3 and resize child 2.
                GameObject m = Instantiate(T_Core.MySelf.Marker) as GameObject;
                MyMarker = m;
                SetAllayOrEnemyView();
                if (IsTower)
                {
                    MyMarker.transform.GetChild(1).gameObject.SetActive(false);
                    MyMarker.transform.GetChild(3).gameObject.SetActive(false);
                    MyMarker.transform.GetChild(2).localScale = new Vector3(1.19f, 2.9953f, 1.837f);
                    MyMarker.transform.GetChild(2).GetChild(1).gameObject.SetActive(false);
                    MyMarker.transform.GetChild(2).GetChild(2).gameObject.SetActive(false);
                }
                MyMarker.transform.SetParent(transform);
                MyMarker.transform.localPosition = Vector3.zero;
                // Child 7 is shown only for quest ships whose FracIndex is 100 or more.
                MyMarker.transform.GetChild(7).gameObject.SetActive(IsQwest && !(FracIndex < 100));
                if (MyMarker.transform.GetChild(8).GetComponent<Text>() != null)
                {
                    MyMarkerLabel = MyMarker.transform.GetChild(8).GetComponent<Text>();
                    // Ships that are neither the player nor AI show MultiplayerName. The label is
                    // moved a frame later to 0.25 above RelationsRenderer, after
                    // SetAllayOrEnemyView has positioned it.
                    if (!is_Me && !is_AI)
                    {
                        MyMarkerLabel.text = MultiplayerName;
                        MyMarkerLabel.gameObject.SetActive(true);
                        this.ActionAfterFrame(() =>
                        {
                            MyMarkerLabel.transform.SetPositionY(RelationsRenderer.transform.position.y + 0.25f);
                        });
                    }
                }
            }
        }
        #endregion

        // The damage view and all five decor slots are applied to every ship and tower, player or
        // not.
        RefreshShipDamageView();
        SetDecor_Aura(DecoInx_Aura);
        SetDecor_Bort(DecoInx_Bort);
        SetDecor_Nose(DecoInx_Nose);
        SetDecor_Patch(DecoInx_Path);
        SetDecor_Water(DecoInx_Watr);

        RecalcShipList();

        // Починка слоя корабля
        #region
        if (is_Me)
        {
            // The player's ship is put on layer 1, and changeLayer is then called with its
            // transform. Other ships lose their night light, and night-light particle emission is
            // switched off for all.
            gameObject.layer = 1;
            changeLayer(transform);
        }
        else
        {
            if (MyNightLight != null)
            {
                Destroy(MyNightLight.gameObject);
                MyNightLight = null;
            }
        }
        if (MyNightLightsPFX != null)
            MyNightLightsPFX.enableEmission = false;
        #endregion

        // ARTEFACTS
        #region
        if (is_AI)
        {
            // Towers set ArtefUseCount to 5, and only slot 0 can get an artefact, with a 59%
            // chance because the roll is 0–99 and must exceed 40.
            for (int i = 0; i < ArtefactsLimit; i++)
            {
                if (IsTower)
                {
                    ArtefUseCount = 5;
                    if ((i == 0) && (UnityEngine.Random.Range(0, 100) > 40))
                    {
                        // The roll is 0–12. Values 3, 7, 10 and 12 count as none; 13 is listed but
                        // never rolled. A non-zero index is matched to the first artefact-type
                        // catalogue entry with that system index.
                        ArtefactOnBoard[i] = UnityEngine.Random.Range(0, 13);
                        if (H_math.In(ArtefactOnBoard[i], 3, 7, 10, 12, 13)) ArtefactOnBoard[i] = 0;
                        if (ArtefactOnBoard[i] != 0)
                        {
                            for (int j = 0; j < ConfigPanel.Singleton.TowarListLoad.Tovars.Count; j++)
                            {
                                Tovar _item = ConfigPanel.Singleton.TowarListLoad.Tovars[j];

                                if (_item._Type == AWE_global.SlotType.Artefact && _item._UnvrsalSysIndex == ArtefactOnBoard[i])
                                {
                                    ArtefactTovar[i] = _item;
                                    break;
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Ships get 2 + CaseIndex + CaseIndex/2 artefact uses, e.g. CaseIndex 4 gives
                    // 8. Each slot copies the artefact from the same slot of ParamsLink, or 0 when
                    // that slot is empty.
                    ArtefUseCount = 2 + CaseIndex + (CaseIndex / 2);
                    if (ParamsLink.ArtefactOnBoard[i] != null)
                    {
                        if (ParamsLink.CaseIndex <= 3 && UnityEngine.Random.Range(0, 100) < 60)
                        {
                            ArtefactOnBoard[i] = ParamsLink.ArtefactOnBoard[i]._UnvrsalSysIndex;
                            ArtefactTovar[i] = ParamsLink.ArtefactOnBoard[i];
                        }
                        else
                        {
                            ArtefactOnBoard[i] = ParamsLink.ArtefactOnBoard[i]._UnvrsalSysIndex;
                            ArtefactTovar[i] = ParamsLink.ArtefactOnBoard[i];
                        }
                    }
                    else
                    {
                        ArtefactOnBoard[i] = 0;
                    }
                }
            }
            // Called once, after every slot has been filled.
            ResetMyArtefacts();
        }
        #endregion

        // Поставить камеру ближе к погрудному
        if (is_Me)
        {
            // Makes the camera pan follow CameraOffsetGO on the player's ship.
            H_camera.CurCamera.Pan_As_Align_To_Object = CameraOffsetGO.transform;
        }

        // Поиск ресурсов на корабле
        #region
        if (LootLink != null)
        {
            // Each loot entry is rolled on its own: it is found when a 0–100 roll is at or below
            // its chance plus the config search bonus, so chance 30 with bonus 10 gives about 40%.
            // A total of 100 or more always succeeds.
            LootSolver = new bool[LootLink.TowarIndex.Length];
            for (int i = 0; i < LootLink.TowarIndex.Length; i++)
            {
                if (UnityEngine.Random.Range(0f, 100f) <= LootLink.TowarChance[i] + ConfigPanel.__LootSearching)
                {
                    LootSolver[i] = true;
                }
                else
                {
                    LootSolver[i] = false;
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// Unity calls this before Start, so the values set here are ready when Start reads them.
    /// </summary>
    void Awake()
    {
        // Вид корабля
        #region
        if (CaseDET != null)
        {
            // The detail hull's starting local pose is cached, and non-towers get two water-track
            // objects.
            DetailCaseCoord = CaseDET.transform.localPosition;
            DetailCaseRot = CaseDET.transform.localRotation;
        }
        if (!IsTower)
        {
            Wave1 = (GameObject)Instantiate(T_Core.MySelf.HQwaterTrackPoint);
            Wave2 = (GameObject)Instantiate(T_Core.MySelf.HQwaterTrackPoint);
        }
        // One entry per cannon, sized before any firing code uses it.
        Otbros = new float[Canons.Length];

        // Поиск компонентов для перекраски, не должно быть никогда
        if (PaintParts.Length == 0 && CaseIndex > 0)
        {
            // If no paint parts are assigned, the LOD and detail renderers are taken first. Then
            // every renderer up to three levels below the detail hull whose sharedMaterial is null
            // is added, growing the array one slot at a time.
            Array.Resize(ref PaintParts, 2);
            PaintParts[0] = CaseLOD.GetComponent<Renderer>();
            PaintParts[1] = CaseDET.GetComponent<Renderer>();

            for (int i = 0; i < CaseDET.transform.childCount; i++)
            {
                if (CaseDET.transform.GetChild(i).childCount > 0)
                {
                    for (int ci = 0; ci < CaseDET.transform.GetChild(i).childCount; ci++)
                    {
                        if (CaseDET.transform.GetChild(i).GetChild(ci).childCount > 0)
                        {
                            for (int ti = 0; ti < CaseDET.transform.GetChild(i).GetChild(ci).childCount; ti++)
                            {
                                if (CaseDET.transform.GetChild(i).GetChild(ci).GetChild(ti).GetComponent<Renderer>() != null)
                                    if (CaseDET.transform.GetChild(i).GetChild(ci).GetChild(ti).GetComponent<Renderer>().sharedMaterial == null)
                                    {
                                        Array.Resize(ref PaintParts, PaintParts.Length + 1);
                                        PaintParts[PaintParts.Length - 1] = CaseDET.transform.GetChild(i).GetChild(ci).GetChild(ti).GetComponent<Renderer>();
                                    }
                            }
                        }
                        if (CaseDET.transform.GetChild(i).GetChild(ci).GetComponent<Renderer>() != null)
                            if (CaseDET.transform.GetChild(i).GetChild(ci).GetComponent<Renderer>().sharedMaterial == null)
                            {
                                Array.Resize(ref PaintParts, PaintParts.Length + 1);
                                PaintParts[PaintParts.Length - 1] = CaseDET.transform.GetChild(i).GetChild(ci).GetComponent<Renderer>();
                            }
                    }
                }
                if (CaseDET.transform.GetChild(i).GetComponent<Renderer>() != null)
                    if (CaseDET.transform.GetChild(i).GetComponent<Renderer>().sharedMaterial == null)
                    {
                        Array.Resize(ref PaintParts, PaintParts.Length + 1);
                        PaintParts[PaintParts.Length - 1] = CaseDET.transform.GetChild(i).GetComponent<Renderer>();
                    }
            }
        }

        // Поиск компонентов которые являются твердыми телами, не должно быть никогда
        if (WithCollisionsOrRigid.Length == 0 && CaseIndex > 0)
        {
            // Includes colliders on inactive children, since the true flag is passed.
            WithCollisionsOrRigid = Array.ConvertAll(CaseDET.GetComponentsInChildren<Collider>(true), item => item.gameObject);
        }

        debuf_C_reload = false;
        debuf_P_slow = false;
        debuf_P_freez = false;
        // The artefact and scan timers and the radial target are randomised per ship so AI ships
        // don't act in step.
        ArtefUseTimer = UnityEngine.Random.Range(5f, 22f);
        AutoScanTimer = UnityEngine.Random.Range(0f, 3f);
        ESC_SURREND = false;
        RadialTarget = UnityEngine.Random.Range(0f, H_math.PI2);
        MyTransform = transform;
        // A pending ReconfigCreatures string is moved into Sys_config and cleared, so only the
        // next ship to wake takes it.
        if (Location_Load.ReconfigCreatures.Length > 1)
        {
            Sys_config = Location_Load.ReconfigCreatures;
            Location_Load.ReconfigCreatures = String.Empty;
        }

        if (!IsTower)
        {
            // Non-towers use the grandchild as the visual when the first child has one, and keep
            // the first child as MyNewVisualTransform.
            if (MyTransform.GetChild(0) != null && MyTransform.GetChild(0).GetChild(0) != null)
            {
                MyVisualTransform = MyTransform.GetChild(0).GetChild(0);
            }
            else
            {
                MyVisualTransform = MyTransform.GetChild(0);
            }

            MyNewVisualTransform = MyTransform.GetChild(0);
        }
        else
        {
            MyVisualTransform = MyTransform.GetChild(0);
            // Towers look up their parameters by Sys_config, or by "SYS_fort_tow" when none was
            // passed. The loop doesn't break, so the last matching entry wins.
            if (Sys_config.Length > 1)
            {
                for (int i = 0; i < ShipListLoader.SingletoneEnemy.ShipParams.Count; i++)
                {
                    if (ShipListLoader.SingletoneEnemy.ShipParams[i].ID == Sys_config)
                    {
                        ParamsLink = ShipListLoader.SingletoneEnemy.ShipParams[i];
                        LootLink = ParamsLink.ShipLoot;
                    }
                }
            }
            else
            {
                for (int i = 0; i < ShipListLoader.SingletoneEnemy.ShipParams.Count; i++)
                {
                    if (ShipListLoader.SingletoneEnemy.ShipParams[i].ID == "SYS_fort_tow")
                    {
                        ParamsLink = ShipListLoader.SingletoneEnemy.ShipParams[i];
                        LootLink = ParamsLink.ShipLoot;
                    }
                }
            }
        }
        // With fire effects present, fire and smoke start off and the sound source is cached.
        // Without a fire effect both references are cleared, even if smoke was assigned.
        if (MyFirePFX != null)
        {
            MyFirePFX.enableEmission = false;
            MySmokePFX.enableEmission = false;
            MyFireSound = gameObject.GetComponent<AudioSource>();
        }
        else
        {
            MyFirePFX = null;
            MySmokePFX = null;
        }
        // Integer half of the shoot-point children, e.g. 8 gives 4 and 7 gives 3.
        MyShootPointCount = MyShootPoints.childCount / 2;

        //Определение баффов\дебаффов
        if (MyPoison != null)
        {
            MyPoison.enableEmission = false;
        }
        if (MyBlindness != null)
        {
            MyBlindness.enableEmission = false;
        }
        Ship_CurrentSpeed = 0f;
        sinkin = 0f;
        FireOnShip = false;
        IsFireOnShip = false;
        UnfireAuto = 0f;
        UnfireInt = 0;

        // Спрятать точки стрельбы, отображение только в редакторе
        #region
        MyShootTargets.gameObject.SetActive(true);
        // The containers are activated but every marker renderer is disabled, so the points stay
        // usable as positions without being drawn.
        MyShootPoints.gameObject.SetActive(true);
        if (ArtefactPlacingGO != null)
        {
            ArtefactPlacingGO.gameObject.SetActive(true);
            for (int i = 0; i < ArtefactPlacingGO.childCount; i++)
            {
                ArtefactPlacingGO.GetChild(i).GetComponent<Renderer>().enabled = false;
            }
        }
        for (int i = 0; i < MyShootTargets.childCount; i++)
        {
            MyShootTargets.GetChild(i).GetComponent<Renderer>().enabled = false;
        }
        for (int i = 0; i < MyShootPoints.childCount; i++)
        {
            MyShootPoints.GetChild(i).GetComponent<Renderer>().enabled = false;
        }
        #endregion

        // небольшая разница в крене
        if (UnityEngine.Random.Range(0, 10) > 5)
            SinkinLeft = -1.5f;
        // Each roll of 6–9 out of 0–9 (a 40% chance) tilts the ship left or forward, and a small
        // random roll offset is always added.
        if (UnityEngine.Random.Range(0, 10) > 5)
            SinkinFront = -1.0f;
        SinkinRotation = UnityEngine.Random.Range(-0.5f, 0.5f);

        // Анимация нактоуза, обмен данными - должна быть после InTown
        WavesSpeedIndivid = 0.65f + (Num * 0.15f);
        // Waves takes the current Num and the wave speed is 0.65 + 0.15·Num. Num then steps up and
        // drops by 3 past 3, so from 1 it runs 1, 2, 3, 1; Num 2 gives 0.95.
        Waves = Num;
        Num++;
        if (Num > 3)
        {
            Num -= 3;
        }
        #endregion
    }

    /// <summary>
    /// Does nothing while in boarding mode. Otherwise impact speed is clamped to 0.25 and only hits
    /// above 0.18 deal damage.
    /// </summary>
    void OnCollisionEnter(Collision collision)
    {
        if (!Explore.AbordageMode)
        {
            float Force = collision.relativeVelocity.magnitude;
            if (Force > 0.25f) Force = 0.25f;
            if (Force > 0.18f)
            {
                T_Core.MySelf.PutCollision(collision.contacts[0].point);

                // Перезарядка тарана
                #region
                if (is_Me && collision.collider.GetComponent<Ship>() != null && BlockRam <= 0f)
                {
                    Ship ShipLink = collision.collider.GetComponent<Ship>();

                    //Если не в абордаже
                    if (ShipLink.UnderAbordage == null)
                    {
                        SavesManager.Statictics.RAM_hits += 1;

                        bool wasAlive = ShipLink.case_HP.Get() > 0;

                        if (Journal.ram > 100)
                        {
                            // Ram damage is 14% of the target's max hull capped at 120, e.g. 1000
                            // max gives 120. Both ships then get a 3-second BlockRam so they can't
                            // re-hit at once.
                            int RamDamage = Mathf.RoundToInt(ShipLink.Max_HP_case.Get() * 0.14f);
                            if (RamDamage > 120) RamDamage = 120;

                            ShipLink.DamageShip(RamDamage, 0, 0, 0, true);
                            BlockRam = 3f;
                            ShipLink.BlockRam = 3f;

                            if (wasAlive && ShipLink.case_HP.Get() <= 0)
                            {
                                SavesManager.Profile.achievements.UpdateAchievement(Achievement.RamKills, 1);
                            }
                        }
                    }
                }
                #endregion

                // Ships of CaseIndex 8 take 14% of their own max hull on every such hit, uncapped
                // and ignoring BlockRam. Others take 7% capped at 60 only when not blocked, e.g.
                // 500 max gives 35.
                if (ParamsLink.CaseIndex == 8)
                {
                    DamageShip(Mathf.RoundToInt(Max_HP_case.Get() * 0.14f), 0, 0, 0, true);
                }
                else if (BlockRam <= 0f)
                {
                    bool wasAlive = case_HP.Get() > 0;

                    int AutoDamage = Mathf.RoundToInt(Max_HP_case.Get() * 0.07f);
                    if (AutoDamage > 60) AutoDamage = 60;
                    DamageShip(AutoDamage, 0, 0, 0, true);
                    BlockRam = 3f;

                    if (wasAlive && case_HP.Get() <= 0)
                    {
                        SavesManager.Profile.achievements.UpdateAchievement(Achievement.RamKills, 1);
                    }
                }
            }

            // The shake applies only to the player and, with the clamp, never exceeds 0.25 × 110 =
            // 27.5.
            if (Force > 0.08f && is_Me)
            {
                H_camera.ShakeRegular(Force * 110f);
            }
        }
    }

    /// <summary>
    /// Colours the marker by side: FracIndex 100 or more is hostile (red), below 100 is allied
    /// (green).
    /// </summary>
    public void SetAllayOrEnemyView()
    {
        if (!MyMarker) return;

        var enemyMarker = RelationsRenderer;
        // If the relations marker is hidden, it is shown a frame later above the model's bounds:
        // 0.15 higher, plus 0.85 or 1.2 for names containing "smallJka" or "bigJka". Nothing
        // happens if no bounds are known by then.
        if (!enemyMarker.gameObject.activeSelf)
        {
            var name = this.name;
            this.ActionAfterFrame(() =>
            {
                if(ModelBounds.HasValue)
                {
                    float corr = 0;
                    if (name.Contains("smallJka"))
                    {
                        corr = 0.85f;
                    }
                    else if (name.Contains("bigJka"))
                    {
                        corr = 1.2f;
                    }

                    enemyMarker.gameObject.SetActive(true);
                    enemyMarker.transform.SetPositionY(ModelBounds.Value.max.y + 0.15f + corr);
                }
            });
        }
        // Non-towers show marker child 3 only on the hostile side; towers leave it as Start set
        // it.
        if (FracIndex >= 100)
        {
            if (!IsTower)
            {
                MyMarker.transform.GetChild(3).gameObject.SetActive(true);
            }

            enemyMarker.material.color = new Color32(210, 64, 54, 255);
        }
        else if (FracIndex < 100)
        {
            if (!IsTower)
            {
                MyMarker.transform.GetChild(3).gameObject.SetActive(false);
            }
            enemyMarker.material.color = new Color32(0, 140, 18, 255);
        }
        // Child 6 is hidden on both sides.
        MyMarker.transform.GetChild(6).gameObject.SetActive(false);

        if (FracIndex < 100)
        {
            //--fractions., ALLAYget --------------
            MyMarker.transform.GetChild(1).GetChild(0).GetChild(0).GetComponent<Image>().color = new Color32(85, 208, 255, 155); ;
            MyMarker.transform.GetChild(2).GetChild(0).GetChild(0).GetComponent<Image>().color = new Color32(13, 88, 176, 144);
            MyMarker.transform.GetChild(3).GetChild(0).GetChild(0).GetComponent<Image>().color = new Color32(68, 177, 255, 152);
        }
        else
        {
            MyMarker.transform.GetChild(3).GetChild(0).GetChild(0).GetComponent<Image>().color = new Color32(210, 64, 54, 255);

            MyMarker.transform.GetChild(6).gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Does nothing for ships without junk sails; ParusJunkStartPos and ParusJunkFinPos must be at
    /// least as long as ParusJunk.
    /// </summary>
    public void JunkParusRefresh()
    {
        if (ParusJunk.Length > 0)
        {
            // Full sails snap every sail to its start pose whatever the speed.
            if (AlwaysShowFullSails)
            {
                for (int i = 0; i < ParusJunk.Length; i++)
                {
                    ParusJunk[i].localPosition = ParusJunkStartPos[i].localPosition;
                    ParusJunk[i].localRotation = ParusJunkStartPos[i].localRotation;
                }
            }
            else
            {
                for (int i = 0; i < ParusJunk.Length; i++)
                {
                    // Blends by speed: speed 0 gives the ParusJunkFinPos pose, 1 the
                    // ParusJunkStartPos pose and 0.5 the midpoint. Quaternion.Lerp clamps the
                    // factor to 0–1, but the position blend does not.
                    ParusJunk[i].localPosition = ParusJunkStartPos[i].localPosition * Ship_CurrentSpeed
                                               + ParusJunkFinPos[i].localPosition * (1 - Ship_CurrentSpeed);
                    ParusJunk[i].localRotation = Quaternion.Lerp(ParusJunkFinPos[i].localRotation,
                                                                 ParusJunkStartPos[i].localRotation, Ship_CurrentSpeed);
                }
            }
        }
    }
}
