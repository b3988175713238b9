/*
 * Exposes the serialized amount Text and icon Image of a mobile craft entry through read-only
 * properties, so other code can fill them in.
 */
using UnityEngine;
using UnityEngine.UI;

public class CraftComponentMobile : RectTransformMonoBehaviour
{
    [SerializeField] Text amountText;
    [SerializeField] Image iconImage;
    
    public Text AmountText
    {
        get
        {
            return this.amountText;
        }
    }

    public Image IconImage
    {
        get
        {
            return this.iconImage;
        }
    }
}
