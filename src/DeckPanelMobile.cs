/*
 * Serves as the drop target for one deck state. Dropping a crewman of another state moves one unit
 * of its rank from the old state's tovar to this panel's tovar, then redraws the team.
 */
using UnityEngine;

[RequireComponent(typeof(AcceptDrop))]
public class DeckPanelMobile : BaseMonoBehaviour
{

    [SerializeField]
    private TeamManageShipMobile teamManageShipMobile;

    [SerializeField]
    private CrewmanShipMobile.States teamState;

    public void OnDropped(Drag obj)
    {
        CrewmanShipMobile crewman = obj.ExtraData.GetComponent<CrewmanShipMobile>();
        if (crewman.State != this.teamState)
        {
            int fromCrewmanTovarIndex = SingletonMonoBehaviour<ConfigTeamMobile>.Instance.GetCrewmanTovarIndex(crewman);
            if (fromCrewmanTovarIndex != -1)
            {
                // For example, a rank 2 Paru crewman dropped on a Canon panel loses one
                // TEAM_rank_P2 and gains one TEAM_rank_C2.
                int toCrewmanTovarIndex = SingletonMonoBehaviour<ConfigTeamMobile>.Instance.GetCrewmanTovarIndex(crewman.Rank, this.teamState);

                if (TUT.TUT_team_enabled)
                {
                    SingletonMonoBehaviour<SavesManager>.Instance.Settings.tutorial.step += 1f;
                }

                // A Wounded target has no tovar index, so no move happens there.
                if (toCrewmanTovarIndex != -1)
                {
                    SavesManager.Profile.DecTowarUNIVERSAL(fromCrewmanTovarIndex, 1, 0);
                    SavesManager.Profile.AddTovarUNIVERSAL(toCrewmanTovarIndex, 1, 0, false, true);
                    this.teamManageShipMobile.RefreshTeam();
                }
            }
        }
    }
}
