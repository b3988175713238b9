/*
 * Runs the tavern screen: it lists crew stored at the current town's save index by rank and the
 * crew ranks for hire there. It moves stored crew, or buys new crew, into the ship at save index
 * 0. OnEnable subscribes to the shared static action event, fills both lists and pushes a back
 * action that returns to the ship screen. OnDisable unsubscribes from the event. Both moves
 * require free slots below ConfigPanel.__TeamMAX.
 */
using UnityEngine;
using UnityEngine.UI;

public class TeamManageTavernMobile : BaseMonoBehaviour
{
	[SerializeField]
	private TeamManageShipMobile teamManageShipMobile;

	[SerializeField]
	private CrewmanShipMobile[] teamInTavern;
	[SerializeField]
	private CrewmanShipMobile[] teamHirable;

	private void OnEnable ()
	{
		CrewmanShipMobile.ActionButtonClicked += CrewmanOnActionButtonClicked;

		RefreshHirable ();
		RefreshTeamInTavern ();

		ConfigPanel.Singleton.PushBackActionMobile (() =>
			{
				gameObject.SetActive (false);
				teamManageShipMobile.gameObject.SetActive (true);
			});
	}

	private void OnDisable ()
	{
		CrewmanShipMobile.ActionButtonClicked -= CrewmanOnActionButtonClicked;
	}

	private void CrewmanOnActionButtonClicked (CrewmanShipMobile crewman)
	{
		// The ship screen listens to the same static event, so states that are not tavern states
		// are ignored.
		if (crewman.State != CrewmanShipMobile.States.InTavern && crewman.State != CrewmanShipMobile.States.Hirable)
		{
			return;
		}

		// Example: with a maximum of 20 and a total of 20, no slot is free and the full-team
		// message is shown.
		int availableSlots = ConfigPanel.__TeamMAX - SingletonMonoBehaviour<ConfigTeamMobile>.Instance.TotalCount;

		if (availableSlots <= 0)
		{
			H_Message.ShowMessage ("full_team", "ok");
		}
		else
		{
			switch (crewman.State)
			{
				case CrewmanShipMobile.States.InTavern:
					// Stock is taken from the first group with a unit of this rank in the town,
					// checking Paru, then Aboard, then Canon. The crewman always lands in the
					// ship's Aboard group of that rank.
					int tavernCrewmanIndex = crewman.Rank - 1;
					int saveIndex = Events.InTown_SAVEINDEX;

					int tovarToDecIndex = -1;
					if (SavesManager.Profile.GetTowarCountUNIVERSAL(SingletonMonoBehaviour<ConfigTeamMobile>.Instance.ParuIndexes[tavernCrewmanIndex], saveIndex) > 0)
					{
						tovarToDecIndex = SingletonMonoBehaviour<ConfigTeamMobile>.Instance.ParuIndexes[tavernCrewmanIndex];
					}
					else if (SavesManager.Profile.GetTowarCountUNIVERSAL(SingletonMonoBehaviour<ConfigTeamMobile>.Instance.AboardIndexes[tavernCrewmanIndex], saveIndex) > 0)
					{
						tovarToDecIndex = SingletonMonoBehaviour<ConfigTeamMobile>.Instance.AboardIndexes[tavernCrewmanIndex];
					}
					else if (SavesManager.Profile.GetTowarCountUNIVERSAL(SingletonMonoBehaviour<ConfigTeamMobile>.Instance.CanonIndexes[tavernCrewmanIndex], saveIndex) > 0)
					{
						tovarToDecIndex = SingletonMonoBehaviour<ConfigTeamMobile>.Instance.CanonIndexes[tavernCrewmanIndex];
					}

					// Dec from tavern
					SavesManager.Profile.DecTowarUNIVERSAL(tovarToDecIndex, 1, saveIndex);
					// Add to exit point
					int exitIndex = SingletonMonoBehaviour<ConfigTeamMobile>.Instance.AboardIndexes[tavernCrewmanIndex];
					SavesManager.Profile.AddTovarUNIVERSAL(exitIndex, 1, 0, saveAccumulateData: true);

					// Refresh
					RefreshTeamInTavern ();

					break;

				case CrewmanShipMobile.States.Hirable:
					// Hirable ranks 1 to 4 map to C1 to C4 through Rank - 1.
					Tovar[] hirableTovars = new Tovar[]
					{
						TowarListLoad.TEAM_rank_C1,
						TowarListLoad.TEAM_rank_C2,
						TowarListLoad.TEAM_rank_C3,
						TowarListLoad.TEAM_rank_C4
					};
					
					Tovar hirable = hirableTovars[crewman.Rank - 1];

					if (SavesManager.Profile.IsEnoughPiastres(Mathf.RoundToInt((float)hirable._Price.Get()), true))
					{
						int hireableTovarSysIndex = -1;

						// Uses the same lowest-effect choice as healing but has no Aboard
						// override. IsAbordage stays false, so a hire goes to Paru when its effect
						// is the minimum and to Canon otherwise.
						bool IsAbordage = false;
						bool IsCanon = true;
						bool IsPars = false;

						float MIN_EFFECT = 1000f;

						if (ConfigPanel.Efective_Parus < MIN_EFFECT && ConfigPanel.Efective_Parus >= 0.01f)
							MIN_EFFECT = ConfigPanel.Efective_Parus;

						if (ConfigPanel.Efective_Case < MIN_EFFECT && ConfigPanel.Efective_Case >= 0.01f)
							MIN_EFFECT = ConfigPanel.Efective_Case;

						// find min
						if (ConfigPanel.Efective_Parus == MIN_EFFECT) {
							IsPars = true;
							IsCanon = false;
							IsAbordage = false;
						} else {
							if (ConfigPanel.Efective_Case == MIN_EFFECT) {
								IsPars = false;
								IsCanon = true;
								IsAbordage = false;
							}
						}

						if (IsAbordage)
						{
							hireableTovarSysIndex = SingletonMonoBehaviour<ConfigTeamMobile>.Instance.AboardIndexes[crewman.Rank - 1];
						}
						else if (IsPars)
						{
							hireableTovarSysIndex = SingletonMonoBehaviour<ConfigTeamMobile>.Instance.ParuIndexes[crewman.Rank - 1];
						}
						else if (IsCanon)
						{
							hireableTovarSysIndex = SingletonMonoBehaviour<ConfigTeamMobile>.Instance.CanonIndexes[crewman.Rank - 1];
						}

						SavesManager.Profile.ChangePiastres(-Mathf.RoundToInt ((float)hirable._Price.Get ()), true, false);
						SavesManager.Profile.AddTovarUNIVERSAL(hireableTovarSysIndex, 1, 0, false);

						H_Sound_Music.PlayClipAt (ConfigPanel.Singleton.BuySound);

						// Refreshing ConfigTeamMobile makes TotalCount include the new hire before
						// the next free-slot check.
						SingletonMonoBehaviour<ConfigTeamMobile>.Instance.Refresh ();
					}
					break;
			}
		}
	}

	private void RefreshHirable ()
	{
		if (Events.Singletone != null && Events.InTown_serv_tabern)
		{
			// Flags for ranks 2, 3 and 4, set when P2, P3 or P4 appears in the town's sale list.
			bool[] saleTovarInclude = new bool[3];
			
			for (int i = 0; i < Events.InTown_sale_list.Length; i++)
			{
				if (Events.InTown_sale_list[i] == TowarListLoad.TEAM_rank_P2)
					saleTovarInclude[0] = true;

				if (Events.InTown_sale_list[i] == TowarListLoad.TEAM_rank_P3)
					saleTovarInclude[1] = true;

				if (Events.InTown_sale_list[i] == TowarListLoad.TEAM_rank_P4)
					saleTovarInclude[2] = true;
			}

			CrewmanShipMobile rank1 = teamHirable[0];
			// Rank 1 is always offered where a tavern exists; the other ranks show their
			// HirePrices entry.
			rank1.gameObject.SetActive(true);

			for (int i = 0; i < saleTovarInclude.Length; i++)
			{
				CrewmanShipMobile crewman = teamHirable[i + 1];

				if (saleTovarInclude[i])
				{
					crewman.gameObject.SetActive(true);
					crewman.ActionButtonText = SingletonMonoBehaviour<ConfigTeamMobile>.Instance.HirePrices[i + 1].Get().ToString();
				}
				else
				{
					crewman.gameObject.SetActive(false);
				}
			}
		}
		else
		{
			foreach (var i in teamHirable)
			{
				i.gameObject.SetActive (false);
			}
		}
	}

	private void RefreshTeamInTavern ()
	{
		SingletonMonoBehaviour<ConfigTeamMobile>.Instance.Refresh ();

		int saveIndex = Events.InTown_SAVEINDEX;

		// Only ranks 2 to 5 are listed, with slot 0 holding rank 2. The count for each rank sums
		// all three groups at the town's save index.
		for (int i = 1; i < 5; i++)
		{
			int count = SavesManager.Profile.GetTowarCountUNIVERSAL(SingletonMonoBehaviour<ConfigTeamMobile>.Instance.ParuIndexes[i], saveIndex) +
						SavesManager.Profile.GetTowarCountUNIVERSAL(SingletonMonoBehaviour<ConfigTeamMobile>.Instance.AboardIndexes[i], saveIndex) +
						SavesManager.Profile.GetTowarCountUNIVERSAL(SingletonMonoBehaviour<ConfigTeamMobile>.Instance.CanonIndexes[i], saveIndex);
			
			CrewmanShipMobile crewman = teamInTavern [i - 1];

			if (count > 0)
			{
				crewman.Count = count;
				crewman.gameObject.SetActive(true);
			}
			else
			{
				crewman.gameObject.SetActive(false);
			}
		}
	}
}
