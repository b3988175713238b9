/*
 * Invokes the serialized event every time this component becomes enabled.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class PanelTracker : MonoBehaviour {

    [SerializeField]
    private UnityEvent onEnableEvent;

    private void OnEnable()
    {
        if (onEnableEvent != null)
        {
            onEnableEvent.Invoke();
        }
    }

}
