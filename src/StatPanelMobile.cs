using UnityEngine;
using UnityEngine.UI;

/// <summary>Row of a stats list: a title and its value.</summary>
public class StatPanelMobile : BaseMonoBehaviour
{
    [SerializeField]
    private Text titleText;

    [SerializeField]
    private Text valueText;

    public void Set(string title, string value)
    {
        this.titleText.text = title;
        this.valueText.text = value;
    }
}
