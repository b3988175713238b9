/*
 * Shop card for one purchasable bundle: setters push a sprite and strings into its UI elements,
 * ShowVignet toggles the highlight decorations, and a buy click is checked at the end of the frame
 * before Purchaser.Instance.BuyProduct is called with BundleName.
 */
using AWE_global;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class BundleWindow: MonoBehaviour
{
    [SerializeField]
    private GameObject vignette;

    [SerializeField]
    private Image background;
    
    [SerializeField]
    private Text bundleText;

    [SerializeField]
    private Text price;

    [SerializeField]
    private List<GameObject> bestValueTextLanguages;

    public string BundleName { get; set; }

    public void ShowVignet(bool show)
    {
        vignette.SetActive(show);
        // The list is indexed by the language number in settings, so at most one banner shows, and
        // none shows when show is false.
        for (int i=0; i<bestValueTextLanguages.Count; i++)
        {
            bestValueTextLanguages[i].SetActive(i==SavesManager.Instance.Settings.lang && show);
        }
    }

    public Sprite Background
    {
        set
        {
            background.sprite = value;
        }
    }

    public string BundleText
    {
        set
        {
            bundleText.text = value;
        }
    }

    public string Price
    {
        set
        {
            price.text = value;
        }
    }

    public void OnButtonBuyClick()
    {
        StartCoroutine(LateProcessClick());
    }

    private IEnumerator LateProcessClick()
    {
        // Waiting for the end of the frame means the drag and purchase flags are read after
        // everything else in this frame has run.
        yield return new WaitForEndOfFrame();

        if (NEW_UI_aditional.singletne.UI_ShopDialogNew.WasDragDetected ||
            Purchaser.IsPurchaseInProcess)
        {
            Debug.Log("Ignoring purchase click: WasDragDetected=" + NEW_UI_aditional.singletne.UI_ShopDialogNew.WasDragDetected
                      + ", IsPurchaseInProcess=" + Purchaser.IsPurchaseInProcess);
            yield break;
        }
        Purchaser.Instance.BuyProduct(BundleName);
    }
}
