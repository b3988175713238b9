/*
 * A mobile dialog comparing a crewman with the next rank up, and spending XP points to upgrade.
 * Show clones both crewman views into avatar holders and builds one stat row per stat from the
 * config tables for each rank. UpgradeButtonClick spends the points and swaps one inventory item
 * for the other. Closing by any route runs OnDisable, which destroys the clones and rows and
 * reports through the callback whether an upgrade took place.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UpgradeCrewmanWindowMobile : BaseMonoBehaviour
{
	[SerializeField] RectTransform avatarPos1;
	[SerializeField] RectTransform avatarPos2;
	[SerializeField] Text avatarText1;
	[SerializeField] Text avatarText2;
	[SerializeField] Text xpPointsCountText;
	[SerializeField] RectTransform statsPanel;
	[SerializeField] CrewmanUpgradeStatsPanelMobile statPanelPrefab;

	CrewmanShipMobile crewman1;
	CrewmanShipMobile crewman2;

	CrewmanShipMobile.States origState;
	Action<bool> onCloseAction;

	bool wasUpgrade;

	public void Show(CrewmanShipMobile crewmanOrig1, CrewmanShipMobile crewmanOrig2, Action<bool> onCloseAction = null)
	{
		// clone crewmans
		origState = crewmanOrig1.State;
		// Clones are shown rather than the originals, so the originals keep their parent, state
		// and controls, and the clones can simply be destroyed on close.
		crewman1 = Instantiate(crewmanOrig1);
		crewman1.gameObject.SetActive(true);
		crewman1.State = CrewmanShipMobile.States.Upgrading;
		crewman2 = Instantiate(crewmanOrig2);
		crewman2.gameObject.SetActive(true);
		crewman2.State = CrewmanShipMobile.States.Upgrading;

		crewman1.HideControls();
		crewman2.HideControls();
		crewman1.RectTransform.MakeNonInteractable(disableTransitions: true);
		crewman2.RectTransform.MakeNonInteractable(disableTransitions: true);
		crewman1.ShowRank = crewman2.ShowRank = true;
		crewman1.RectTransform.anchoredPosition = crewman2.RectTransform.anchoredPosition = Vector2.zero;

		// position
		crewman1.transform.SetParent(avatarPos1, false);
		crewman2.transform.SetParent(avatarPos2, false);

		// upgrade points
		xpPointsCountText.text = crewman1.XpPointsForUpgrade.ToString();

		this.onCloseAction = onCloseAction;

		// stats
		Tovar t1 = SingletonMonoBehaviour<ConfigTeamMobile>.Instance.ParuTovars[crewman1.Rank - 1];
		Tovar t2 = SingletonMonoBehaviour<ConfigTeamMobile>.Instance.ParuTovars[crewman2.Rank - 1];
		Tovar t3 = SingletonMonoBehaviour<ConfigTeamMobile>.Instance.AboardTovars[crewman1.Rank - 1];
		Tovar t4 = SingletonMonoBehaviour<ConfigTeamMobile>.Instance.AboardTovars[crewman2.Rank - 1];
		Tovar t5 = SingletonMonoBehaviour<ConfigTeamMobile>.Instance.CanonTovars[crewman1.Rank - 1];
		Tovar t6 = SingletonMonoBehaviour<ConfigTeamMobile>.Instance.CanonTovars[crewman2.Rank - 1];

		avatarText1.text = H_Localization.GetTextLang(t1._ID, string.Empty);
		avatarText2.text = H_Localization.GetTextLang(t2._ID, string.Empty);

		Dictionary<string, KeyValuePair<int, int>> dict = new Dictionary<string, KeyValuePair<int, int>>
		{
			{ "efficiency_sail", new KeyValuePair<int, int>(t1._TeamXP, t2._TeamXP) },
			{ "efficiency_case", new KeyValuePair<int, int>(t5._TeamXP, t6._TeamXP) },
			{ "_ParuHP", new KeyValuePair<int, int>(t1._ParuHP, t2._ParuHP) },
			{ "_TeamHP", new KeyValuePair<int, int>(t3._TeamHP, t4._TeamHP) },
			{ "_CaseHP", new KeyValuePair<int, int>(t5._CaseHP, t6._CaseHP) },
		};
		CrewmanUpgradeStatsPanelMobile statPanel = null;
		foreach (var item in dict)
		{
			statPanel = Instantiate(statPanelPrefab);
			statPanel.transform.SetParent(statsPanel, false);
			// Each row gets the first crewman's value and the difference to the second. For
			// example, _ParuHP 50 and 70 gives a row of 50 with a change of 20.
			statPanel.Set(H_Localization.GetTextLang(item.Key, string.Empty), item.Value.Key, item.Value.Value - item.Value.Key);
		}

		gameObject.SetActive(true);
	}

	void OnEnable()
	{
		// Registers a back action that just hides the window, so OnDisable still does the cleanup
		// and callback.
		ConfigPanel.Singleton.PushBackActionMobile(() =>
		{
			gameObject.SetActive(false);
		});
	}

	void OnDisable()
	{
		Destroy(crewman1.gameObject);
		Destroy(crewman2.gameObject);

		// Destroy only takes effect after the frame, so the children stay in place and indexing by
		// i reaches each row.
		for (int i = 0; i < statsPanel.childCount; i++)
		{
			Destroy(statsPanel.GetChild(i).gameObject);
		}

		if (onCloseAction != null)
		{
			// wasUpgrade is reported and then reset, so a later close without an upgrade reports
			// false.
			onCloseAction(wasUpgrade);
		}
		wasUpgrade = false;
	}

	public void UpgradeButtonClick()
	{
		// The XP points are deducted and saved at once, before the inventory swap below.
		SavesManager.Profile.ChangeXpPoints(-crewman1.XpPointsForUpgrade, save: true);

		int index1 = -1;
		int index2 = -1;
		switch (origState)
		{
			case CrewmanShipMobile.States.Paru:
				index1 = SingletonMonoBehaviour<ConfigTeamMobile>.Instance.ParuIndexes[crewman1.Rank - 1];
				index2 = SingletonMonoBehaviour<ConfigTeamMobile>.Instance.ParuIndexes[crewman2.Rank - 1];
				break;
			case CrewmanShipMobile.States.Aboard:
				index1 = SingletonMonoBehaviour<ConfigTeamMobile>.Instance.AboardIndexes[crewman1.Rank - 1];
				index2 = SingletonMonoBehaviour<ConfigTeamMobile>.Instance.AboardIndexes[crewman2.Rank - 1];
				break;
			case CrewmanShipMobile.States.Canon:
				index1 = SingletonMonoBehaviour<ConfigTeamMobile>.Instance.CanonIndexes[crewman1.Rank - 1];
				index2 = SingletonMonoBehaviour<ConfigTeamMobile>.Instance.CanonIndexes[crewman2.Rank - 1];
				break;
		}
		// One of the first crewman's items is removed and one of the second's added, taken from
		// the Paru, Aboard or Canon table according to the original state. Any other state leaves
		// both indexes at -1.
		SavesManager.Profile.DecTowarUNIVERSAL(index1, 1, 0);
		SavesManager.Profile.AddTovarUNIVERSAL(index2, 1, 0, false, true);

		// This is set before the window is hidden, so OnDisable passes true to the close callback.
		wasUpgrade = true;

		// The back action pushed in OnEnable is popped here because this close does not go through
		// the back action.
		ConfigPanel.Singleton.PopBackActionMobile();
		gameObject.SetActive(false);
	}

}
