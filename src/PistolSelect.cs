using UnityEngine;
using UnityEngine.UI;

/// <summary>Button of the pistol choice before a landing: shows the pistol and picks it on click.</summary>
[RequireComponent(typeof(Button))]
public class PistolSelect : MonoBehaviour
{
    [SerializeField]
    private Image icon;

    [SerializeField]
    private Text title;

    public void Init(PistolData pistol)
    {
        if (icon != null)
            icon.sprite = pistol.Icon;
        if (title != null)
            title.text = H_Localization.GetTextLang(pistol.Id);
        GetComponent<Button>().onClick.AddListener(() => Explore.Singletone.SelectPistol(pistol));
    }
}
