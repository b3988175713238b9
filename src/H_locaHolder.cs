using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Keeps the Text on this object showing the localization key LocaLink, also after a language
/// change. A LocaLink that is not a key (a literal caption) is shown as it is.
/// </summary>
[RequireComponent(typeof(Text))]
public class H_locaHolder : MonoBehaviour
{
    [SerializeField]
    private string locaLink;

    public string LocaLink
    {
        get { return locaLink; }
        set
        {
            locaLink = value;
            Refresh();
        }
    }

    void OnEnable()
    {
        H_Localization.LanguageChanged += Refresh;
        Refresh();
    }

    void OnDisable()
    {
        H_Localization.LanguageChanged -= Refresh;
    }

    void Refresh()
    {
        if (!string.IsNullOrEmpty(locaLink))
            GetComponent<Text>().text = H_Localization.GetTextLang(locaLink, locaLink);
    }
}
