/*
 * Drives the equipment and trade panel. Show_Refresh_Equipment_Universal stores every argument in
 * LAST_ fields, then decides which action buttons are active, lays out the main and perk slots
 * with their icons, and fills the description text. The buy, sell and throw-away handlers run
 * later from those buttons and read the LAST_ fields, not parameters, so
 * Show_Refresh_Equipment_Universal must run for the current selection first. Each handler takes
 * its quantity either from an int argument or from FF_ProgressbarSlider. After changing the
 * inventory, the handlers refresh the list through Refresh_Predlog_List and RecalcMass.
 */
using UnityEngine;
using UnityEngine.UI;
using RENLATIX_RTS_Functions;
using AWE_global;

public partial class ConfigPanel : MonoBehaviour {

	/// <summary>
	/// Con_ values index AllSlots_New, and -1 means no slot is selected. T_ values are the items
	/// shown in those slots, and InList is the item picked in the list. ListClicked marks a call
	/// made from a list click. ListStore, ListTrum and ListStorage tell which list is shown and
	/// gate the buttons. CountOutput is the available quantity and drives both the counter text and
	/// whether the slider stays visible.
	/// </summary>
	public void Show_Refresh_Equipment_Universal(int Con_MP123,int Con_M,int Con_P1,int Con_P2,int Con_P3,Tovar T_MP123,Tovar T_M,
	                                             Tovar T_P1,Tovar T_P2,Tovar T_P3,Tovar InList,
	                                             int Tindx_MP123,int Tindx_M, int Tindx_P1,int Tindx_P2,int Tindx_P3,int Tindx_InList,bool ListClicked,
	                                             bool selectable_M,bool selectable_P1,bool selectable_P2,bool selectable_P3,bool vis_M,bool vis_P1,bool vis_P2,bool vis_P3,
	                                             bool ShowDescribe,bool ShowList,bool RebuildList, SlotType ListFilter,bool ListStore,bool ListTrum,bool ListStorage,int CountOutput,
	                                             Sprite custom_sprite=null,bool showFindOnMap=true) {

	// ЗАПОМИНАЕМ ВСЮ ПЕРЕДАННУЮ С ОКНА ИНФОРМАЦИЮ:
		LAST_Con_MP123=Con_MP123; LAST_Con_M=Con_M; LAST_Con_P1=Con_P1; LAST_Con_P2=Con_P2; LAST_Con_P3=Con_P3;
		// These copies are all that SELL_Selected, BUY_DEFAULT, BUY_PREMIUM and Click_Throw_Away
		// see, so they must match the selection the buttons below are built for.
		LAST_T_MP123=T_MP123; LAST_T_M=T_M; LAST_T_P1=T_P1; LAST_T_P2=T_P2; LAST_T_P3=T_P3; LAST_InList=InList;
		LAST_Tindx_MP123=Tindx_MP123; LAST_Tindx_M=Tindx_M; LAST_Tindx_P1=Tindx_P1; LAST_Tindx_P2=Tindx_P2;
		LAST_Tindx_P3=Tindx_P3; LAST_Tindx_InList=Tindx_InList;
		LAST_selectable_M=selectable_M; LAST_selectable_P1=selectable_P1; LAST_selectable_P2=selectable_P2; LAST_selectable_P3=selectable_P3;
		LAST_vis_M=vis_M; LAST_vis_P1=vis_P1; LAST_vis_P2=vis_P2; LAST_vis_P3=vis_P3;
		LAST_ShowDescribe=ShowDescribe; LAST_ShowList=ShowList; LAST_RebuildList=RebuildList; LAST_ListFilter=ListFilter;
		LAST_ListStore=ListStore; LAST_ListTrum=ListTrum; LAST_ListStorage=ListStorage; LAST_CountOutput=CountOutput;
        LAST_ListClicked = ListClicked;


        // showFindOnMap defaults to true, so callers that omit it get the mobile find-on-map
        // button.
        NEW_UI_aditional.singletne.UI_slot_Functions_FF_show_on_map_mobile.SetActive(showFindOnMap);

        NEW_UI_aditional.singletne.UI_slot_details.SetActive(ShowDescribe);
        NEW_UI_aditional.singletne.UI_slot_details_BG.SetActive(ShowDescribe);

        // The progress bar starts hidden and is switched on below only when an action that needs a
        // quantity becomes visible.
        NEW_UI_aditional.singletne.UI_slot_predlog.SetActive(false);
        NEW_UI_aditional.singletne.FF_PANEL.SetActive(true);

		NEW_UI_aditional.singletne.FF_Progressbar.SetActive(false);
        Close_In_describe.SetActive(false);

    // Логика кнопок FF
		bool show_FF_Unequip=false;
		// Unequip needs a call that is not a list click, an item in a real slot and no list pick.
		// The listed SlotType filters never offer it.
		if(!ListClicked && T_MP123!=null && Con_MP123!=-1 && InList==null && ListFilter!=SlotType.Case_color && ListFilter!=SlotType.SHIP && ListFilter!=SlotType.decor_aura && ListFilter!=SlotType.decor_bort && ListFilter!=SlotType.decor_nose && ListFilter!=SlotType.decor_patch && ListFilter!=SlotType.decor_water && ListFilter!=SlotType.Flag && ListFilter!=SlotType.Fraction && ListFilter!=SlotType.Herb) {
			// Either the slot allows changes anywhere or the town reconfig service is active.
			if(AllSlots_New[Con_MP123].CanBeEquipedAnywhere || Events.InTown_serv_reconfig)
				show_FF_Unequip=true;
		}
		NEW_UI_aditional.singletne.FF_Unequip.SetActive(show_FF_Unequip);


		bool show_FF_Equip=false;
		// Equip needs no trum/storage/market panel open, a non-shop list click on a different item
		// than the one in the slot, and a valid list index.
		if(!NEW_UI_aditional.singletne.UI_trum_storage_market.activeSelf && !ListStore && ListClicked && InList!=null
		    && InList!=T_MP123 && Tindx_InList>=0) {
			// The reconfig service alone is enough, even with no slot selected. The -1 test keeps
			// AllSlots_New from being indexed with -1.
			if((Con_MP123!=-1 && AllSlots_New[Con_MP123].CanBeEquipedAnywhere) || Events.InTown_serv_reconfig) {
				show_FF_Equip=true;
			}
		}
		NEW_UI_aditional.singletne.FF_Equip.SetActive(show_FF_Equip);

		bool show_FF_ThrowAway=false;
		// Items flagged _CantThrowAway and the Team_ filters never get a throw-away button.
		if(!ListStore && ListClicked && ListFilter!=SlotType.Team_Abordage && ListFilter!=SlotType.Team_Canon && ListFilter!=SlotType.Team_Parus && ListFilter!=SlotType.Team_wunded && InList!=null && !InList._CantThrowAway) {
			show_FF_ThrowAway=true;
		}
		// Inside a town, throwing away is kept only for the ListTrum list.
		if(Events.InTown && !ListTrum)
			show_FF_ThrowAway=false;
		NEW_UI_aditional.singletne.FF_ThrowAway.SetActive(show_FF_ThrowAway);
		if(show_FF_ThrowAway)
			NEW_UI_aditional.singletne.FF_Progressbar.SetActive(true);


		// Buy and premium buy are tested independently, so an item can offer both at once.
		bool show_FF_Buy=false; bool show_FF_Buy_PREM=false;
		if(ListClicked && ListStore && InList!=null) {
			// A piastre price above zero or at least one item-price entry in _Price_TOW enables
			// the normal buy.
			if(InList._Price.Get()>0 || InList._Price_TOW.Length>=1) show_FF_Buy=true;
			if(InList._Price_Premium.Get()>0) show_FF_Buy_PREM=true;
		}
		// Outside the tutorial, the buy buttons follow the flags directly.
		if(!TUT.TUT_enabled) {
			NEW_UI_aditional.singletne.FF_BuySimple.SetActive(show_FF_Buy);
			NEW_UI_aditional.singletne.FF_BuyPremium.SetActive(show_FF_Buy_PREM);
			if(show_FF_Buy || show_FF_Buy_PREM) NEW_UI_aditional.singletne.FF_Progressbar.SetActive(true);
		} else {
			// While the tutorial runs, buying stays possible only with no list item, or for the
			// exact _SysIndex and TUT.proc pairs tested here. Every other item gets both buy
			// buttons hidden.
			if(InList==null || (InList._SysIndex==18 && TUT.proc==95) || (InList._SysIndex==254 && TUT.proc==97)) {
				NEW_UI_aditional.singletne.FF_BuySimple.SetActive(show_FF_Buy);
				NEW_UI_aditional.singletne.FF_BuyPremium.SetActive(show_FF_Buy_PREM);
				if(show_FF_Buy || show_FF_Buy_PREM) NEW_UI_aditional.singletne.FF_Progressbar.SetActive(true);
			} else {
				NEW_UI_aditional.singletne.FF_BuySimple.SetActive(false);
				NEW_UI_aditional.singletne.FF_BuyPremium.SetActive(false);
			}
		}


		bool show_FF_Sell=false;
		// Selling needs the market service, a non-shop list, a nonzero CountOutput and a sell
		// price above zero.
		if(Events.InTown_serv_market && !ListStore && ListClicked && ListFilter!=SlotType.Team_Abordage && ListFilter!=SlotType.Team_Canon && ListFilter!=SlotType.Team_Parus && ListFilter!=SlotType.Team_wunded && CountOutput!=0 && InList!=null && InList._Price_SELL.Get()>0) {
			show_FF_Sell=true;
		}
		// When both selling and throwing away qualify, only the sell button is shown.
		// show_FF_ThrowAway stays true, though, and still counts in the final progress-bar check.
		if(show_FF_Sell && show_FF_ThrowAway) {
			NEW_UI_aditional.singletne.FF_ThrowAway.SetActive(false);
		}
		NEW_UI_aditional.singletne.FF_Sell.SetActive(show_FF_Sell);
		if(show_FF_Sell)
			NEW_UI_aditional.singletne.FF_Progressbar.SetActive(true);


		bool show_FF_ToStorage=false;
		// Moving to storage needs the storage service, the ListTrum list (not storage or shop),
		// the trum/storage/market panel open, a throwable item, and none of the excluded filters.
		if(Events.InTown_serv_storage && !ListStore && !ListStorage && ListTrum && ListClicked && InList!=null && !InList._CantThrowAway && NEW_UI_aditional.singletne.UI_trum_storage_market.activeSelf && ListFilter!=SlotType.Team_Abordage && ListFilter!=SlotType.Team_Canon && ListFilter!=SlotType.Team_Parus && ListFilter!=SlotType.Team_wunded && ListFilter!=SlotType.SHIP && ListFilter!=SlotType.decor_aura && ListFilter!=SlotType.decor_bort && ListFilter!=SlotType.decor_nose && ListFilter!=SlotType.decor_patch && ListFilter!=SlotType.decor_water && ListFilter!=SlotType.Flag && ListFilter!=SlotType.Fraction && ListFilter!=SlotType.Herb && ListFilter!=SlotType.Case_color && ListFilter!=SlotType.Officer_Abordage && ListFilter!=SlotType.Officer_Canon && ListFilter!=SlotType.Officer_Parus) {
			show_FF_ToStorage=true;
		}
		NEW_UI_aditional.singletne.FF_ToStorage.SetActive(show_FF_ToStorage);
		if(show_FF_ToStorage)
			NEW_UI_aditional.singletne.FF_Progressbar.SetActive(true);


		bool show_FF_ToShip=false;
		// Mirrors the storage rule for the ListStorage list but skips the _CantThrowAway check.
		if(Events.InTown_serv_storage && !ListStore && !ListTrum && ListStorage && ListClicked && InList!=null && NEW_UI_aditional.singletne.UI_trum_storage_market.activeSelf && ListFilter!=SlotType.Team_Abordage && ListFilter!=SlotType.Team_Canon && ListFilter!=SlotType.Team_Parus && ListFilter!=SlotType.Team_wunded && ListFilter!=SlotType.SHIP && ListFilter!=SlotType.decor_aura && ListFilter!=SlotType.decor_bort && ListFilter!=SlotType.decor_nose && ListFilter!=SlotType.decor_patch && ListFilter!=SlotType.decor_water && ListFilter!=SlotType.Flag && ListFilter!=SlotType.Fraction && ListFilter!=SlotType.Herb && ListFilter!=SlotType.Case_color && ListFilter!=SlotType.Officer_Abordage && ListFilter!=SlotType.Officer_Canon && ListFilter!=SlotType.Officer_Parus) {
			show_FF_ToShip=true;
		}
		NEW_UI_aditional.singletne.FF_ToShip.SetActive(show_FF_ToShip);
		if(show_FF_ToShip)
			NEW_UI_aditional.singletne.FF_Progressbar.SetActive(true);


		// The null check covers a scene where this button is not assigned. It shows only while the
		// journal is open with Goods_ShowType 1.
		if(NEW_UI_aditional.singletne.UI_slot_Functions_FF_show_on_map!=null) {
			NEW_UI_aditional.singletne.UI_slot_Functions_FF_show_on_map.SetActive(NEW_UI_aditional.singletne.UI_Journal.activeSelf && Journal.singletone.Goods_ShowType==1);
		}


	// Логика отображения окна МЕХАНИКА + ДОПКИ
		Selector_M.SetActive(false);
		// A perk selector lights when its slot index equals the selected one. The main selector is
		// always off.
		Selector_P1.SetActive(LAST_Con_MP123==LAST_Con_P1);
		Selector_P2.SetActive(LAST_Con_MP123==LAST_Con_P2);
		Selector_P3.SetActive(LAST_Con_MP123==LAST_Con_P3);

		MainSlotAll.SetActive(vis_M);
		PerkSlotsAllToHideOrShow[0].SetActive(vis_P1);
		PerkSlotsAllToHideOrShow[1].SetActive(vis_P2);
		PerkSlotsAllToHideOrShow[2].SetActive(vis_P3);

	// Логика отображения окна ОПИСАНИЯ
		Close_In_describe.SetActive(false);
		// The description block is reset to this position on every refresh.
		SlotDescribe.transform.position=new Vector3(100,0,0);
		// Layout by visible slots: main only puts y at -86; main plus P1 or P2 without P3 puts y
		// at -56.9; no main with any perk puts y at -17. Other combinations keep the previous
		// position.
		if(vis_M && !vis_P1 && !vis_P2 && !vis_P3) {
			SlotPositionCalibration.localPosition=new Vector3(-372.5f,-86,0);
		}
		if(vis_M) {
			if(vis_P1 || vis_P2) {
				if(!vis_P3) {
					SlotPositionCalibration.localPosition=new Vector3(-372.5f,-56.9f,0);
				}
			}
		}
		if(!vis_M) {
			if(vis_P1 || vis_P2 || vis_P3) {
				SlotPositionCalibration.localPosition=new Vector3(-372.5f,-17,0);
			}
		}

        // Если слот запрещено менять в порту и в таверне (как начальный Пирог)
        bool CanBeEquipedHere=(Con_MP123==-1 || (Con_MP123!=-1 && AllSlots_New[Con_MP123].CanBeEquipedAnywhere) || Events.InTown_serv_reconfig);
        // Child 1 of each slot is switched on when the slot cannot be changed here, and child 0
        // holds the icon Image. With no slot selected, CanBeEquipedHere is true, so child 1 stays
        // off.
        MainSlotAll.transform.GetChild(1).gameObject.SetActive(!CanBeEquipedHere); //К сожалению, именно такая архитектура слотов
        PerkSlotsAllToHideOrShow[0].transform.GetChild(1).gameObject.SetActive(!CanBeEquipedHere);
        PerkSlotsAllToHideOrShow[1].transform.GetChild(1).gameObject.SetActive(!CanBeEquipedHere);
        PerkSlotsAllToHideOrShow[2].transform.GetChild(1).gameObject.SetActive(!CanBeEquipedHere);

        // FF_NoReconfig appears only when neither equip nor unequip is offered and the selected
        // slot forbids changes here.
        NEW_UI_aditional.singletne.FF_NoReconfig.SetActive(!show_FF_Unequip && !show_FF_Equip && !CanBeEquipedHere && Con_MP123!=-1 && !AllSlots_New[Con_MP123].CanBeEquipedAnywhere);

        // Zero or one leaves the counter blank. For example, 5 shows "5".
        if(CountOutput<=1)	Tov_Count.text=string.Empty;
		else 				Tov_Count.text=CountOutput.ToString();


		// Main icon priority: T_M first, then T_MP123 only when Tindx_MP123 is -1, then InList
		// when LAST_Con_M is -1, otherwise NullSprite. Fraction and Flag scale to 0.72, and the
		// colour and decor types scale to 0.8 except in the T_M branch. A non-null custom_sprite
		// replaces the SetIconTovar result.
		if(vis_M) {
			if(!MainSlotAll.activeSelf) MainSlotAll.SetActive(true);
			if(T_M!=null) {
				if(T_M._Type==SlotType.Fraction || T_M._Type==SlotType.Flag) {
					MainSlotAll.transform.GetChild(0).localScale=new Vector3(0.72f,0.72f,0.72f);
				} else {
					MainSlotAll.transform.GetChild(0).localScale=new Vector3(1,1,1);
				}
				if(custom_sprite==null) {
					SetIconTovar(T_M,MainSlotAll.transform.GetChild(0).GetComponent<Image>(),true);
				} else {
					MainSlotAll.transform.GetChild(0).GetComponent<Image>().sprite=custom_sprite;
				}
			} else {
				if(T_MP123!=null && Tindx_MP123==-1) {
					if(T_MP123._Type==SlotType.Fraction || T_MP123._Type==SlotType.Flag) {
						MainSlotAll.transform.GetChild(0).localScale=new Vector3(0.72f,0.72f,0.72f);
					} else if(T_MP123._Type==SlotType.Case_color || T_MP123._Type==SlotType.decor_aura || T_MP123._Type==SlotType.decor_bort || T_MP123._Type==SlotType.decor_nose || T_MP123._Type==SlotType.decor_water || T_MP123._Type==SlotType.decor_patch) {
						MainSlotAll.transform.GetChild(0).localScale=new Vector3(0.8f,0.8f,0.8f);
					} else {
						MainSlotAll.transform.GetChild(0).localScale=new Vector3(1,1,1);
					}
					if(custom_sprite==null) {
						SetIconTovar(T_MP123,MainSlotAll.transform.GetChild(0).GetComponent<Image>(),true);
					} else {
						MainSlotAll.transform.GetChild(0).GetComponent<Image>().sprite=custom_sprite;
					}
				} else {
					if(InList!=null && LAST_Con_M==-1) {
						if(InList._Type==SlotType.Fraction || InList._Type==SlotType.Flag) {
							MainSlotAll.transform.GetChild(0).localScale=new Vector3(0.72f,0.72f,0.72f);
						} else if(InList._Type==SlotType.Case_color || InList._Type==SlotType.decor_aura || InList._Type==SlotType.decor_bort || InList._Type==SlotType.decor_nose || InList._Type==SlotType.decor_water || InList._Type==SlotType.decor_patch) {
							MainSlotAll.transform.GetChild(0).localScale=new Vector3(0.8f,0.8f,0.8f);
						} else {
							MainSlotAll.transform.GetChild(0).localScale=new Vector3(1,1,1);
						}
						if(custom_sprite==null) {
							SetIconTovar(InList,MainSlotAll.transform.GetChild(0).GetComponent<Image>(),true);
						} else {
							MainSlotAll.transform.GetChild(0).GetComponent<Image>().sprite=custom_sprite;
						}
					} else MainSlotAll.transform.GetChild(0).GetComponent<Image>().sprite=NullSprite;
				}
			}
		} else {
			MainSlotAll.SetActive(false);
		}
		// Perk slots ignore custom_sprite and fall back to NullSprite when empty. A slot that is
		// not visible is hidden.
		if(vis_P1) {
			if(!PerkSlotsAllToHideOrShow[0].activeSelf) PerkSlotsAllToHideOrShow[0].SetActive(true);
			if(T_P1!=null) {
				SetIconTovar(T_P1,PerkSlotsAllToHideOrShow[0].transform.GetChild(0).GetComponent<Image>(),true);
			} else PerkSlotsAllToHideOrShow[0].transform.GetChild(0).GetComponent<Image>().sprite=NullSprite;
		} else {
			PerkSlotsAllToHideOrShow[0].SetActive(false);
		}
		if(vis_P2) {
			if(!PerkSlotsAllToHideOrShow[1].activeSelf) PerkSlotsAllToHideOrShow[1].SetActive(true);
			if(T_P2!=null) {
				SetIconTovar(T_P2,PerkSlotsAllToHideOrShow[1].transform.GetChild(0).GetComponent<Image>(),true);
			} else PerkSlotsAllToHideOrShow[1].transform.GetChild(0).GetComponent<Image>().sprite=NullSprite;
		} else {
			PerkSlotsAllToHideOrShow[1].SetActive(false);
		}
		if(vis_P3) {
			if(!PerkSlotsAllToHideOrShow[2].activeSelf) PerkSlotsAllToHideOrShow[2].SetActive(true);
			if(T_P3!=null) {
				SetIconTovar(T_P3,PerkSlotsAllToHideOrShow[2].transform.GetChild(0).GetComponent<Image>(),true);
			} else PerkSlotsAllToHideOrShow[2].transform.GetChild(0).GetComponent<Image>().sprite=NullSprite;
		} else {
			PerkSlotsAllToHideOrShow[2].SetActive(false);
		}

// ИНФОРМАЦИЯ
		Describe.text=string.Empty;

		// The description comes from the slot item, falls back to the list item, and a list click
		// always switches to the list item. Example: the slot holds A and B is clicked in the
		// list, so B is described.
		desc_CURRENT=T_MP123;
		if(desc_CURRENT==null) desc_CURRENT=InList;
		if(ListClicked && InList!=null)  desc_CURRENT=InList;

		if(desc_CURRENT!=null) {
			// In the localized text, '#' becomes a newline and each brace pair becomes a colour
			// tag. So "{Speed}#+5" shows a coloured "Speed" with "+5" on the next line.
			string s=H_Localization.GetTextLang(desc_CURRENT._Desc,string.Empty).Replace("#","\n");
			s=s.Replace("{","<color=#ff6400ff>");
			s=s.Replace("}","</color>");
			Describe.text=s; 
		}

		if(desc_CURRENT!=null) {
			// Runs only when something is being described. It fills DescName and the Singleton
			// description fields by reference.
			Singleton.GenerateDescription_NEW(ref DescName,ref Singleton.DescribeParam_title,ref Singleton.DescribeParam_1,true,true,true,true,true,true,true,true,true,true,true);
		}


		// The list is rebuilt only on request, with InList passed so it can keep that item.
		if(RebuildList) Refresh_Predlog_List(InList);

		// Runs last, so it overrides every earlier activation. With one item or none there is
		// nothing to choose, and the slider is hidden.
		if(show_FF_Buy_PREM || show_FF_Buy || show_FF_Sell || show_FF_ThrowAway || show_FF_ToStorage || show_FF_ToShip) {
			if(CountOutput<=1) NEW_UI_aditional.singletne.FF_Progressbar.SetActive(false);
		}
	}


	/// <summary>
	/// Sells amount units. For _SysIndex 353 outside map number 3, each unit pays a flat 120.
	/// Otherwise the sell price times InTown_serv_OFFER is rounded per unit, then multiplied.
	/// Example: price 10 and offer 0.75 give 7.5, which rounds to 8, so 3 units pay 24.
	/// </summary>
	public void SELL_Selected(int amount) {
		// Сбыт трофеев
        if (PredlogItem.CURRENT._SysIndex == 353 && SavesManager.Profile.map.currentMapNumber!=3)
            profile.ChangePiastres(120 * amount, true);
        else
            profile.ChangePiastres(Mathf.RoundToInt(PredlogItem.CURRENT._Price_SELL.Get() * Events.InTown_serv_OFFER) * amount, true);

		// With no recorded list item, PredlogItem.CURRENT is adopted and marked as a list click,
		// so the inventory update below runs.
		if(LAST_InList==null) {
			LAST_InList=PredlogItem.CURRENT;
			LAST_ListClicked=true;
		}

		if(LAST_ListClicked && LAST_InList!=null) {
			H_Sound_Music.PlayClipAt(BuySound,Vector3.zero,0.6f,3,25);

			H_Notify.AddNotify(GetIconTovar(LAST_InList),5,false,"-"+amount.ToString(),LAST_InList.NeedRotateIcon);
			// Only items of SlotType.NONE add to the totalTrade statistic.
			if(LAST_InList._Type==SlotType.NONE)
				SavesManager.Statictics.totalTrade+=Mathf.RoundToInt(amount);

			// Stock is taken from the town storage by Town_Event.SaveIndex when the storage list
			// is shown and a town event exists. Otherwise it comes from index 0.
			if(LAST_ListStorage && Events.Town_Event!=null) 	profile.DecTowarUNIVERSAL(LAST_InList._SysIndex,amount,Events.Town_Event.SaveIndex);
                                                            else profile.DecTowarUNIVERSAL(LAST_InList._SysIndex,amount,0);

			Refresh_Predlog_List(LAST_InList);
			RecalcMass();
		}
	}
    /// <summary>
    /// Removes value units from index 0. Call_Universal_Counter always runs, even when nothing was
    /// removed, and it gets the count recorded at the last refresh.
    /// </summary>
    public void Click_Throw_Away (int value) {
        if (LAST_ListClicked && LAST_InList != null) {
            profile.DecTowarUNIVERSAL(LAST_InList._SysIndex, value, 0);
            Refresh_Predlog_List(LAST_InList);
            RecalcMass();
        }
        Call_Universal_Counter(LAST_CountOutput);
    }
    /// <summary>
    /// Checks every item-price entry first: owned count against per-unit need times value. It stops
    /// at the first shortfall. Example: 3 per unit for 4 units needs 12, so owning 10 fails and
    /// shows the message.
    /// </summary>
    public void BUY_DEFAULT(int value) {
        bool ENOUGH=true;
        if(LAST_InList._Price_TOW.Length>0) {
            for(int i=0;i<LAST_InList._Price_TOW.Length;i++) {
                int p=profile.GetTowarCountUNIVERSAL(LAST_InList._Price_TOW[i]._SysIndex,0);
                int p2=LAST_InList._Price_TOW_cnt[i].Get()*value;
                if (p<p2) { ENOUGH=false; break; }
            }
        }
        if (!ENOUGH) {
            H_Message.ShowMessage("Not_enought_mtrl","ok");
        } else if (profile.IsEnoughPiastres(Mathf.RoundToInt(PredlogItem.CURRENT._Price.Get()*Events.InTown_serv_OFFER*value))) { // Покупка за пиастры
            // The piastre cost is rounded once over the whole amount, not per unit as in selling.
            // Example: 10 times 0.75 times 3 gives 22.5, which rounds to 22.
            profile.ChangePiastres(-Mathf.RoundToInt(PredlogItem.CURRENT._Price.Get()*Events.InTown_serv_OFFER*value),true);
            // Each item-price entry is deducted from index 0 with its own negative notification.
            for(int i=0;i<LAST_InList._Price_TOW_cnt.Length;i++) {
                Tovar T=LAST_InList._Price_TOW[i];
                profile.DecTowarUNIVERSAL(T._SysIndex,LAST_InList._Price_TOW_cnt[i].Get()*value,0);
                H_Notify.AddNotify(GetIconTovar(T),5,false,"-"+Mathf.RoundToInt(LAST_InList._Price_TOW_cnt[i].Get()*value).ToString()+" ",false,true);
            }
            // The bought units go to index 0. The fourth argument is false only for ships.
            profile.AddTovarUNIVERSAL(LAST_InList._SysIndex,value,0,(LAST_InList._Type==SlotType.SHIP)?false:true,true);
            H_Notify.AddNotify(GetIconTovar(LAST_InList),5,false,"+"+value.ToString()+" ",LAST_InList.NeedRotateIcon,false,true);
            // For these types the list is rebuilt with no selected item. Other types keep the
            // current list.
            if(LAST_InList._Type==SlotType.SHIP || LAST_InList._Type==SlotType.Fraction || LAST_InList._Type==SlotType.Flag || LAST_InList._Type==SlotType.Herb || LAST_InList._Type==SlotType.Case_color || LAST_InList._Type==SlotType.decor_aura || LAST_InList._Type==SlotType.decor_water || LAST_InList._Type==SlotType.decor_patch || LAST_InList._Type==SlotType.decor_nose || LAST_InList._Type==SlotType.decor_bort)
                Refresh_Predlog_List(null);
            Counter_On_Change();
            RecalcMass();
            H_Sound_Music.PlayClipAt(BuySound,Vector3.zero,0.6f,3,25);
        }
    }
	/// <summary>
	/// Slider version of selling. The quantity is the rounded slider value, and the payout rules
	/// match SELL_Selected(int). It needs a recorded list click, has no fallback to
	/// PredlogItem.CURRENT, and sends no notification.
	/// </summary>
	public void SELL_Selected() {
        if (LAST_ListClicked && LAST_InList != null) {
            if (PredlogItem.CURRENT._SysIndex == 353 && SavesManager.Profile.map.currentMapNumber!=3)
                profile.ChangePiastres(120*Mathf.RoundToInt(NEW_UI_aditional.singletne.FF_ProgressbarSlider.value), true);
            else
		        profile.ChangePiastres(Mathf.RoundToInt(PredlogItem.CURRENT._Price_SELL.Get() * Events.InTown_serv_OFFER)*Mathf.RoundToInt(NEW_UI_aditional.singletne.FF_ProgressbarSlider.value),true);

			H_Sound_Music.PlayClipAt(BuySound,Vector3.zero,0.6f,3,25);
			if(LAST_InList._Type==SlotType.NONE)
				SavesManager.Statictics.totalTrade+=Mathf.RoundToInt(NEW_UI_aditional.singletne.FF_ProgressbarSlider.value);
			if(LAST_ListStorage && Events.Town_Event!=null) 	profile.DecTowarUNIVERSAL(LAST_InList._SysIndex,Mathf.RoundToInt(NEW_UI_aditional.singletne.FF_ProgressbarSlider.value),Events.Town_Event.SaveIndex);
			                                                else profile.DecTowarUNIVERSAL(LAST_InList._SysIndex,Mathf.RoundToInt(NEW_UI_aditional.singletne.FF_ProgressbarSlider.value),0);

			Refresh_Predlog_List(LAST_InList);
			RecalcMass();
		}
	}
	/// <summary>
	/// Slider version of BUY_DEFAULT. The item-price need uses the rounded slider value, but the
	/// piastre cost multiplies the raw slider value before rounding the total.
	/// </summary>
	public void BUY_DEFAULT() {
        bool ENOUGH=true;
		if(LAST_InList._Price_TOW.Length>0) {
			for(int i=0;i<LAST_InList._Price_TOW.Length;i++) {
				int p=profile.GetTowarCountUNIVERSAL(LAST_InList._Price_TOW[i]._SysIndex,0);
				int p2=LAST_InList._Price_TOW_cnt[i].Get()*Mathf.RoundToInt(NEW_UI_aditional.singletne.FF_ProgressbarSlider.value);
				if(p<p2) { ENOUGH=false; break; }
			}
		}
		if(!ENOUGH) {
			H_Message.ShowMessage("Not_enought_mtrl","ok");
		} else if(profile.IsEnoughPiastres(Mathf.RoundToInt(PredlogItem.CURRENT._Price.Get()*Events.InTown_serv_OFFER*NEW_UI_aditional.singletne.FF_ProgressbarSlider.value))) { // Покупка за пиастры
			profile.ChangePiastres(-Mathf.RoundToInt(PredlogItem.CURRENT._Price.Get()*Events.InTown_serv_OFFER*NEW_UI_aditional.singletne.FF_ProgressbarSlider.value),true);
			for(int i=0;i<LAST_InList._Price_TOW_cnt.Length;i++) {
				profile.DecTowarUNIVERSAL(LAST_InList._Price_TOW[i]._SysIndex,LAST_InList._Price_TOW_cnt[i].Get()*Mathf.RoundToInt(NEW_UI_aditional.singletne.FF_ProgressbarSlider.value),0);
				H_Notify.AddNotify(GetIconTovar(LAST_InList._Price_TOW[i]),5,false,"-"+Mathf.RoundToInt(LAST_InList._Price_TOW_cnt[i].Get()*NEW_UI_aditional.singletne.FF_ProgressbarSlider.value).ToString()+" ",false,true);
			}
			profile.AddTovarUNIVERSAL(LAST_InList._SysIndex,Mathf.RoundToInt(NEW_UI_aditional.singletne.FF_ProgressbarSlider.value),0,(LAST_InList._Type==SlotType.SHIP)?false:true,true);
			H_Notify.AddNotify(GetIconTovar(LAST_InList),5,false,"+"+Mathf.RoundToInt(NEW_UI_aditional.singletne.FF_ProgressbarSlider.value).ToString()+" ",false,false,true);
			if(LAST_InList._Type==SlotType.SHIP || LAST_InList._Type==SlotType.Fraction || LAST_InList._Type==SlotType.Flag || LAST_InList._Type==SlotType.Herb || LAST_InList._Type==SlotType.Case_color || LAST_InList._Type==SlotType.decor_aura || LAST_InList._Type==SlotType.decor_water || LAST_InList._Type==SlotType.decor_patch || LAST_InList._Type==SlotType.decor_nose || LAST_InList._Type==SlotType.decor_bort)
				Refresh_Predlog_List(null);
			Counter_On_Change();
			RecalcMass();
			H_Sound_Music.PlayClipAt(BuySound,Vector3.zero,0.6f,3,25);
		}
	}

	/// <summary>
	/// Gold cost is the premium price times the rounded slider quantity, checked before charging.
	/// Item prices and InTown_serv_OFFER play no part here. A ship purchase closes the dialog
	/// through HideEquipmentDialog.
	/// </summary>
	public void BUY_PREMIUM() {
		if(profile.IsEnoughGold(Mathf.RoundToInt(LAST_InList._Price_Premium.Get()*Mathf.RoundToInt(NEW_UI_aditional.singletne.FF_ProgressbarSlider.value)))) {
			profile.ChangeGold(-Mathf.RoundToInt(LAST_InList._Price_Premium.Get()*Mathf.RoundToInt(NEW_UI_aditional.singletne.FF_ProgressbarSlider.value)));
			profile.AddTovarUNIVERSAL(LAST_InList._SysIndex,Mathf.RoundToInt(NEW_UI_aditional.singletne.FF_ProgressbarSlider.value),0,(LAST_InList._Type==SlotType.SHIP)?false:true,true);
			H_Notify.AddNotify(GetIconTovar(LAST_InList),5,false,"+"+Mathf.RoundToInt(NEW_UI_aditional.singletne.FF_ProgressbarSlider.value).ToString()+" ",false,false,true);
			if(LAST_InList._Type==SlotType.SHIP) // Если статус - корабль, тогда закрываем ДАННОЕ окно (сетап-окно тоже)
				HideEquipmentDialog();
			H_Sound_Music.PlayClipAt(BuySound,Vector3.zero,0.6f,3,25);
			Counter_On_Change();
			RecalcMass();
		}
	}
}
