/*
 * Inspector-edited list of help rows, each holding an image choice, a localization key, the image
 * size, a layout direction and separator flags; HelpContentMobile reads DataRows to build one
 * panel per row.
 */
using UnityEngine;
using System;
using AWE_global;

public class HelpContentData : MonoBehaviour
{
    [Serializable]
    public class HelpContentDataRow
    {
        [SerializeField]
        private Sprite defaultImageSprite;

        [SerializeField]
        private Sprite ruImageSprite;

        [SerializeField]
        private string textLocId;

        /// <summary>
        /// Used as both the minimum and the preferred width and height of the row's image.
        /// </summary>
        [SerializeField]
        private Vector2 imageSize = new Vector2(73, 73);

        [SerializeField]
        bool isHorizontal = false;

        [SerializeField]
        bool showTopSeparator = false;

        [SerializeField]
        bool showBottomSeparator = false;

        public Sprite ImageSprite
        {
            get
            {
                // The Russian sprite is used only when the game language is Russian and one is
                // assigned; otherwise the default is returned, which may be null, and a null
                // sprite makes HelpContentMobile hide the image.
                if (SavesManager.Instance.Settings.language == GameLanguage.Russian)
                {
                    if (ruImageSprite)
                        return ruImageSprite;
                }

                return defaultImageSprite;
            }
        }

        public string TextLocId
        {
            get { return textLocId; }
        }

        public Vector2 ImageSize
        {
            get { return imageSize; }
        }

        public bool IsHorizontal
        {
            get { return isHorizontal; }
        }

        public bool ShowTopSeparator
        {
            get { return showTopSeparator; }
        }

        public bool ShowBottomSeparator
        {
            get { return showBottomSeparator; }
        }
    }

    [SerializeField]
    HelpContentDataRow[] dataRows;

    public HelpContentDataRow[] DataRows
    {
        get { return dataRows; }
    }
}
