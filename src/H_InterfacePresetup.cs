using UnityEngine;

/// <summary>
/// Links to the interface parts the game switches as a whole: the tutorial overlay, the saving
/// indicator and the interface of the first run.
/// </summary>
public class H_InterfacePresetup : MonoBehaviour
{
    public static H_InterfacePresetup singletone;

    public GameObject NewTutorial;
    /// <summary>Shown while saving.</summary>
    public GameObject Loader;
    public GameObject StarterUserUI;

    void Awake()
    {
        singletone = this;
    }
}
