/*
 * Builds a help page from HelpContentData: for each row it appends an optional top separator, a
 * panel filled with the row's image and localized text, and an optional bottom separator, in that
 * order, under a vertical layout. SetData never clears earlier content, so calling it twice
 * appends the rows again; OnDisable destroys all children, so the page must be rebuilt after each
 * re-enable.
 */
using UnityEngine;
using UnityEngine.UI;
using AWE_global;

public class HelpContentMobile : RectTransformMonoBehaviour
{
    [SerializeField]
    HelpPanel helpPanelPrefab;

    [SerializeField]
    RectTransform helpPanelSeparatorPrefab;

    [SerializeField]
    VerticalLayoutGroup verticalPanel;


    const float HelpPanelSpacing = 10;

    public void SetData(HelpContentData data)
    {
        foreach(var row in data.DataRows)
        {
            if (row.ShowTopSeparator)
                AddSeparator();

            var helpPanel = Instantiate(helpPanelPrefab);
            // Activated explicitly so the copy shows even if the prefab asset is stored inactive.
            helpPanel.gameObject.SetActive(true);
            // Reparented with worldPositionStays=false, like separators, so local values are kept.
            helpPanel.transform.SetParent(verticalPanel.transform, false);

            if (row.ImageSprite)
            {
                helpPanel.Image.sprite = row.ImageSprite;
                // The chained assignment sets the minimum and preferred size to the same value, so
                // a 73 by 73 row fixes the image at that size.
                helpPanel.ImageLE.minWidth = helpPanel.ImageLE.preferredWidth = row.ImageSize.x;
                helpPanel.ImageLE.minHeight = helpPanel.ImageLE.preferredHeight = row.ImageSize.y;
            }
            else
            {
                helpPanel.Image.gameObject.SetActive(false);
            }

            // A null or empty key hides the text object rather than showing an empty line.
            if (!string.IsNullOrEmpty(row.TextLocId))
            {
                helpPanel.Text.text = TextFormatting.FormatGameText(H_Localization.GetTextLang(row.TextLocId));
            }
            else
            {
                helpPanel.Text.gameObject.SetActive(false);
            }

            // The layout group is added at runtime: horizontal rows place image and text side by
            // side, left aligned, while vertical rows stack them centered, both 10 units apart.
            if (row.IsHorizontal)
            {
                var hLG = helpPanel.gameObject.AddComponent<HorizontalLayoutGroup>();
                hLG.childForceExpandWidth = hLG.childForceExpandHeight = false;
                hLG.spacing = HelpPanelSpacing;

                helpPanel.Text.alignment = TextAnchor.MiddleLeft;
                hLG.childAlignment = TextAnchor.MiddleLeft;
            }
            else
            {
                var vLG = helpPanel.gameObject.AddComponent<VerticalLayoutGroup>();
                vLG.childForceExpandWidth = vLG.childForceExpandHeight = false;
                vLG.spacing = HelpPanelSpacing;

                helpPanel.Text.alignment = TextAnchor.MiddleCenter;
                vLG.childAlignment = TextAnchor.MiddleCenter;
            }

            if (row.ShowBottomSeparator)
                AddSeparator();
        }
    }


    void OnDisable()
    {
        for (int i = 0, childCount = verticalPanel.transform.childCount; i < childCount; ++i)
            Destroy(verticalPanel.transform.GetChild(i).gameObject);
    }


    private void AddSeparator()
    {
        var separator = Instantiate(helpPanelSeparatorPrefab);
        separator.gameObject.SetActive(true);
        separator.SetParent(verticalPanel.transform, false);
    }
}
