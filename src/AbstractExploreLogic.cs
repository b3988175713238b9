using System.Collections;
using UnityEngine;

/// <summary>
/// Base of the landing logics Explore runs (free island, treasure land, quest, arena). Explore
/// waits for Prepare to build the landing while the logic is disabled, then enables it so Update
/// runs each frame; UpdateBackgroundMechanics is called from Explore's own update.
/// </summary>
public abstract class AbstractExploreLogic : MonoBehaviour
{
    public abstract IEnumerator Prepare(TerrianIniter currentIsland_);

    public abstract void Update();

    public abstract void UpdateBackgroundMechanics();

    /// <summary>
    /// The root object of the loaded location, or null when the landing has none.
    /// </summary>
    public abstract GameObject GetMainLand();

    /// <summary>Jungle sounds over a quieter sea, and the loaded land's units, chests and destructible foliage gathered for Explore.</summary>
    protected static void StartLand(Explore explore)
    {
        explore.JungleSound.Play();
        explore.SeaAmbient.volume = 0.11f;
        explore.BoardingSound.Stop();
        Explore.AllEnemOrAllay = FindObjectsOfType(typeof(Skeleton)) as Skeleton[];
        Explore.AllChests = FindObjectsOfType(typeof(ChestOpening)) as ChestOpening[];
        Explore.AllFoliageDestr = FindObjectsOfType(typeof(FoliageDestr)) as FoliageDestr[];
    }
}
