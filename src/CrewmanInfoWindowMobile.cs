/*
 * Fills and shows a popup describing one crewman. It shows the localized name and description of
 * the crewman's tovar, its count when above one, and one stat row per entry, each built from a
 * prefab. Closing goes through a back action registered on enable.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CrewmanInfoWindowMobile : BaseMonoBehaviour
{
    [SerializeField]
    private Text titleText;

    [SerializeField]
    private Text countText;

    [SerializeField]
    private Text descriptionText;

    [SerializeField]
    private Transform statsPanel;

    [SerializeField]
    private StatPanelMobile statPanelPrefab;

    public void Show(CrewmanShipMobile crewman)
    {
        Tovar tovar = SingletonMonoBehaviour<ConfigTeamMobile>.Instance.GetCrewmanTovar(crewman);

        this.titleText.text = H_Localization.GetTextLang(tovar._ID, string.Empty);
        int count = crewman.Count;
        this.countText.text = count.ToString();
        this.countText.gameObject.SetActive(count > 1);

        // '#' becomes a line break and braces become orange rich-text tags, so "Adds {+5} HP"
        // shows as "Adds <color=#ff6400ff>+5</color> HP".
        string desc = H_Localization.GetTextLang(tovar._Desc, string.Empty).Replace("#", "\n");
        desc = desc.Replace("{", "<color=#ff6400ff>");
        desc = desc.Replace("}", "</color>");
        this.descriptionText.text = desc;

        // Old rows are destroyed before new ones are added; Unity destroys them only at the end of
        // the frame, so childCount does not shrink during this loop.
        for (int i = 0; i < this.statsPanel.childCount; i++)
        {
            UnityEngine.Object.Destroy(this.statsPanel.GetChild(i).gameObject);
        }
        Dictionary<string, string> stats = new Dictionary<string, string>();
        switch (crewman.State)
        {
            case CrewmanShipMobile.States.Paru:
                stats.Add("_TeamXP", "+" + tovar._TeamXP);
                stats.Add("_ParuHP", "+" + tovar._ParuHP);
                break;
            case CrewmanShipMobile.States.Aboard:
                stats.Add("_TeamHP", "+" + tovar._TeamHP);
                break;
            case CrewmanShipMobile.States.Canon:
                stats.Add("_TeamXP", "+" + tovar._TeamXP);
                stats.Add("_CaseHP", "+" + tovar._CaseHP);
                break;
        }
        // The price row appears only below MaxRank and is read from HirePrices at rank - 1, so a
        // rank 2 crewman shows the TEAM_rank_C2 price.
        if (crewman.Rank != ConfigTeamMobile.MaxRank)
        {
            stats.Add("_PriceBuy", SingletonMonoBehaviour<ConfigTeamMobile>.Instance.HirePrices[crewman.Rank - 1].Get().ToString());
        }

        StatPanelMobile statPanel = null;
        foreach (var stat in stats)
        {
            statPanel = UnityEngine.Object.Instantiate(this.statPanelPrefab);
            statPanel.transform.SetParent(this.statsPanel, false);
            statPanel.Set(H_Localization.GetTextLang(stat.Key, string.Empty), stat.Value);
        }

        this.gameObject.SetActive(true);
    }

    void OnEnable()
    {
        // The pushed action hides this window; ConfigTeamMobile.ClosePopupWindow pops it and runs
        // it.
        ConfigPanel.Singleton.PushBackActionMobile(() =>
        {
            this.gameObject.SetActive(false);
        });
    }
}
