/*
 * When this object is disabled, recalculates ship parameters and refreshes available skill points
 * if the ship and panel exist.
 */
using UnityEngine;

public class PredlogOnDisable : MonoBehaviour
{

	// Use this for initialization
	void Start ()
    {
	
	}

	void OnDisable ()
    {
        if (T_Core.MyShip != null && ConfigPanel.Singleton != null)
        {
            ConfigPanel.CalculateShipParametrs(false, true);
            ConfigPanel.Singleton.RefreshAvailableSkillPoint();
        }

	}
}
