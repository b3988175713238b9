using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// While an element with this component is pressed, a popup shows its texts (localization keys,
/// one line each); releasing hides it. A disabled component shows nothing.
/// </summary>
public class PopupInfoMobile : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public string[] TextLocalizationKeys;

    private PopupInfoViewMobile view;

    public void OnPointerDown(PointerEventData eventData)
    {
        if (!enabled || TextLocalizationKeys == null || TextLocalizationKeys.Length == 0)
            return;

        if (view == null)
            view = Instantiate(NEW_UI_aditional.singletne.PopupInfoViewMobilePrefab, NEW_UI_aditional.singletne.transform);

        string[] lines = new string[TextLocalizationKeys.Length];
        for (int i = 0; i < lines.Length; i++)
            lines[i] = TextFormatting.FormatGameText(H_Localization.GetTextLang(TextLocalizationKeys[i]));
        view.Show(string.Join("\n", lines), transform as RectTransform);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (view != null)
            view.Hide();
    }

    void OnDisable()
    {
        if (view != null)
            view.Hide();
    }

    void OnDestroy()
    {
        if (view != null)
            Destroy(view.gameObject);
    }
}
