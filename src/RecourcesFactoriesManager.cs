/*
 * Singleton giving fixed-slot access to the factories array: index 0 DLC resources, 1 DLC islands,
 * 2 enemies, 3 halloween.
 */
using UnityEngine;

public class RecourcesFactoriesManager : SingletonMonoBehaviour<RecourcesFactoriesManager> {
    [SerializeField] ResourcesFactory[] factories;

    public static ResourcesFactory GetDLCResourcesFactory () {
        // A too-short array only logs an error here; the index below then throws
        // IndexOutOfRangeException.
        if (Instance.factories.Length == 0) {
            Debug.LogError("Assign DLC resources factory dummy!!!");
        }
        return Instance.factories[0];
    }

    /// <summary>
    /// Slot 1 is the factory that MapController and Island load islands through.
    /// </summary>
    public static ResourcesFactory GetDLCIslandsFactory () {
        if (Instance.factories.Length < 2) {
            Debug.LogError("Assign DLC resources factory dummy!!!");
        }
        return Instance.factories[1];
    }

    public static ResourcesFactory GetEnemiesFactory () {
        if (Instance.factories.Length < 3) {
            Debug.LogError("Assign DLC resources factory dummy!!!");
        }
        return Instance.factories[2];
    }

    public static ResourcesFactory GetHalloweenFactory () {
        if (Instance.factories.Length < 4) {
            Debug.LogError("Assign DLC halloween factory dummy!!!");
        }
        return Instance.factories[3];
    }
}
