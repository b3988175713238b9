/*
 * Prepares a free-explore landing on the current island. It unloads other islands and map
 * resources, shifts the world so the island sits at the horizontal origin, loads the island's
 * detail scene additively, and places the character at the exit landing. GetMainLand returns null,
 * and both update hooks do nothing.
 */
using System.Collections;
using UnityEngine;
using Debug = UnityEngine.Debug;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class ExploreLandingChina : AbstractExploreLogic
{
    private Explore explore;
    public override GameObject GetMainLand()
    {
        return null;
    }

    public override IEnumerator Prepare(TerrianIniter currentIsland_)
    {
        this.explore = Explore.Singletone;

        this.explore.ArenaUI.SetActive(false);
        this.explore.LandQwestWin.SetActive(false);

        explore.FREE_EXPLORE = true;
        this.explore.MiniMapDLC.SetActive(true);
        MapController.Instance.SetChunksControllerActive(false);

        // The hide plane's position with y zeroed becomes the world offset. Subtracting it from
        // the island, ship trackers and character recentres them horizontally and keeps their
        // relative positions.
        Explore.DeltaCoordWrld = currentIsland_.PlaneToHide.transform.position;
        Explore.DeltaCoordWrld.y = 0;
        
        ColossusAttack.Instance.Unload();
        MapLoader.singletone.UnloadMapTexture();
        int islCount = MapController.Instance.GetIslandsCount();
        // Every other island with a terrain initer is destroyed and its DLC asset released; the
        // current island is kept.
        for (int i = 0; i < islCount; i++)
        {
            var isl = MapController.Instance.GetIsland(i);
            if(isl.terrainIniter && isl.terrainIniter != currentIsland_)
            {
                isl.DestroyIsland();
                RecourcesFactoriesManager.GetDLCIslandsFactory().DestroyAsset(isl.GetResourceID());
            }
        }

        currentIsland_.transform.position -= Explore.DeltaCoordWrld;
        Location_Load.singletone.UnloadResources();

        T_Core.MyShip.PrevMustBeHere       -= Explore.DeltaCoordWrld;
        T_Core.MyShip.MustBeHereSmooth     -= Explore.DeltaCoordWrld;
        T_Core.MyShip.MustBeHere           -= Explore.DeltaCoordWrld;
        T_Core.MyShip.transform.position   -= Explore.DeltaCoordWrld;
        this.explore.Personague.transform.position -= Explore.DeltaCoordWrld;

        yield return SceneManager.LoadSceneAsync(currentIsland_.IslDetailsPrefab, LoadSceneMode.Additive);

        // One extra frame passes after the scene load before the additional landing setup runs.
        yield return null;
        currentIsland_.GoLandingAditionalSetup();

        GameObject.Destroy(currentIsland_.NearestLanding.gameObject);
        this.explore.Totems.SetActive(false);

        // With exactly four children, child 1 is the spawn point. Otherwise the character goes
        // 0.14 units to the left of the exit landing and 0.05 units forward. Either point is also
        // stored in WasPersCoord.
        if (TerrianIniter.NearestExitLanding.childCount == 4)
        {
            var newPosPers = TerrianIniter.NearestExitLanding.GetChild(1).position;
            this.explore.Personague.transform.position = newPosPers;
            Explore.WasPersCoord = newPosPers;
        }
        else
        {
            var newPosPers = TerrianIniter.NearestExitLanding.position - TerrianIniter.NearestExitLanding.right * 0.14f + TerrianIniter.NearestExitLanding.forward * 0.05f;
            this.explore.Personague.transform.position = newPosPers;
            Explore.WasPersCoord = newPosPers;
        }

        this.explore.JungleSound.Play();
        this.explore.SeaAmbient.volume = 0.05f;

        this.explore.BoardingSound.Stop();

        Explore.AllEnemOrAllay = FindObjectsOfType(typeof(Skeleton)) as Skeleton[];
        NEW_UI_aditional.singletne.UI_Compass.SetActive(false);
        NEW_UI_aditional.singletne.UI_top_title_parent.gameObject.SetActive(false);
        NEW_UI_aditional.singletne.UI_fight_pickup.SetActive(false);

        currentIsland_.InitBillboardTrees();
        // Prepare finishes one second after billboard trees are set up.
        yield return new WaitForSeconds(1);
    }

    public override void Update()
    {
    }

    public override void UpdateBackgroundMechanics()
    {
    }
}
