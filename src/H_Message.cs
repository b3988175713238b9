/*
 * Shows one modal message window through static methods that act on a singleton set in Awake. Each
 * ShowMessage variant opens the body and pushes the window on GUIWindowsController. It then sets
 * the localized, formatted text, stores the button actions and activates the matching buttons. It
 * finishes by running CheckActButtonsMobile, ScrollUp and CheckBtnsInteractable in that order. A
 * button press first closes the window, which pops it, restores MessageText and destroys any help
 * or extra content, and then runs either the one-shot _callback or the static _BtnFunc delegate
 * for that button.
 */
using System.Text;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class H_Message : BaseWindow
{
    [SerializeField]
    private ScrollRect scrollRect;
    [SerializeField]
    private RectTransform content;
    [SerializeField]
    private HelpContentMobile helpContentPrefab;
    [SerializeField]
    private RectTransform view;
    [SerializeField]
    private MobileLayoutGroupSizeFitter mobSizeFitter;
    [SerializeField]
    private HorizontalLayoutGroup btnsLayoutGroup;

    public Text MessageText;
    public Button[] Btns;
    public GameObject MsgWin;
    public H_UI_popup_text MsgPopupPrefab;
    /// <summary>
    /// Static, so they keep the actions of the last delegate-based ShowMessage. The callback
    /// overload does not touch them, but a set _callback takes precedence in every Act_Btn method.
    /// </summary>
    public static H_Core.H_delegate _BtnFunc1, _BtnFunc2, _BtnFunc3;
    public static bool Inited = false;
    public static H_Message singletone = null;

    /// <summary>
    /// Set only by the callback overload of ShowMessage. It is cleared just before it is invoked,
    /// by a button press or by LockerMobileOnClick.
    /// </summary>
    private Action<int> _callback;
    /// <summary>
    /// Once shown, helpContent and extraContent belong to the window: Close destroys them together
    /// with the window content.
    /// </summary>
    private HelpContentMobile helpContent;
    private Transform extraContent;

    private readonly static Vector2 WindowBigSize = new Vector2(950f, 300f);
    private readonly static Vector2 WindowSmallSize = new Vector2(720f, 300f);

    /// <summary>
    /// Applied to each button's first child Text by CheckBtnsInteractable, according to the
    /// button's interactable flag.
    /// </summary>
    private readonly Color btnColorTextEnabled = new Color(1f, 0.816f, 0.537f, 1f);
    private readonly Color btnColorTextDisabled = new Color(0.3f, 0.3f, 0.3f, 1f);

    /// <summary>Indices into Btns and the numbers given to _callback; -1 is the back/locker press.</summary>
    public const int ActButtonNumBack = -1, ActButtonNumOne = 0, ActButtonNumTwo = 1, ActButtonNumThree = 2;

    /// <summary>
    /// Mirrors the ActButtonNum constants, so a ButtonType cast to int matches the Btns index and
    /// the number passed to _callback.
    /// </summary>
    public enum ButtonType
    {
        BackButton = ActButtonNumBack,
        FirstButton = ActButtonNumOne,
        SecondButton = ActButtonNumTwo,
        ThirdButton = ActButtonNumThree
    }

    /// <summary>
    /// Open only activates the body. The ShowMessage methods do the matching Push on
    /// GUIWindowsController themselves, and Close does the Pop.
    /// </summary>
    public override void Open()
    {
        windowBody.SetActive(true);
    }

    public override void Hide()
    {
    }
    /// <summary>
    /// MessageText is reactivated here because ShowHelpMessage hides it, so the next plain message
    /// shows its text again.
    /// </summary>
    public override void Close()
    {
        windowBody.SetActive(false);
        GUIWindowsController.Instance.Pop();
        MessageText.gameObject.SetActive(true);
        if (helpContent)
        {
            Destroy(helpContent.gameObject);
        }
        if(extraContent)
        {
            Destroy(extraContent.gameObject);
        }
    }

    /// <summary>
    /// Close runs before the action, so an action that opens another message gets a fresh window;
    /// closing afterwards would hide that new message and destroy its content.
    /// </summary>
    public void Act_Btn_1()
    {
        Close();
        // A set _callback wins over the static _BtnFunc delegates. It is cleared before it runs, so
        // it fires at most once per message.
        if (_callback != null)
        {
            Action<int> callback = _callback;
            _callback = null;
            callback(ActButtonNumOne);
        }
        else
        {
            if (_BtnFunc1 != null)
            {
                _BtnFunc1();
            }
        }
    }
    /// <summary>
    /// Same flow as Act_Btn_1, for the second button and index 1.
    /// </summary>
    public void Act_Btn_2()
    {
        Close();
        if (_callback != null)
        {
            Action<int> callback = _callback;
            _callback = null;
            callback(ActButtonNumTwo);
        }
        else
        {
            if (_BtnFunc2 != null)
            {
                _BtnFunc2();
            }
        }
    }
    /// <summary>
    /// Same flow as Act_Btn_1, for the third button and index 2.
    /// </summary>
    public void Act_Btn_3()
    {
        Close();
        if (_callback != null)
        {
            Action<int> callback = _callback;
            _callback = null;
            callback(ActButtonNumThree);
        }
        else
        {
            if (_BtnFunc3 != null)
            {
                _BtnFunc3();
            }
        }
    }

    /// <summary>
    /// Each string is looked up with itself as the second argument of GetTextLang. Interactable is
    /// reset to true on every button because a previous ShowMessageChoice may have disabled some of
    /// them.
    /// </summary>
    public static void ShowMessage(string MsgText, string Btn_1, string Btn_2, string Btn_3, H_Core.H_delegate BtnFunc1 = null, H_Core.H_delegate BtnFunc2 = null, H_Core.H_delegate BtnFunc3 = null)
    {
        singletone.Open();
        GUIWindowsController.Instance.Push(singletone, false);
        singletone.MessageText.text = TextFormatting.FormatGameText(H_Localization.GetTextLang(MsgText, MsgText));
        _BtnFunc1 = BtnFunc1;
        _BtnFunc2 = BtnFunc2;
        _BtnFunc3 = BtnFunc3;

        singletone.Btns[ActButtonNumOne].interactable = true;
        singletone.Btns[ActButtonNumTwo].interactable = true;
        singletone.Btns[ActButtonNumThree].interactable = true;
        singletone.Btns[ActButtonNumOne].gameObject.SetActive(true);
        singletone.Btns[ActButtonNumTwo].gameObject.SetActive(true);
        singletone.Btns[ActButtonNumThree].gameObject.SetActive(true);
        singletone.Btns[ActButtonNumOne].transform.GetChild(0).GetComponent<Text>().text = H_Localization.GetTextLang(Btn_1, Btn_1);
        singletone.Btns[ActButtonNumTwo].transform.GetChild(0).GetComponent<Text>().text = H_Localization.GetTextLang(Btn_2, Btn_2);
        singletone.Btns[ActButtonNumThree].transform.GetChild(0).GetComponent<Text>().text = H_Localization.GetTextLang(Btn_3, Btn_3);

        // Must run after the buttons are activated, because it inspects which ones are active.
        CheckActButtonsMobile();
        singletone.ScrollUp();
        singletone.CheckBtnsInteractable();
    }

    /// <summary>
    /// Any extraContent is reparented into the scroll content with worldPositionStays false, so it
    /// keeps its local layout. Close destroys it later.
    /// </summary>
    public static void ShowMessage(string MsgText, string Btn_1, string Btn_2, H_Core.H_delegate BtnFunc1 = null, H_Core.H_delegate BtnFunc2 = null, Transform extraContent = null)
    {
        singletone.Open();
        GUIWindowsController.Instance.Push(singletone, false);
        singletone.MessageText.text = TextFormatting.FormatGameText(H_Localization.GetTextLang(MsgText, MsgText));
        _BtnFunc1 = BtnFunc1;
        _BtnFunc2 = BtnFunc2;
        _BtnFunc3 = null;

        singletone.Btns[ActButtonNumOne].interactable = true;
        singletone.Btns[ActButtonNumTwo].interactable = true;
        singletone.Btns[ActButtonNumOne].gameObject.SetActive(true);
        singletone.Btns[ActButtonNumTwo].gameObject.SetActive(true);
        singletone.Btns[ActButtonNumThree].gameObject.SetActive(false);
        singletone.Btns[ActButtonNumOne].transform.GetChild(0).GetComponent<Text>().text = H_Localization.GetTextLang(Btn_1, Btn_1);
        singletone.Btns[ActButtonNumTwo].transform.GetChild(0).GetComponent<Text>().text = H_Localization.GetTextLang(Btn_2, Btn_2);

        CheckActButtonsMobile();

        if (extraContent)
        {
            singletone.extraContent = extraContent;
            singletone.extraContent.transform.SetParent(singletone.content, false);
        }

        singletone.ScrollUp();
        singletone.CheckBtnsInteractable();
    }
    /// <summary>
    /// No buttons are shown, so the only way out is LockerMobileOnClick. With button two inactive,
    /// it invokes button one's onClick.
    /// </summary>
    public static void ShowMessage(string MsgText, Transform extraContent)
    {
        singletone.Open();
        GUIWindowsController.Instance.Push(singletone, false);
        singletone.MessageText.text = TextFormatting.FormatGameText(H_Localization.GetTextLang(MsgText, MsgText));
        _BtnFunc1 = null;
        _BtnFunc2 = null;
        _BtnFunc3 = null;
        singletone.Btns[ActButtonNumOne].gameObject.SetActive(false);
        singletone.Btns[ActButtonNumTwo].gameObject.SetActive(false);
        singletone.Btns[ActButtonNumThree].gameObject.SetActive(false);

        CheckActButtonsMobile();

        if (extraContent)
        {
            singletone.extraContent = extraContent;
            singletone.extraContent.transform.SetParent(singletone.content, false);
        }

        singletone.ScrollUp();
        singletone.CheckBtnsInteractable();
    }

    /// <summary>
    /// The callback receives 0 or 1 for the two buttons. Because button two is always active here,
    /// LockerMobileOnClick ignores presses while this message is up.
    /// </summary>
    public static void ShowMessage(string MsgText, string Btn_1, string Btn_2, Action<int> callback)
    {
        singletone.Open();
        GUIWindowsController.Instance.Push(singletone, false);
        singletone.MessageText.text = TextFormatting.FormatGameText(H_Localization.GetTextLang(MsgText, MsgText));
        singletone._callback = callback;

        singletone.Btns[ActButtonNumOne].interactable = true;
        singletone.Btns[ActButtonNumTwo].interactable = true;
        singletone.Btns[ActButtonNumOne].gameObject.SetActive(true);
        singletone.Btns[ActButtonNumTwo].gameObject.SetActive(true);
        singletone.Btns[ActButtonNumThree].gameObject.SetActive(false);
        singletone.Btns[ActButtonNumOne].transform.GetChild(0).GetComponent<Text>().text = H_Localization.GetTextLang(Btn_1, Btn_1);
        singletone.Btns[ActButtonNumTwo].transform.GetChild(0).GetComponent<Text>().text = H_Localization.GetTextLang(Btn_2, Btn_2);

        CheckActButtonsMobile();
        singletone.ScrollUp();
        singletone.CheckBtnsInteractable();
    }

    /// <summary>
    /// Only button one is activated. CheckActButtonsMobile then finds last active index 0 and hides
    /// it too, so a single-button message shows no button. It closes through LockerMobileOnClick,
    /// which still invokes button one's onClick.
    /// </summary>
    public static void ShowMessage(string MsgText, string Btn_1, H_Core.H_delegate BtnFunc1 = null, Transform extraContent = null)
    {
        Debug.Log("msg_called");
        singletone.Open();
        GUIWindowsController.Instance.Push(singletone, false);
        singletone.MessageText.text = TextFormatting.FormatGameText(H_Localization.GetTextLang(MsgText, MsgText));
        _BtnFunc1 = BtnFunc1;

        singletone.Btns[ActButtonNumOne].interactable = true;
        _BtnFunc2 = null;
        _BtnFunc3 = null;
        singletone.Btns[ActButtonNumOne].gameObject.SetActive(true);
        singletone.Btns[ActButtonNumTwo].gameObject.SetActive(false);
        singletone.Btns[ActButtonNumThree].gameObject.SetActive(false);
        singletone.Btns[ActButtonNumOne].transform.GetChild(0).GetComponent<Text>().text = H_Localization.GetTextLang(Btn_1, Btn_1);

        CheckActButtonsMobile();

        if (extraContent)
        {
            singletone.extraContent = extraContent;
            singletone.extraContent.transform.SetParent(singletone.content, false);
        }

        singletone.ScrollUp();
        singletone.CheckBtnsInteractable();
    }

    /// <summary>
    /// Independent of the modal window: it creates a fresh popup from the prefab and does no Push,
    /// so Close never affects it.
    /// </summary>
    public static void ShowPopupMessage(string text, Color textColor, Transform parent, Vector3 localPosition)
    {
        H_UI_popup_text popupMsg = Instantiate(singletone.MsgPopupPrefab);
        popupMsg.Show(text, textColor, parent, localPosition);
    }

    /// <summary>
    /// MessageText is hidden and a HelpContentMobile instance is built inside the scroll content.
    /// Close destroys that instance and shows MessageText again.
    /// </summary>
    public static void ShowHelpMessage(HelpContentData helpContentData)
    {
        singletone.Open();
        GUIWindowsController.Instance.Push(singletone, false);

        singletone.MessageText.gameObject.SetActive(false);

        _BtnFunc1 = null;
        _BtnFunc2 = null;
        _BtnFunc3 = null;
        singletone.Btns[ActButtonNumOne].gameObject.SetActive(false);
        singletone.Btns[ActButtonNumTwo].gameObject.SetActive(false);
        singletone.Btns[ActButtonNumThree].gameObject.SetActive(false);

        singletone.helpContent = Instantiate(singletone.helpContentPrefab);
        singletone.helpContent.transform.SetParent(singletone.content, false);
        singletone.helpContent.SetData(helpContentData);

        CheckActButtonsMobile();
        singletone.mobSizeFitter.CurrentMaxSize = 1;
        singletone.ScrollUp();
        singletone.CheckBtnsInteractable();
    }

    /// <summary>
    /// Each entry is localized and followed by a newline, and the final newline is then removed.
    /// For example, "a" and "b" become "a\nb\n" and then "a\nb". MsgTexts needs at least one entry,
    /// since with none Length is 0 and Remove(-1, 1) throws.
    /// </summary>
    public static void ShowMessage(IEnumerable<string> MsgTexts, string Btn_1, H_Core.H_delegate BtnFunc1 = null)
    {
        Debug.Log("msg_called");
        singletone.Open();
        GUIWindowsController.Instance.Push(singletone, false);
        StringBuilder text = new StringBuilder();

        foreach (string msg in MsgTexts)
        {
            text.Append(TextFormatting.FormatGameText(H_Localization.GetTextLang(msg, msg)) + '\n');
        }
        singletone.MessageText.text = text.Remove(text.Length - 1, 1).ToString();
        _BtnFunc1 = BtnFunc1;

        singletone.Btns[ActButtonNumOne].interactable = true;
        _BtnFunc2 = null;
        _BtnFunc3 = null;
        singletone.Btns[ActButtonNumOne].gameObject.SetActive(true);
        singletone.Btns[ActButtonNumTwo].gameObject.SetActive(false);
        singletone.Btns[ActButtonNumThree].gameObject.SetActive(false);
        singletone.Btns[ActButtonNumOne].transform.GetChild(0).GetComponent<Text>().text = H_Localization.GetTextLang(Btn_1, Btn_1);

        CheckActButtonsMobile();
        singletone.ScrollUp();
        singletone.CheckBtnsInteractable();
    }

    /// <summary>
    /// FindLastIndex returns the highest active index: 1 or 2 leaves the buttons alone, and -1
    /// (none active) changes nothing. Only index 0, a lone first button, is hidden.
    /// </summary>
    private static void CheckActButtonsMobile()
    {
        int lastActiveButtonIndex = Array.FindLastIndex(singletone.Btns, b => b.gameObject.activeSelf);
        if (lastActiveButtonIndex == 0)
        {
            singletone.Btns[0].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// While button two is active, presses are ignored, so a two-choice message needs an explicit
    /// choice. Otherwise a set _callback gets -1. Without one, button one's click is simulated;
    /// onClick.Invoke calls its listeners even when the button is inactive.
    /// </summary>
    public void LockerMobileOnClick()
    {
        if (Btns[ActButtonNumTwo].IsActive() == true)
        {
            return;
        }
        else
        {
            if (_callback != null)
            {
                Close();
                Action<int> callback = _callback;
                _callback = null;
                callback(-1);
            }
            else
            {
                Btns[ActButtonNumOne].onClick.Invoke();
            }
        }
    }

    void Awake()
    {
        singletone = this;

        // Overrides whatever horizontal padding the layout group had in the inspector, every time
        // the window wakes.
        btnsLayoutGroup.padding = new RectOffset(70, 70, 0, 0);
    }

    /// <summary>
    /// The scroll is done through ActionAfterFrame rather than right away. A
    /// verticalNormalizedPosition of 1 is the top of the ScrollRect.
    /// </summary>
    void ScrollUp()
    {
        this.ActionAfterFrame(() => scrollRect.verticalNormalizedPosition = 1f);
    }

    /// <summary>
    /// A button whose action is null stays visible but cannot be clicked. CheckBtnsInteractable
    /// runs again because ShowMessage already coloured every button as enabled.
    /// </summary>
    public static void ShowMessageChoice(string MsgText, string Btn_1, string Btn_2, H_Core.H_delegate BtnFunc1 = null, H_Core.H_delegate BtnFunc2 = null, Transform extraContent = null)
    {
        ShowMessage(MsgText, Btn_1, Btn_2, BtnFunc1, BtnFunc2, extraContent);
        singletone.Btns[ActButtonNumOne].interactable = (BtnFunc1 != null);
        singletone.Btns[ActButtonNumTwo].interactable = (BtnFunc2 != null);

        singletone.CheckBtnsInteractable();
    }

    /// <summary>
    /// Same as the two-button choice, but it also sets the size fitter's CurrentMaxSize to 2 after
    /// ShowMessage and before the buttons are coloured.
    /// </summary>
    public static void ShowMessageChoice(string MsgText, string Btn_1, string Btn_2, string Btn_3, H_Core.H_delegate BtnFunc1 = null, H_Core.H_delegate BtnFunc2 = null, H_Core.H_delegate BtnFunc3 = null)
    {
        ShowMessage(MsgText, Btn_1, Btn_2, Btn_3, BtnFunc1, BtnFunc2, BtnFunc3);
        singletone.mobSizeFitter.CurrentMaxSize = 2;
        singletone.Btns[ActButtonNumOne].interactable = (BtnFunc1 != null);
        singletone.Btns[ActButtonNumTwo].interactable = (BtnFunc2 != null);
        singletone.Btns[ActButtonNumThree].interactable = (BtnFunc3 != null);

        singletone.CheckBtnsInteractable();
    }

    /// <summary>
    /// Has to run after every interactable change, since the text colour is not updated
    /// automatically.
    /// </summary>
    private void CheckBtnsInteractable()
    {
        foreach (var btn in Btns)
        {
            btn.transform.GetChild(0).GetComponent<Text>().color = btn.interactable ? btnColorTextEnabled : btnColorTextDisabled;
        }
    }
}
