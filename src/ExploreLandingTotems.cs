using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Treasure land (cmd 13): loads the step's location (param_strLOC) with its level type
/// (param_int[0]) and one of its central backdrops, starts the player at the fire camp and shows
/// the level's task window. The counter bar fills as enemies fall and chests are opened; when no
/// enemy is left and every chest is open the level is won and the gates open, and walking into the
/// exit area leaves it (Explore.Update).
/// </summary>
public class ExploreLandingTotems : AbstractExploreLogic
{
    private Explore explore;
    private GameObject mainland;
    private int goals;

    public override GameObject GetMainLand()
    {
        return mainland;
    }

    public override IEnumerator Prepare(TerrianIniter currentIsland_)
    {
        this.explore = Explore.Singletone;
        this.explore.ArenaUI.SetActive(false);
        this.explore.Winner = false;
        this.explore.MainGate = null;

        CMD step = Explore.ExploreAnsver.SCR[Explore.ExploreAnsver.EXE];
        Explore.Level_Type = step.param_int[0];
        this.explore.mainlandScene = step.param_strLOC;

        yield return SceneManager.LoadSceneAsync(this.explore.mainlandScene, LoadSceneMode.Additive);

        Scene exploreScene = SceneManager.GetSceneByName(this.explore.mainlandScene);
        SceneManager.SetActiveScene(exploreScene);
        mainland = exploreScene.GetRootGameObjects()[0];

        GameObject[] backdrops = mainland.GetComponent<TotemsMissionAdditionalData>().CentralBG;
        Explore.LocationBG_Type = Random.Range(0, backdrops.Length);
        for (int i = 0; i < backdrops.Length; i++)
        {
            backdrops[i].SetActive(i == Explore.LocationBG_Type);
        }

        this.explore.Personague.position = GameObject.Find("FireCamp").transform.position;
        this.explore.SetZcoord(this.explore.Personague);

        // The ship waits parked at the origin; ExitBoarding gives it back its physics.
        T_Core.MyShip.GetComponent<Rigidbody>().isKinematic = true;
        T_Core.MyShip.GetComponent<CapsuleCollider>().enabled = false;
        T_Core.MyShip.enabled = false;

        this.explore.Totems.SetActive(true);
        this.explore.OnLanguageChanged();
        this.explore.LandQwestCounter.SetActive(true);
        this.explore.CntBar.value = this.explore.CntBar.minValue;

        StartLand(this.explore);
        goals = CountLeft();
        NEW_UI_aditional.singletne.UI_Compass.SetActive(false);
        NEW_UI_aditional.singletne.UI_top_title_parent.gameObject.SetActive(false);
        NEW_UI_aditional.singletne.UI_fight_pickup.SetActive(false);
    }

    /// <summary>
    /// Living enemies plus unopened chests.
    /// </summary>
    private static int CountLeft()
    {
        int count = 0;
        foreach (Skeleton enemy in Explore.AllEnemOrAllay)
        {
            if (enemy != null && !enemy.Allay && enemy.HP > 0)
            {
                count++;
            }
        }
        foreach (ChestOpening chest in Explore.AllChests)
        {
            if (chest != null && !chest.Take1)
            {
                count++;
            }
        }
        return count;
    }

    public override void Update()
    {
        if (this.explore.Winner)
        {
            return;
        }
        int left = CountLeft();
        if (goals > 0)
        {
            this.explore.CntBar.value = Mathf.Lerp(this.explore.CntBar.minValue, this.explore.CntBar.maxValue, 1f - (float)left / goals);
        }
        if (left == 0)
        {
            this.explore.Winner = true;
            this.explore.OpenGates();
        }
    }

    public override void UpdateBackgroundMechanics()
    {
    }
}
