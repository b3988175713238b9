/*
 * Runs while the zoom flag is on. It finds the first other active ship in Ship.ShipsArray order
 * that lies ahead and inside a narrow horizontal screen window, then builds a scan panel for it.
 * The target's ZoomInfoRevelation grows every frame the ship is picked. Rising multiples of a
 * configured stage width first unlock a faction line, then one information category per stage: HP,
 * defence, cannons with precision, artefact icons, and loot icons. ConfigPanel.__ScanPARAMS
 * decides which categories exist. When no ship falls in the window, the text, both panels and all
 * icon slots are hidden.
 */
using UnityEngine;
using UnityEngine.UI;

public class Zoom_Info : MonoBehaviour
{
    public Sprite UnknownArtefact;
    /// <summary>
    /// The hiding code clears indices 0 to 3, and the fill loop writes up to the target's
    /// ArtefactsLimit, so the array needs at least that many slots.
    /// </summary>
    public Image[] ArtefOutput;
    /// <summary>
    /// At most five slots are filled per frame, and the hiding loops clear indices 0 to 4.
    /// </summary>
    public Image[] GoodsOutput;
    public Text InfoText;
    /// <summary>
    /// The reveal stages switch this on when they reach the artefact category; while it is active,
    /// the artefact slots are filled.
    /// </summary>
    public GameObject InfoText_artef;
    /// <summary>
    /// The reveal stages switch this on when they reach the goods category; while it is active, the
    /// loot slots are filled.
    /// </summary>
    public GameObject InfoText_goods;
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // Nothing runs while zoom is off, so the panel keeps whatever state it had when zoom
        // ended.
        if (NewControlling.zoom) // ПРИЦЕЛ
        {
            // The start value is far above any accepted distance, which is always below 0.09, so
            // the first ship inside the window always passes the nearest-ship check.
            float min_scope = 200f;
            // This is set for any other active ship, even one that is off screen. The final
            // clearing block runs only when no such ship exists.
            bool shipFind = false;
            for (int i = 0; i < Ship.ShipsArray.Length; i++)
            { // цикл корабликов
                Ship shPr = Ship.ShipsArray[i];
                // The player's own ship and inactive ships are skipped entirely.
                if ((shPr.gameObject != T_Core.MyShip.gameObject) && (shPr.gameObject.activeSelf))
                {
                    shipFind = true;
                    Vector3 S = H_math.WorldToScreenPos(shPr.transform.position);
                    // 100 marks a ship that is not ahead (z not above 0), so it can never fall
                    // under 0.09.
                    float Lenk = 100f;
                    if (S.z > 0) // в перед находится?
                    {
                        // This is the distance of the screen x from 0.09. A ship at x 0.12 gives
                        // 0.03 and is picked; one at x 0.2 gives 0.11 and is not. So only x
                        // strictly between 0 and 0.18 qualifies.
                        Lenk = Mathf.Abs(S.x - 0.09f);
                    }
                    if (Lenk < 0.09f) // возле ракетки?
                    {
                        // The loop breaks after the first match, so the ship shown is the first
                        // qualifying one in array order, not necessarily the nearest to 0.09.
                        if (Lenk < min_scope) // возле курсоре
                        {
                            min_scope = Lenk;
                            InfoText.gameObject.SetActive(true);
                            Ship S_p = shPr;
                            // Revelation grows by 3.2 per second while this ship stays picked, and
                            // every stage threshold below compares against it.
                            S_p.ZoomInfoRevelation += 3.2f * Time.deltaTime;
                            string IText = string.Empty;
                            // Another human player's name is shown only when MultiplayerName has
                            // more than one character; every other ship gets a localized ship
                            // name.
                            if ((!S_p.is_AI) && (!S_p.is_Me) && (S_p.MultiplayerName.Length > 1)) // игрок
                            {
                                IText = S_p.MultiplayerName + "\n";
                            }
                            else
                            {
                                // CaseIndex 10 uses a fixed localization key instead of the ship's
                                // NameLang.
                                if (S_p.CaseIndex == 10) // Галеон DLC
                                {
                                    IText = H_Localization.GetTextLang("ShipGaleoDLC", string.Empty) + "\n";
                                }
                                else
                                {
                                    IText = H_Localization.GetTextLang(S_p.ParamsLink.NameLang, string.Empty) + "\n";
                                }
                            }
                            // This is the stage width. With __ScanSpeed 10 the width is 1, so the
                            // faction line appears after about 0.31 s of aiming and each further
                            // stage takes another 0.31 s.
                            float ScanSpeed = ConfigPanel.__ScanSpeed * 0.1f;
                            if (S_p.ZoomInfoRevelation > ScanSpeed) // Фракция
                            {
                                // A faction line needs at least one flag and a FracIndex from 0 to
                                // 299. The three hundreds fold onto one key, so 53, 153 and 253
                                // all read fracName53.
                                if ((S_p.FlagsArray.Length > 0) && (S_p.FracIndex >= 0) && (S_p.FracIndex < 300))
                                {
                                    if (S_p.FracIndex < 100)
                                    {
                                        IText += H_Localization.GetTextLang("fracName" + S_p.FracIndex.ToString(), string.Empty) + "\n\n";
                                    }
                                    else if (S_p.FracIndex < 200)
                                    {
                                        IText += H_Localization.GetTextLang("fracName" + (S_p.FracIndex - 100).ToString(), string.Empty) + "\n\n";
                                    }
                                    else if (S_p.FracIndex < 300)
                                    {
                                        IText += H_Localization.GetTextLang("fracName" + (S_p.FracIndex - 200).ToString(), string.Empty) + "\n\n";
                                    }
                                }
                                else
                                {
                                    // Without a usable faction, only a blank line is added.
                                    IText += "\n";
                                }
                                if (S_p.MyMarker != null)
                                {
                                    // The marker needs at least four children here. They are
                                    // switched on at the faction stage and are not switched off
                                    // anywhere in this method.
                                    S_p.MyMarker.transform.GetChild(0).gameObject.SetActive(true);
                                    S_p.MyMarker.transform.GetChild(1).gameObject.SetActive(true);
                                    S_p.MyMarker.transform.GetChild(2).gameObject.SetActive(true);
                                    S_p.MyMarker.transform.GetChild(3).gameObject.SetActive(true);
                                }
                            }
							// HP
							string StrHP = string.Empty;
                            // __ScanPARAMS is read as six '0' or '1' flags: HP, defence, cannon
                            // count, precision, artefacts and goods. It must have at least six
                            // characters.
                            if (ConfigPanel.__ScanPARAMS[0] == '1')
                            {
                                int HpTemp = 0;
                                // Towers list only case_HP; every other ship also lists parus_HP
                                // and team_HP.
                                if (!S_p.IsTower)
                                {
                                    HpTemp = S_p.parus_HP.Get();
                                    // Negative values are displayed as 0.
                                    if (HpTemp < 0)
                                    {
                                        HpTemp = 0;
                                    }
                                    StrHP += H_Localization.GetTextLang("_ParuHP", string.Empty) + " " + HpTemp.ToString() + "\n";
                                    HpTemp = S_p.team_HP.Get();
                                    if (HpTemp < 0)
                                    {
                                        HpTemp = 0;
                                    }
                                    StrHP += H_Localization.GetTextLang("_TeamHP", string.Empty) + " " + HpTemp.ToString() + "\n";
                                }
								HpTemp = S_p.case_HP.Get();
                                if (HpTemp < 0)
                                {
                                    HpTemp = 0;
                                }
                                StrHP += H_Localization.GetTextLang("_CaseHP", string.Empty) + " " + HpTemp.ToString() + "\n";
                            }
							// Def
							string _StrDef = string.Empty;
                            if (ConfigPanel.__ScanPARAMS[1] == '1')
                            {
                                _StrDef += H_Localization.GetTextLang("_Def_case", string.Empty) + " " + S_p.DefenceCase.ToString() + "\n";
                                // Towers list only DefenceCase.
                                if (!S_p.IsTower)
                                {
                                    _StrDef += H_Localization.GetTextLang("_Def_pars", string.Empty) + " " + S_p.DefenceParus.ToString() + "\n";
                                    _StrDef += H_Localization.GetTextLang("_Def_team", string.Empty) + " " + S_p.DefenceTeam.ToString() + "\n";
                                }
                            }
							// canon_And_prec
							string _StrCan = string.Empty;
							if (ConfigPanel.__ScanPARAMS[2] == '1')
                            {
								// A ship with a ParamsLink shows its base shot count; otherwise
								// the count falls back to MyShootPointCount.
								if (S_p.ParamsLink != null)
								{
									_StrCan += H_Localization.GetTextLang("_CanonsShootCount", string.Empty) + " " + S_p.ParamsLink.Base_Shoot_count.ToString() + "\n";
								}
								else
								{
									_StrCan += H_Localization.GetTextLang("_CanonsShootCount", string.Empty) + " " + S_p.MyShootPointCount.ToString() + "\n";
								}
							}
                            // Precision
                            string _StrPrc = string.Empty;
                            if (ConfigPanel.__ScanPARAMS[3] == '1')
                            {
                                // Precision text is appended to _StrCan, not _StrPrc, so it
                                // appears together with the cannon count and _StrPrc stays empty.
                                // Only the fallback value gets a % sign.
                                if (S_p.ParamsLink != null)
								{
									_StrCan += H_Localization.GetTextLang("_Shoot_Precis", string.Empty) + " " + S_p.ParamsLink.Base_Precission.ToString() + "\n";
								}
								else
								{
	                                _StrCan += H_Localization.GetTextLang("_Shoot_Precis", string.Empty) + " " + S_p.ShootPrecission_z.ToString() + "%\n";
								}
                            }
							// Artefacts
							string _StrArt = string.Empty;
                            if (ConfigPanel.__ScanPARAMS[4] == '1')
                            {
                                // The artefact and goods strings carry only a non-empty marker.
                                // Reaching them in a stage turns on a panel instead of adding
                                // text.
                                _StrArt = "is";
                            }
							// Goods
							string _StrGoods = string.Empty;
                            if (ConfigPanel.__ScanPARAMS[5] == '1')
                            {
                                _StrGoods = "is";
                            }
							// Only the goods panel is reset at the start of each frame. The
							// artefact panel keeps its earlier state unless a hiding branch runs.
							InfoText_goods.gameObject.SetActive(false);
							// Each stage from 2x to 7x the width takes the first still-filled
							// category and empties it, so later stages move on. The order is HP,
							// defence, cannon, precision, artefacts, goods. The stage at multiple
							// m starts its search at category m minus 2. With all six flags on, HP
							// shows at 2x, defence at 3x, cannon and precision at 4x, artefacts at
							// 5x and goods at 6x. With only goods on, goods show at 2x.
							if (S_p.ZoomInfoRevelation > (ScanSpeed * 2f)) // Надстройки
                            {
                                if (StrHP.Length > 0)
                                {
                                    IText += StrHP;
                                    StrHP = string.Empty;
                                }
                                else if (_StrDef.Length > 0)
                                {
                                    IText += _StrDef;
                                    _StrDef = string.Empty;
                                }
                                else if (_StrCan.Length > 0)
                                {
                                    IText += _StrCan;
                                    _StrCan = string.Empty;
                                }
                                else if (_StrPrc.Length > 0)
                                {
                                    IText += _StrPrc;
                                    _StrPrc = string.Empty;
                                }
                                else if (_StrArt.Length > 0)
                                {
                                    InfoText_artef.SetActive(true);
                                    _StrArt = string.Empty;
                                }
								else if (_StrGoods.Length > 0)
                                {
                                    InfoText_goods.SetActive(true);
                                    _StrGoods = string.Empty;
                                }
                            }
                            // This stage never considers HP, so HP can only appear at the 2x
                            // stage.
                            if (S_p.ZoomInfoRevelation > (ScanSpeed * 3f))
                            {
                                if (_StrDef.Length > 0)
                                {
                                    IText += _StrDef;
                                    _StrDef = string.Empty;
                                }
                                else if (_StrCan.Length > 0)
                                {
                                    IText += _StrCan;
                                    _StrCan = string.Empty;
                                }
                                else if (_StrPrc.Length > 0)
                                {
                                    IText += _StrPrc;
                                    _StrPrc = string.Empty;
                                }
                                else if (_StrArt.Length > 0)
                                {
                                    InfoText_artef.SetActive(true);
                                    _StrArt = string.Empty;
                                }
								else if (_StrGoods.Length > 0)
                                {
                                    InfoText_goods.SetActive(true);
                                    _StrGoods = string.Empty;
                                }
                            }
                            // When HP and defence are both on, the cannon and precision lines
                            // arrive here.
                            if (S_p.ZoomInfoRevelation > (ScanSpeed * 4f))
                            {
                                if (_StrCan.Length > 0)
                                {
                                    IText += _StrCan;
                                    _StrCan = string.Empty;
                                }
                                else if (_StrPrc.Length > 0)
                                {
                                    IText += _StrPrc;
                                    _StrPrc = string.Empty;
                                }
                                else if (_StrArt.Length > 0)
                                {
                                    InfoText_artef.SetActive(true);
                                    _StrArt = string.Empty;
                                }
								else if (_StrGoods.Length > 0)
                                {
                                    InfoText_goods.SetActive(true);
                                    _StrGoods = string.Empty;
                                }
                                // Targets with FracIndex 100 or more get Spoted_weak_areas set and
                                // marker child 5 shown once this fourth stage is passed. The
                                // marker therefore needs at least six children.
                                if (S_p.FracIndex >= 100)
                                {
                                    S_p.Spoted_weak_areas = true;
                                    if (S_p.MyMarker != null)
                                    {
                                        S_p.MyMarker.transform.GetChild(5).gameObject.SetActive(true);
                                    }
                                }
                            }
                            // Precision is normally already empty here, because its text went into
                            // _StrCan, so this stage usually takes artefacts.
                            if (S_p.ZoomInfoRevelation > (ScanSpeed * 5f))
                            {
                                if (_StrPrc.Length > 0)
                                {
                                    IText += _StrPrc;
                                    _StrPrc = string.Empty;
                                }
                                else if (_StrArt.Length > 0)
                                {
                                    InfoText_artef.SetActive(true);
                                    _StrArt = string.Empty;
                                }
								else if (_StrGoods.Length > 0)
                                {
                                    InfoText_goods.SetActive(true);
                                    _StrGoods = string.Empty;
                                }
                            }
                            // This stage considers only artefacts and goods.
                            if (S_p.ZoomInfoRevelation > (ScanSpeed * 6f))
                            {
                                if (_StrArt.Length > 0)
                                {
                                    InfoText_artef.SetActive(true);
                                    _StrArt = string.Empty;
                                }
								else if (_StrGoods.Length > 0)
                                {
                                    InfoText_goods.SetActive(true);
                                    _StrGoods = string.Empty;
                                }
                            }
							if (S_p.ZoomInfoRevelation > (ScanSpeed * 7f))
                            {
                                if (_StrGoods.Length > 0)
                                {
                                    InfoText_goods.SetActive(true);
                                    _StrGoods = string.Empty;
                                }
                            }

                            // artefacts
							if (InfoText_artef.activeSelf)
							{
                                // Slots are filled for indices below ArtefactsLimit where an
                                // artefact exists. Slots whose entry is null are left as they
                                // were.
                                for (int Ita = 0; Ita < S_p.ArtefactsLimit; Ita++)
                                {
                                    if (S_p.ArtefactTovar[Ita] != null)
                                    {
                                        ConfigPanel.SetIconTovar(S_p.ArtefactTovar[Ita], ArtefOutput[Ita], true);
                                        ArtefOutput[Ita].gameObject.SetActive(true);
                                    }
                                }
							}
							else
							{
								// A hidden artefact panel clears all four artefact slots.
								for (int Ita = 0; Ita < 4; Ita++)
                                {
                                    ArtefOutput[Ita].gameObject.SetActive(false);
                                }
							}

							// Goods
							if ((InfoText_goods.activeSelf) && (S_p.LootLink != null))
							{
								// Ita counts filled icon slots and stops at five, while Itar walks
								// every loot entry. LootSolver is indexed in parallel with
								// TowarIndex and must be at least as long.
								int Ita = 0;
								for (int Itar = 0; Itar < S_p.LootLink.TowarIndex.Length; Itar++)
                                {
									if ((Ita < 5) && (S_p.LootSolver[Itar] == true))
									{
										// Non-negative entries index ConfigPanel's Tovars list. -1
										// shows the piastre icon, and -2 shows the gold icon only
										// when H_Core.ENABLED_GOLD is set. For example, TowarIndex
										// 3, -1, -2, 5 with every solver flag true and gold off
										// fills three slots: item 3, piastre and item 5.
										if (S_p.LootLink.TowarIndex[Itar] >= 0)
										{
											Tovar  T_p = ConfigPanel.Singleton.TowarListLoad.Tovars[S_p.LootLink.TowarIndex[Itar]];
											ConfigPanel.SetIconTovar(T_p, GoodsOutput[Ita], true);
											GoodsOutput[Ita].gameObject.SetActive(true);
											Ita++;
										}
										else if (S_p.LootLink.TowarIndex[Itar] == -1)
										{//Piastr
											GoodsOutput[Ita].sprite = H_Notify.singletone.Piastr_Icon;
											GoodsOutput[Ita].gameObject.SetActive(true);
											Ita++;
										}
										else if ((S_p.LootLink.TowarIndex[Itar] == -2) && (H_Core.ENABLED_GOLD))
										{//Gold
											GoodsOutput[Ita].sprite = H_Notify.singletone.Gold_Icon;
											GoodsOutput[Ita].gameObject.SetActive(true);
											Ita++;
										}
									}
								}
							}
							else
							{
								// This branch is also taken when LootLink is null, clearing all
								// five loot slots.
								for (int Ita = 0; Ita < 5; Ita++)
                                {
                                    GoodsOutput[Ita].gameObject.SetActive(false);
                                }
							}

                            // The break ends the scan, so no later ship is checked this frame.
                            InfoText.text = IText;
                            break;
                        }
                        else // не возле курсоре , но в прицеле
                        {
                            // This is the same full clearing as for a ship outside the window.
                            InfoText.gameObject.SetActive(false);
                            InfoText_artef.SetActive(false);
                            InfoText_goods.SetActive(false);
                            for (int Ita = 0; Ita < 4; Ita++)
                            {
                                ArtefOutput[Ita].gameObject.SetActive(false);
                            }
                            for (int Ita = 0; Ita < 5; Ita++)
                            {
                                GoodsOutput[Ita].gameObject.SetActive(false);
                            }

                            ArtefOutput[0].gameObject.SetActive(false);
                            ArtefOutput[1].gameObject.SetActive(false);
                            ArtefOutput[2].gameObject.SetActive(false);
                            ArtefOutput[3].gameObject.SetActive(false);

                            GoodsOutput[0].gameObject.SetActive(false);
                            GoodsOutput[1].gameObject.SetActive(false);
                            GoodsOutput[2].gameObject.SetActive(false);
                            GoodsOutput[3].gameObject.SetActive(false);
                            GoodsOutput[4].gameObject.SetActive(false);
                        }
                    }
                    else // не возле курсоре
                    {
                        // A later ship in the array that matches re-shows the panel, so the panel
                        // ends hidden only when no ship matches.
                        InfoText.gameObject.SetActive(false);
                        InfoText_artef.SetActive(false);
                        InfoText_goods.SetActive(false);
                        for (int Ita = 0; Ita < 4; Ita++)
                        {
                            ArtefOutput[Ita].gameObject.SetActive(false);
                        }
                        for (int Ita = 0; Ita < 5; Ita++)
                        {
                            GoodsOutput[Ita].gameObject.SetActive(false);
                        }

                        ArtefOutput[0].gameObject.SetActive(false);
                        ArtefOutput[1].gameObject.SetActive(false);
                        ArtefOutput[2].gameObject.SetActive(false);
                        ArtefOutput[3].gameObject.SetActive(false);

                        GoodsOutput[0].gameObject.SetActive(false);
                        GoodsOutput[1].gameObject.SetActive(false);
                        GoodsOutput[2].gameObject.SetActive(false);
                        GoodsOutput[3].gameObject.SetActive(false);
                        GoodsOutput[4].gameObject.SetActive(false);
                    }
                }
            } // КОНЕЦ цикла корабликов
              // не курсор
            if (!shipFind) // если кораблей не найдено
            {
                // This runs only when every ship is the player's own or inactive.
                InfoText.gameObject.SetActive(false);
                InfoText_artef.SetActive(false);
                InfoText_goods.SetActive(false);
                for (int Ita = 0; Ita < 4; Ita++)
                {
                    ArtefOutput[Ita].gameObject.SetActive(false);
                }
                for (int Ita = 0; Ita < 5; Ita++)
                {
                    GoodsOutput[Ita].gameObject.SetActive(false);
                }

                ArtefOutput[0].gameObject.SetActive(false);
                ArtefOutput[1].gameObject.SetActive(false);
                ArtefOutput[2].gameObject.SetActive(false);
                ArtefOutput[3].gameObject.SetActive(false);
                GoodsOutput[0].gameObject.SetActive(false);
                GoodsOutput[1].gameObject.SetActive(false);
                GoodsOutput[2].gameObject.SetActive(false);
                GoodsOutput[3].gameObject.SetActive(false);
                GoodsOutput[4].gameObject.SetActive(false);
            }
        }
    }
}
