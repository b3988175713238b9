/*
 * Shows one stat row in the upgrade view: a title, a value and a signed change.
 */
using UnityEngine;
using UnityEngine.UI;

public class CrewmanUpgradeStatsPanelMobile : BaseMonoBehaviour
{
    [SerializeField]
    private Text titleText;

    [SerializeField]
    private Text valueText;

    [SerializeField]
    private Text deltaText;

    public void Set(string title, int value, int delta)
    {
        this.titleText.text = title;
        this.valueText.text = value.ToString();
        // For example 3 gives "+3", -2 gives "-2" and 0 gives "0".
        this.deltaText.text = delta > 0 ? '+' + delta.ToString() : delta < 0 ? '-' + (-delta).ToString() : delta.ToString();
    }
}
