/*
 * Keeps only the topmost window in a sibling stack interactive. When enabled while its CanvasGroup
 * is interactable, it selects a focus object and makes every earlier sibling with a CanvasGroup
 * non-interactable. When disabled, it walks backwards re-enabling earlier siblings until it
 * reaches an active one and restores that window's focus.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class H_disable_Back_windows : MonoBehaviour 
{
	/// <summary>
	/// Preferred selection; Focused_Secondary is used only when this one is null or inactive in the
	/// hierarchy.
	/// </summary>
	public GameObject Focused_Primary;
	public GameObject Focused_Secondary;
	
	void OnEnable () 
	{
	    if (GetComponent<CanvasGroup>().interactable)
	    {
	        if (Focused_Primary != null && Focused_Primary.activeInHierarchy)
	            EventSystem.current.SetSelectedGameObject(Focused_Primary);
	        else
	            if (Focused_Secondary != null && Focused_Secondary.activeInHierarchy)
	            EventSystem.current.SetSelectedGameObject(Focused_Secondary);
	    }
	    // Only siblings before this one are locked, since later siblings draw on top in Unity UI.
	    if (GetComponent<CanvasGroup>().interactable)
	        for (int i = 0; i < transform.parent.childCount; i++)
	        {
	            if (transform.parent.GetChild(i) == transform)
	                break;
	            if (transform.parent.GetChild(i).GetComponent<CanvasGroup>())
	                transform.parent.GetChild(i).GetComponent<CanvasGroup>().interactable = false;
	        }
		// Set regardless, so a window enabled non-interactable leaves earlier siblings and
		// selection alone.
		GetComponent<CanvasGroup>().interactable = true;
	}
	void OnDisable()
	{
        // Only a window that was interactable hands control back.
        if (GetComponent<CanvasGroup>().interactable)
        {
            int LastSelected = -1;
            for (int i = 0; i < transform.parent.childCount; i++)
            {
                if (transform.parent.GetChild(i) == transform)
                {
                    // Index of the preceding sibling; stays -1 when this is the first child, and
                    // then nothing is restored.
                    LastSelected = i - 1;
                    break;
                }
            }


            if (LastSelected != -1)
                for (int i = LastSelected; i >= 0; i--)
                {
                    if (transform.parent.GetChild(i).GetComponent<CanvasGroup>())
                    {
                        // With siblings A (active), B (inactive) and this one, B is made
                        // interactable and skipped, then A is made interactable, focused, and the
                        // walk stops.
                        if (transform.parent.GetChild(i).gameObject.activeSelf)
                        {
                            transform.parent.GetChild(i).GetComponent<CanvasGroup>().interactable = true;
                            H_disable_Back_windows back = transform.parent.GetChild(i).GetComponent<H_disable_Back_windows>();
                            if (back != null)
                            {
                                if (back.Focused_Primary != null && back.Focused_Primary.activeInHierarchy)
                                    EventSystem.current.SetSelectedGameObject(back.Focused_Primary);
                                else if (back.Focused_Secondary != null && back.Focused_Secondary.activeInHierarchy)
                                    EventSystem.current.SetSelectedGameObject(back.Focused_Secondary);
                            }
                            break;
                        }
                        transform.parent.GetChild(i).GetComponent<CanvasGroup>().interactable = true;
                    }
                }
            
        }
	}
}
