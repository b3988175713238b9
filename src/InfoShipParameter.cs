/*
 * Row for one ship parameter: exposes its title, value and delta texts and carries the
 * ShipParameters it shows, with no logic of its own.
 */
using AWE_global;
using UnityEngine;
using UnityEngine.UI;

public class InfoShipParameter : RectTransformMonoBehaviour
{
    [SerializeField]
    Text titleText;

    [SerializeField]
    Text valueText;

    [SerializeField]
    Text deltaText;


    public Text TitleText
    {
        get { return titleText; }
    }

    public Text ValueText
    {
        get { return valueText; }
    }

    public Text DeltaText
    {
        get { return deltaText; }
    }

    public ShipParameters ShipParameter { get; set; }
}
