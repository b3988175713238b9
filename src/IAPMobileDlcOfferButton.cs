/*
 * Offer button that slides in from above its parent's top edge, hides itself after 30 seconds and
 * opens the shop for its inappId when clicked. While enabled, it follows language changes and
 * closes the offer through Purchaser on a successful purchase result.
 */
using UnityEngine;
using UnityEngine.UI;

public class IAPMobileDlcOfferButton : RectTransformMonoBehaviour
{
    [SerializeField]
    Text titleText;

    [SerializeField]
    string localization_key;

    [SerializeField]
    string inappId;

    bool isHidden;

    LTDescr autoHideDescr;

    void OnEnable()
    {
        OnLanguageChanged();

        Purchaser.Subscribe(OnPurchaseResult);
        H_Localization.LanguageChanged += OnLanguageChanged;
    }

    void OnDisable()
    {
        Purchaser.Unsubscribe(OnPurchaseResult);
        H_Localization.LanguageChanged -= OnLanguageChanged;
    }

    public void Show()
    {
        // A top-left pivot and anchors make the position relative to the parent's top-left corner;
        // the button starts 200 units above it and settles 10 units below over one second.
        RectTransform.pivot = RectTransform.anchorMax = RectTransform.anchorMin = new Vector2(0, 1);
        RectTransform.anchoredPosition = new Vector2(160, 200);

        LeanTween.value(gameObject, f => RectTransform.anchoredPosition = new Vector2(RectTransform.anchoredPosition.x, f), 200f, -10f, 1f);

        autoHideDescr = LeanTween.delayedCall(30, () => Hide(true));
        autoHideDescr.useEstimatedTime = true;
    }

    public void Hide(bool smoothHide)
    {
        // Cancels the tweens on this object, including the slide-in; the delayed call has no
        // object, so it is cancelled by its id.
        LeanTween.cancel(gameObject);
        if (autoHideDescr != null)
            LeanTween.cancel(autoHideDescr.uniqueId);

        if (smoothHide)
        {
            var descr = LeanTween.value(gameObject, f => RectTransform.anchoredPosition = new Vector2(RectTransform.anchoredPosition.x, f), RectTransform.anchoredPosition.y, 200f, 1f).setDestroyOnComplete(true);
            descr.useEstimatedTime = true;
        }
        else
        {
            Destroy(gameObject);
        }
    }

    private void OnPurchaseResult(object result)
    {
        if ((bool)result)
            Purchaser.Instance.CloseMobileDlcOffer();
    }

    private void OnLanguageChanged()
    {
        titleText.text = H_Localization.GetTextLang(localization_key);
    }

    public void OnClick()
    {
        ShopDialogNew.Activate(inappId);
    }
}
