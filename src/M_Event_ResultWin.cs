/*
 * Drives the event and tutorial result window: it fills a title, body text and up to five reward
 * slots, then closes the window and reports the player's answer back to the event system. The show
 * methods read the event in Events.ShowText_Event at step Events.ShowText_EXE and route the
 * Accept, Decline and mobile back actions to the matching handlers. On mobile, a lone Accept
 * button is hidden, so a tap on the background accepts instead. The back-action stack, the slot
 * arrays and the selection state are shared between the show methods, Update and the handlers, so
 * any show call must be followed by exactly one of those close paths.
 */
using System;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

public class M_Event_ResultWin : MonoBehaviour {
  /// <summary>
  /// Item chosen for each reward slot, indexed by slot number. FillWindowWithGoods writes it only
  /// for goods slots, so a slot holding gold or piastres keeps whatever item it held from an
  /// earlier window.
  /// </summary>
  public static Tovar[] ChooseTov = new Tovar[5];
  /// <summary>
  /// Amount shown in each reward slot, indexed by slot number. The window can only fill as many
  /// slots as this array and the Choose buttons both have.
  /// </summary>
  public static int[] ChooseCOUNT = new int[5];
  /// <summary>
  /// Set in Start and used by OnAcceptButtonSame to hide the window.
  /// </summary>
  public static M_Event_ResultWin singletone;
  /// <summary>
  /// When true, Update dims every reward icon except the selected one, and the Accept button stays
  /// disabled until a slot is picked.
  /// </summary>
  public static bool RequireChoose = false;
  /// <summary>
  /// Set by SHOW_TEXT_WIN when the current show-text step has a flag parameter equal to 1.
  /// </summary>
  public static bool WillReciveGlobal = false;

  public GameObject MySelf;
  public Button[] Choose;
  public Color Disab;
  /// <summary>
  /// Index of the picked reward slot, or -1 when none is picked. Update turns Accept back on as
  /// soon as it is no longer -1.
  /// </summary>
  public int SelectedTrophy = -1;
  public Button Accept;
  public Button Decline;
  [SerializeField] private Text acceptText;
  [SerializeField] private Text declineText;
  public Text EventTitle;
  public Text mainText;
  public ScrollRect scroll;
  public Image closeWinText;
  public Text TrophyToChoose;
  [SerializeField] private RectTransform visibleAreaTransform;
  [SerializeField] private RectTransform contentTransform;
  [SerializeField] private GridLayoutGroup contentRewardLayoutGroup;
  [SerializeField] private Color mobileBgColor;
  [SerializeField] private Image bgImage;
  /// <summary>
  /// Height the visible area is reset to whenever the window is accepted or declined.
  /// </summary>
  private const float VisibleAreaMaxHeight = 547f;
  private readonly Color diclineColorBack = new Color(0.796f, 0.443f, 0.286f);
  private readonly Color diclineColorText = new Color(1f, 0.647f, 0.325f);
  private readonly Color acceptColorBack = new Color(0.686f, 0.765f, 0.678f);
  private readonly Color acceptColorTextEnabled = new Color(1f, 0.816f, 0.537f);
  private readonly Color acceptColorTextDisabled = new Color(0.3f, 0.3f, 0.3f);
  /// <summary>
  /// True while this window's action sits on the mobile back-action stack. Every close path checks
  /// it before popping and then clears it, so each push is followed by only one pop.
  /// </summary>
  private bool backActionInStack;

  /// <summary>
  /// Writing the text also hides the text object when the value is null or empty, so an empty body
  /// takes no space.
  /// </summary>
  public string MainTextValue {
    get { return this.mainText.text;}
    set {
      this.mainText.text = value;
      this.mainText.gameObject.SetActive(!string.IsNullOrEmpty(this.MainTextValue));
    }
  }

  /// <summary>
  /// Whether the global back button was visible before the window hid it. The close paths restore
  /// it from this value.
  /// </summary>
  private bool BackWasVisible;
  public QWEST_window callit;
  /// <summary>
  /// One-shot callback run by the mobile accept path and then cleared. Decline clears it without
  /// running it.
  /// </summary>
  public Action OnAcceptAction { get; set; }
  /// <summary>
  /// Seconds left, counted in unscaled time, before the tutorial close hint appears and background
  /// taps start to work.
  /// </summary>
  public float deltaTime;
  /// <summary>
  /// Turns on the countdown in Update that shows the close hint.
  /// </summary>
  private bool closeWin;

  public void Play_speech(string LocaName) {
    // The speech clip is looked up under the localization key itself. When no clip exists, nothing
    // is played.
    AudioClip clip = Resources.Load("Speech/" + LocaName) as AudioClip;
    if (clip != null) {
      H_Sound_Music.PlayClipAt(clip, Vector3.zero, 1.0f, 100, 100);
    }
  }

  /// <summary>
  /// Shows a plain town-visit message with no reward slots and no choice.
  /// </summary>
  public void SYS_RUN_WIN_as_townVisit(string title, string _mainText, float offsetX = 0) {
    SetWindowOffset(offsetX);
    this.Accept.transform.localPosition = new Vector3(0, this.Accept.transform.localPosition.y, this.Accept.transform.localPosition.z);
    this.ValidateAcceptBtnListeners();
    // With no current event, accepting later takes the else branch of OnAcceptButtonSame, which
    // only hides the window and saves.
    Events.ShowText_Event = null;
    for (int i = 0; i < this.Choose.Length; i++) {
      this.Choose[i].gameObject.SetActive(false);
    }
    this.TrophyToChoose.text = String.Empty;
    this.Play_speech(_mainText);
    this.EventTitle.text = H_Localization.GetTextLang(title);
    this.MainTextValue = H_Localization.GetTextLang(_mainText).Replace('#', '\n');
    NEW_UI_aditional.singletne.UI_evnt_revard.SetActive(true);
    this.Accept.gameObject.SetActive(true);
    this.Decline.gameObject.SetActive(false);
    this.Accept.interactable = true;
    // Pressing back on mobile counts as accepting.
    ConfigPanel.Singleton.PushBackActionMobile(this.AcceptBtnAct);
    this.backActionInStack = true;
    this.BackWasVisible = ConfigPanel.Singleton.BackBtn.activeSelf;
    ConfigPanel.Singleton.BackBtn.SetActive(false);
    // Decline was hidden above, so this hides Accept as well, and a background tap then accepts.
    this.CheckButtonsMobile();
    this.SetupContentMobile(false);
    this.ScrollUp();
  }

  /// <summary>
  /// Shows a tutorial page on mobile. In the new tutorial, each extra text becomes a cloned entry
  /// under the content area, and extraImages must then be at least as long as extraTexts.
  /// </summary>
  public void ShowTutorialTextWindowMobile(string text, string[] extraTexts = null, Sprite[] extraImages = null, string tutorType = "", bool contentOnCenter = true) {
    if (!string.IsNullOrEmpty(text)) {
      Analytics.singletone.EventTutorial(text);
    } else if (extraTexts != null) {
      var extraTextsString = string.Empty;
      for (int i = 0; i < extraTexts.Length; i++) {
        extraTextsString += extraTexts[i] + ";";
      }

      Analytics.singletone.EventTutorial(extraTextsString);
    }

    this.Accept.gameObject.SetActive(true);
    this.Decline.gameObject.SetActive(false);
    this.Accept.transform.localPosition = new Vector3(0, this.Accept.transform.localPosition.y, this.Accept.transform.localPosition.z);
    this.SetWindowOffset();
    this.ValidateAcceptBtnListeners();
    TUT.singletone.BackBTN.GetComponent<Button>().interactable = false;
    this.EventTitle.text = H_Localization.GetTextLang("t_mobile_0");

    if (TUT.newTUT && text.Equals("t30")) {
      // For this one key, only the part of the localized text before its first newline is shown.
      this.MainTextValue = H_Localization.GetTextLang(text).Substring(0, (H_Localization.GetTextLang(text).IndexOf('\n')));
    }
    else {
      #region TUT_NEW

      if (TUT.newTUT) {
        this.MainTextValue = (text.Equals(string.Empty))
            ? string.Empty
            : H_Localization.GetTextLang(text);

        int extraTxtSize = (extraTexts == null) ? 0 : extraTexts.Length;
        // These clones are destroyed in OnAcceptButtonMobile when the page is accepted.
        TUT.singletone.TutorDatas = new GameObject[extraTxtSize];
        for (int i = 0; i < extraTxtSize; i++) {
          TUT.singletone.TutorDatas[i] =
              UnityEngine.Object.Instantiate<GameObject>(TUT.singletone.TutorData);
          TUT.singletone.TutorDatas[i].transform.SetParent(this.contentTransform, false);
          TUT.singletone.TutorDatas[i].transform.GetChild(1).GetComponent<Text>().text =
              H_Localization.GetTextLang(extraTexts[i]);
          if (extraImages != null) {
            // A null image entry hides that clone's picture, while its text still shows.
            if (extraImages[i] == null) {
              TUT.singletone.TutorDatas[i].transform.GetChild(0).GetComponent<Image>().gameObject
                  .SetActive(false);
            } else {
              // The tutorial type and the active tutorial flags together decide the image size or
              // the row height of the clone.
              if (TUT.TUT_team_enabled && tutorType.Equals("teampos")) {
                TUT.singletone.TutorDatas[i].transform.GetChild(0).GetComponent<RectTransform>().sizeDelta =
                    new Vector2(265, 300);
              }

              if (TUT.TUT_team_enabled && tutorType.Equals("upgrade")) {
                TUT.singletone.TutorDatas[i].GetComponent<LayoutElement>().preferredHeight = 250;
              }

              if (TUT.TUT_market_enabled && tutorType.Equals("market")) {
                TUT.singletone.TutorDatas[i].GetComponent<LayoutElement>().preferredHeight = 250;
              }

              if (tutorType.Equals("qmarker")) {
                TUT.singletone.TutorDatas[i].transform.GetChild(0).GetComponent<RectTransform>().sizeDelta =
                    new Vector2(80, 80);
              }

              if (tutorType.Equals("battleevent")) {
                TUT.singletone.TutorDatas[i].GetComponent<LayoutElement>().preferredHeight = 250;
              }

              TUT.singletone.TutorDatas[i].transform.GetChild(0).GetComponent<Image>().sprite =
                  extraImages[i];
            }
          }
        }
      } else {
        this.MainTextValue = H_Localization.GetTextLang(text).Replace('#', '\n');
      }

      #endregion
    }

    // Curly braces in the text become colour tags. For example, "Take {5}" becomes "Take
    // <color=#FF4400FF>5</color>".
    string stack = mainText.text.Replace("{", "<color=#FF4400FF>");
    stack = stack.Replace("}", "</color>");
    this.MainTextValue = stack;
    this.TrophyToChoose.gameObject.SetActive(false);
    for (int i = 0; i < this.Choose.Length; i++) {
      this.Choose[i].gameObject.SetActive(false);
    }

    if (!NewGlobalMap.MapShowed && Events.InTown) {
      if (PirateAnimation.singletone != null) {
        ConfigPanel.Singleton.BackBtn.SetActive(true);
      }
    }

    NEW_UI_aditional.singletne.UI_evnt_revard.SetActive(true);
    for (int i = 0; i < this.Choose.Length; i++) {
      this.Choose[i].GetComponent<Image>().color = Color.white * 0.95f;
    }

    this.closeWinText.gameObject.SetActive(false);
    // Starts the 1.5-second delay before the close hint appears and before background taps are
    // accepted.
    this.deltaTime = 1.5f;
    this.closeWin = true;
    if (!NewGlobalMap.MapShowed) {
      bool tutor = this.isTutor();
      // Under these tutorial conditions the game is slowed to 0 while the page is open.
      // OnAcceptButtonMobile restores it to 1 when the stored user value is below 0.5.
      if (tutor && !TUT.TUT_team_enabled && TUT.newTUT && TUT.newTUT_visual2 && TUT.proc != 153) {
        H_Core.SetSlowMo(0);
      } else {
        H_Core.SetSlowMo(1);
      }
    }
    // A tutorial page has no rewards, so the selection counts as already made and Accept stays
    // usable.
    SelectedTrophy = 0;
    RequireChoose = false;
    Accept.interactable = true;
    NewControlling.singletone.ExitMouseLook();
    ConfigPanel.Singleton.PushBackActionMobile(this.AcceptBtnAct);
    this.backActionInStack = true;
    this.BackWasVisible = ConfigPanel.Singleton.BackBtn.activeSelf;
    ConfigPanel.Singleton.BackBtn.SetActive(false);
    // During the team tutorial the back button stays visible, even though it was just hidden.
    if (TUT.TUT_team_enabled) {
      ConfigPanel.Singleton.BackBtn.SetActive(true);
    }

    this.CheckButtonsMobile();
    this.SetupContentMobile(true);
    this.ScrollUp();
  }

  /// <summary>
  /// Shows a tutorial page without pushing a back action and without the mobile button and
  /// background setup.
  /// </summary>
  public void ShowTutorialTextWindow(string text) {
    this.Decline.gameObject.SetActive(false);
    this.Accept.transform.localPosition = new Vector3(0, this.Accept.transform.localPosition.y, this.Accept.transform.localPosition.z);
    this.SetWindowOffset();
    this.ValidateAcceptBtnListeners();
    EventTitle.text = H_Localization.GetTextLang("t_title");
    this.MainTextValue = H_Localization.GetTextLang(text).Replace('#', '\n');
    string stack = mainText.text.Replace("{", "<color=#FF4400FF>");
    stack = stack.Replace("}", "</color>");
    this.MainTextValue = stack;
    this.TrophyToChoose.gameObject.SetActive(false);
    for (int i = 0; i < this.Choose.Length; i++) {
      this.Choose[i].gameObject.SetActive(false);
    }

    if (!NewGlobalMap.MapShowed && Events.InTown) {
      if (PirateAnimation.singletone != null) {
        ConfigPanel.Singleton.BackBtn.SetActive(true);
      }
    }

    NEW_UI_aditional.singletne.UI_evnt_revard.SetActive(true);
    for (int i = 0; i < this.Choose.Length; i++) {
      this.Choose[i].GetComponent<Image>().color = Color.white * 0.95f;
    }

    if (!NewGlobalMap.MapShowed) {
      H_Core.SetSlowMo(1);
    }

    this.SelectedTrophy = 0;
    RequireChoose = false;
    Accept.interactable = true;
    NewControlling.singletone.ExitMouseLook();
    this.BackWasVisible = ConfigPanel.Singleton.BackBtn.activeSelf;
    ConfigPanel.Singleton.BackBtn.SetActive(false);
  }

  /// <summary>
  /// Shows the current event as a two-way choice in which each button runs its own delegate. A
  /// button whose delegate is null stays visible but cannot be pressed.
  /// </summary>
  public void SHOW_TEXT_WIN_CHOICE(string OverrideTextBtnAccept, string OverrideTextBtnDecline, float offsetX = 0, bool AllowDecline = false, string OverrideTextAccept = "", string OverrideTextTitle = "", bool moveForward = true,
      H_Core.H_delegate firstBtnAct = null,
      H_Core.H_delegate secondBtnAct = null) {

    // validateBtns is false here, so SHOW_TEXT_WIN neither installs the default listeners nor
    // pushes a back action. The "  " title is only two characters, so the event's own name becomes
    // the title.
    this.SHOW_TEXT_WIN(offsetX, true, OverrideTextAccept, "  ", moveForward, false, true);
    if (firstBtnAct != null) {
      this.Accept.onClick.RemoveAllListeners();
      this.Accept.onClick.AddListener(() => {
        firstBtnAct();
      });
      // Added after the delegate, so the window closes once the delegate has run.
      this.Accept.onClick.AddListener(СloseWindow);
      this.Accept.interactable = true;
      this.acceptText.color = this.acceptColorTextEnabled;
    } else {
      Accept.interactable = false;
      this.acceptText.color = this.acceptColorTextDisabled;
    }

    this.acceptText.text = H_Localization.GetTextLang(OverrideTextBtnAccept);

    if (secondBtnAct != null) {
      this.Decline.onClick.RemoveAllListeners();
      this.Decline.onClick.AddListener(() => {
        secondBtnAct();
      });
      this.Decline.onClick.AddListener(СloseWindow);
      this.Decline.interactable = true;
      this.declineText.color = this.acceptColorTextEnabled;
    } else {
      this.Decline.interactable = false;
      this.declineText.color = this.acceptColorTextDisabled;
    }

    this.declineText.text = H_Localization.GetTextLang(OverrideTextBtnDecline);
    // Decline gets the accept background colour, so both options look the same.
    // ValidateAcceptBtnListeners restores the decline colours in the next window.
    this.Decline.gameObject.GetComponent<Image>().color = this.acceptColorBack;
  }

  /// <summary>
  /// Shows the text step at Events.ShowText_EXE of the current event, together with any reward
  /// slots that directly follow it. Events.ShowText_Event must be set, and that step's param_str[0]
  /// must hold the text key.
  /// </summary>
  public void SHOW_TEXT_WIN(float offsetX = 0, bool AllowDecline = false, string OverrideTextAccept = "", string OverrideTextTitle = "", bool moveForward = true, bool validateBtns = true, bool isMultiChoiseWindow = false) {
    CMD[] eventSCR = Events.ShowText_Event.SCR.ToArray();
    string event_name = Events.ShowText_Event.NAME;
    this.Decline.interactable = true;
    this.Accept.interactable = true;
    // Outside free exploring, the other panels are closed. In free exploring, the cursor is freed
    // unless the exit-to-ship control is showing, and OnAcceptButtonPC locks it again.
    if (!Explore.Singletone.FREE_EXPLORE) {
      ConfigPanel.Singleton.Call_BACK_All();
      ConfigPanel.Singleton.SelectorCONFIG.SetActive(false);
      ConfigPanel.Singleton.SelectorCONFIG.transform.position =
          ConfigPanel.Singleton.buttonsCONFIG[3].transform.position + new Vector3(1, 1, 1);
    } else if (!Explore.Singletone.ExitToShipFromFreeLanding.activeSelf) {
      H_input.Show_Cursor();
      Cursor.lockState = CursorLockMode.None;
    }

    this.Accept.gameObject.SetActive(true);
    this.Decline.gameObject.SetActive(AllowDecline);
    if (validateBtns) {
      this.ValidateAcceptBtnListeners(moveForward);
    }

    if (AllowDecline) {
      // With Decline visible, Accept moves sideways to x = 200 to leave room for it.
      this.Accept.transform.localPosition = new Vector3(200, this.Accept.transform.localPosition.y, this.Accept.transform.localPosition.z);
    } else {
      this.Accept.transform.localPosition = new Vector3(0, this.Accept.transform.localPosition.y, this.Accept.transform.localPosition.z);
    }

    this.SetWindowOffset(offsetX);
    string chechForSfx = string.Empty;
    // Looks ahead at most seven steps, up to EXE+7. The first command 9, 38 or 301 ends the
    // search, and only a command 38 supplies extra text, taken from its first string parameter.
    for (int i = Events.ShowText_EXE + 1; i < eventSCR.Length; i++) {
      if (i > Events.ShowText_EXE + 7)
        break;
      else {
        int cmd = eventSCR[i].cmd;
        if (cmd == 9) {
          chechForSfx = string.Empty;
          break;
        }
        else if (cmd == 38) {
          chechForSfx = eventSCR[i].param_str[0];
          break;
        }
        else if (cmd == 301) {
          chechForSfx = string.Empty;
          break;
        }
      }
    }

    // Overrides of two characters or fewer count as absent, so the event name and the step's own
    // text are used instead.
    if (OverrideTextTitle.Length > 2)
      this.EventTitle.text = H_Localization.GetTextLang(OverrideTextTitle);
    else
      this.EventTitle.text = H_Localization.GetTextLang(event_name);

    if (OverrideTextAccept.Length > 2)
      this.MainTextValue = H_Localization.GetTextLang(OverrideTextAccept).Replace('#', '\n');
    else {
      // Writes the text directly, which skips the visibility toggle. The assignment to
      // MainTextValue a few lines below applies the toggle anyway.
      this.mainText.text = H_Localization.GetTextLang(eventSCR[Events.ShowText_EXE].param_str[0]).Replace('#', '\n');
    }

    string colorSfx = string.Empty;
    colorSfx = "EAEAECFF";
    if (chechForSfx.Length > 1) {
      // The extra text is added in its own colour, and its braces are removed so that the
      // highlight pass below cannot change it.
      MainTextValue += string.Format("\n\n<color=#{0}>", colorSfx) + H_Localization.GetTextLang(chechForSfx).Replace('#', '\n').Replace("{", string.Empty).Replace("}", string.Empty) + "</color>";
    }

    string stack = mainText.text.Replace("{", "<color=#FF4400FF>");
    stack = stack.Replace("}", "</color>");
    this.MainTextValue = stack;
    bool will_recive = false;
    bool select_revard = false;
    // Either of the step's first two integer parameters can set the flags: a value of 1 marks the
    // rewards as received and a value of 2 asks for a selection.
    if (eventSCR[Events.ShowText_EXE].param_int.Count >= 1) {
      if (eventSCR[Events.ShowText_EXE].param_int[0] == 1) {
        will_recive = true;
      }
      if (eventSCR[Events.ShowText_EXE].param_int[0] == 2) {
        select_revard = true;
      }
    }

    if (eventSCR[Events.ShowText_EXE].param_int.Count >= 2) {
      if (eventSCR[Events.ShowText_EXE].param_int[1] == 1) {
        will_recive = true;
      }
      if (eventSCR[Events.ShowText_EXE].param_int[1] == 2) {
        select_revard = true;
      }
    }

    WillReciveGlobal = will_recive;
    // Reads the rewards after both flags are settled, because the header text depends on them.
    this.FillWindowWithGoods(eventSCR, will_recive, select_revard, isMultiChoiseWindow);
    if (!NewGlobalMap.MapShowed && Events.InTown) {
      if (PirateAnimation.singletone != null) {
        ConfigPanel.Singleton.BackBtn.SetActive(true);
      }
    }

    NEW_UI_aditional.singletne.UI_evnt_revard.SetActive(true);
    for (int i = 0; i < this.Choose.Length; i++) {
      this.Choose[i].GetComponent<Image>().color = Color.white * 0.95f;
    }

    if (!NewGlobalMap.MapShowed) {
      H_Core.SetSlowMo(1);
    }
    // Without a selection the window is ready to accept. With a selection that is not already
    // received, Accept waits for a pick. When both flags are set, neither branch runs, and the
    // state left by FillWindowWithGoods and the start of this method stays.
    if (!select_revard) {
      SelectedTrophy = 0;
      RequireChoose = false;
      Accept.interactable = true;
    } else if (!will_recive) {
      SelectedTrophy = -1;
      RequireChoose = true;
      Accept.interactable = false;
    }

    if (!Explore.Singletone.FREE_EXPLORE) {
      NewControlling.singletone.ExitMouseLook();
    }
    if (validateBtns) {
      // On mobile, back is routed to Decline when it is shown and to Accept otherwise.
      if (AllowDecline) {
        ConfigPanel.Singleton.PushBackActionMobile(this.DeclineBtnAct);
      } else {
        ConfigPanel.Singleton.PushBackActionMobile(this.AcceptBtnAct);
      }

      this.backActionInStack = true;
    }

    this.BackWasVisible = ConfigPanel.Singleton.BackBtn.activeSelf;
    ConfigPanel.Singleton.BackBtn.SetActive(false);
    this.CheckButtonsMobile();
    this.SetupContentMobile(false);
    this.ScrollUp();
  }

  /// <summary>
  /// Closes the window after Accept on mobile, whether Accept was pressed, back was pressed or the
  /// background was tapped.
  /// </summary>
  private void OnAcceptButtonMobile() {
    TUT.singletone.BackBTN.GetComponent<Button>().interactable = true;
    if (this.backActionInStack) {
      ConfigPanel.Singleton.PopBackActionMobile();
    }

    this.backActionInStack = false;
    // In the main tutorial the event is dropped without being answered or saved, and the tutorial
    // step moves on unless it equals 1130.
    if (TUT.TUT_enabled) {
      if (TUT.newTUT && TUT.newTUT_visual2 && H_Core.UserSlowMo < 0.5f) {
        H_Core.SetSlowMo(1);
      }

      if (TUT.singletone.TutorDatas != null &&
          TUT.singletone.TutorDatas.Length > 0) {
        for (int i = 0; i < TUT.singletone.TutorDatas.Length; i++) {
          Destroy(TUT.singletone.TutorDatas[i]);
        }
      }

      TUT.singletone.TutorDatas = null;

      Events.ShowText_Event = null;
      this.MySelf.SetActive(false);

      if (TUT.proc != 1130) {
        TUT.proc++;
      }
    } else {
      if (TUT.newTUT && TUT.newTUT_visual2 && H_Core.UserSlowMo < 0.5f) {
        H_Core.SetSlowMo(1);
      }

      // During the team tutorial the back button is shown unless the tutorial was skipped.
      // Otherwise its earlier visibility is restored.
      if (TUT.TUT_team_enabled && !NEW_UI_aditional.tutorWasSkiped) {
        ConfigPanel.Singleton.BackBtn.SetActive(true);
      } else {
        ConfigPanel.Singleton.BackBtn.SetActive(this.BackWasVisible);
      }

      if (TUT.singletone != null && TUT.singletone.TutorDatas != null) {
        if (TUT.singletone.TutorDatas.Length > 0) {
          for (int i = 0; i < TUT.singletone.TutorDatas.Length; i++) {
            Destroy(TUT.singletone.TutorDatas[i]);
          }
        }

        TUT.singletone.TutorDatas = null;
      }

      this.OnAcceptButtonSame();
      }

    // A pending callback takes the place of the town back navigation. The precedence is (no team
    // tutorial and no market tutorial) or tutorial skipped.
    if (this.OnAcceptAction != null) {
      this.OnAcceptAction();
      this.OnAcceptAction = null;
    } else if (Events.InTown) {
      if (!TUT.TUT_team_enabled && !TUT.TUT_market_enabled || NEW_UI_aditional.tutorWasSkiped) {
        ConfigPanel.Singleton.Call_BACK();
      }
    }

    // Resets the visible area to its full height after the window closes.
    this.visibleAreaTransform.sizeDelta
        = new Vector2(this.visibleAreaTransform.sizeDelta.x,
            VisibleAreaMaxHeight);
  }

  /// <summary>
  /// Fills the reward slots from the run of command 11 steps that follows the current step. In each
  /// such step, param_int[0] is the reward id and param_int[1] is the amount. Only consecutive
  /// command 11 steps count, because the first other command ends both loops.
  /// </summary>
  private void FillWindowWithGoods(CMD[] eventSCR, bool will_recive, bool select_revard, bool isMultiChoiseWindow) {
    int choises_count = 0;
    int choises_pen = 0;
    for (int i = Events.ShowText_EXE + 1; i < eventSCR.Length; i++) {
      if (eventSCR[i].cmd == 11) {
        choises_count++;
        // The net sum decides the header. For example, amounts 50 and -20 give 30, which selects
        // the "gain" text. Amounts that add up to 0 set no header text.
        choises_pen += eventSCR[i].param_int[1];
        continue;
      }

      break;
    }

    if (choises_count == 0) {
      this.TrophyToChoose.gameObject.SetActive(false);
      for (int i = 0; i < this.Choose.Length; i++) {
        this.Choose[i].gameObject.SetActive(false);
      }
    } else {
      this.TrophyToChoose.gameObject.SetActive(true);
      this.SelectedTrophy = -1;
      for (int i = 0; i < this.Choose.Length; i++) {
        // Slots past the number of rewards are hidden. The remaining slots start unselected.
        this.Choose[i].gameObject.SetActive(i < choises_count);
        this.Choose[i].GetComponent<Image>().color = Color.white * 0.95f;
      }

      int choise = 0;
      for (int i = Events.ShowText_EXE + 1; i < eventSCR.Length; i++) {
        if (eventSCR[i].cmd == 11) {
          int count = eventSCR[i].param_int[1];
          int id = eventSCR[i].param_int[0];
          // A negative amount is shown as it is, with no plus sign and no booster.
          if (count < 0) {
            this.Choose[choise].transform.GetChild(0).GetComponent<Text>().text = eventSCR[i].param_int[1].ToString() + " ";
            ChooseCOUNT[choise] = eventSCR[i].param_int[1];
          } else {
            // Id -200 replaces the script amount with a base that depends on the level type and
            // picks a value within a quarter of it. For example, base 1000 gives range 250, and
            // Random.Range(750, 1250) returns 750 to 1249.
            if (id == -200) {
              if (Explore.Level_Type == 0) {
                eventSCR[i].param_int[1] = 1000;
              } else if (Explore.Level_Type == 1) {
                eventSCR[i].param_int[1] = 600;
              } else if (Explore.Level_Type == 2) {
                eventSCR[i].param_int[1] = 1200;
              } else if (Explore.Level_Type == 3) {
                eventSCR[i].param_int[1] = 500;
              } else if (Explore.Level_Type == 5) {
                eventSCR[i].param_int[1] = 600;
              } else if (Explore.Level_Type == 6) {
                eventSCR[i].param_int[1] = 800;
              } else if (Explore.Level_Type == 7) {
                eventSCR[i].param_int[1] = 500;
              } else {
                eventSCR[i].param_int[1] = 700;
              }

              int range = eventSCR[i].param_int[1] / 4;
              int val = UnityEngine.Random.Range(eventSCR[i].param_int[1] - range,
                  eventSCR[i].param_int[1] + range);
              ChooseCOUNT[choise] = val;
            } else {
              // Any other non-negative amount is copied from the event's script unchanged.
              ChooseCOUNT[choise] = Events.ShowText_Event.SCR[i].param_int[1];
            }

            this.Choose[choise].transform.GetChild(0).GetComponent<Text>().text = GetAmmountChangeString(ChooseCOUNT[choise]);
          }

          // Ids -201, -202 and -203 are replaced by a random real item id and amount. The new id
          // then selects the icon below, so the booster branch for -200 no longer applies to them.
          if (id == -201) {
            ChooseCOUNT[choise] = 1;
            if (Explore.Level_Type == 0) {
              // The random value is scaled so that each band is 0.1 wide. For example, scaling by
              // 0.6 gives six equally likely bands. Integer Random.Range excludes its upper bound,
              // so (34, 37) returns 34, 35 or 36.
              float xx = UnityEngine.Random.value * 0.6f;
              if (xx < 0.1f)
                id = UnityEngine.Random.Range(34, 37);
              else if (xx < 0.2f)
                id = UnityEngine.Random.Range(41, 43);
              else if (xx < 0.3f)
                id = UnityEngine.Random.Range(262, 264);
              else if (xx < 0.4f)
                id = UnityEngine.Random.Range(276, 280);
              else if (xx < 0.5f) {
                ChooseCOUNT[choise] = UnityEngine.Random.Range(50, 70);
                id = 313;
              } else {
                ChooseCOUNT[choise] = UnityEngine.Random.Range(10, 30);
                id = 319;
              }
            } else if (Explore.Level_Type == 1)
            {
              float xx = UnityEngine.Random.value * 0.4f;
              if (xx < 0.1f)
                id = UnityEngine.Random.Range(34, 37);
              else if (xx < 0.2f)
                id = UnityEngine.Random.Range(41, 43);
              else if (xx < 0.3f) {
                ChooseCOUNT[choise] = UnityEngine.Random.Range(50, 80);
                id = UnityEngine.Random.Range(23, 33);
              }
              else
                id = UnityEngine.Random.Range(197, 203);
            } else if (Explore.Level_Type == 2)
            {
              float xx = UnityEngine.Random.value * 0.3f;
              if (xx < 0.1f)
                id = 220;
              else if (xx < 0.2f) {
                ChooseCOUNT[choise] = UnityEngine.Random.Range(70, 80);
                id = 28;
              }
              else {
                ChooseCOUNT[choise] = UnityEngine.Random.Range(120, 200);
                id = 51;
              }
            } else if (Explore.Level_Type == 3)
            {
              id = UnityEngine.Random.Range(285, 292);
            } else if (Explore.Level_Type == 5) {
              ChooseCOUNT[choise] = 6;
              id = 57;
            } else if (Explore.Level_Type == 6) {
              float xx = UnityEngine.Random.value * 0.3f;
              if (xx < 0.1f) {
                ChooseCOUNT[choise] = UnityEngine.Random.Range(7, (15));
                id = 59;
              } else if (xx < 0.2f) {
                ChooseCOUNT[choise] = UnityEngine.Random.Range(15, (20));
                id = 305;
              } else {
                ChooseCOUNT[choise] = UnityEngine.Random.Range(10, (15));
                id = 306;
              }
            } else if (Explore.Level_Type == 7) {
              float xx = UnityEngine.Random.value * 0.3f;
              if (xx < 0.1f) {
                ChooseCOUNT[choise] = UnityEngine.Random.Range(40, 60);
                id = 314;
              } else if (xx < 0.2f) {
                ChooseCOUNT[choise] = UnityEngine.Random.Range(150, 200);
                id = 30;
              } else {
                ChooseCOUNT[choise] = UnityEngine.Random.Range(40, 60);
                id = 29;
              }
            } else {
              float xx = UnityEngine.Random.value * 0.3f;
              if (xx < 0.1f) {
                ChooseCOUNT[choise] = UnityEngine.Random.Range(150, 200);
                id = 25;
              } else if (xx < 0.2f) {
                ChooseCOUNT[choise] = UnityEngine.Random.Range(150, 200);
                id = 30;
              } else {
                id = 197;
              }
            }

            this.Choose[choise].transform.GetChild(0).GetComponent<Text>().text = GetAmmountChangeString(ChooseCOUNT[choise]);
          } else if (id == -202) {
            ChooseCOUNT[choise] = 1;
            id = UnityEngine.Random.Range(336, 349);
            this.Choose[choise].transform.GetChild(0).GetComponent<Text>().text = GetAmmountChangeString(ChooseCOUNT[choise]);
          } else if (id == -203) {
            // Amount from 2 to 5, or from 10 to 12 for level type 7. Each of the two ids is picked
            // about half the time.
            ChooseCOUNT[choise] = UnityEngine.Random.Range(2, (6));
            if (Explore.Level_Type == 7) {
              ChooseCOUNT[choise] = UnityEngine.Random.Range(10, (13));
            }

            if (UnityEngine.Random.value > 0.5f) {
              id = 44;
            } else {
              id = 326;
            }

            this.Choose[choise].transform.GetChild(0).GetComponent<Text>().text = GetAmmountChangeString(ChooseCOUNT[choise]);
          }

          // Amounts for id -200 are multiplied by the purchase booster. For example, 900 with a
          // booster of 2 is shown as "+1800 ".
          if (id == -200) {
            ChooseCOUNT[choise] *= Purchaser.BoosterMult;
            this.Choose[choise].transform.GetChild(0).GetComponent<Text>().text = GetAmmountChangeString(ChooseCOUNT[choise]);
            this.Choose[choise].transform.GetChild(1).GetComponent<Image>().sprite = H_Notify.singletone.Piastr_Icon;
          } else if (id == -2) {
            // Only positive amounts are boosted, so a loss of -50 stays -50.
            ChooseCOUNT[choise] *= ChooseCOUNT[choise] > 0 ? Purchaser.BoosterMult : 1;
            this.Choose[choise].transform.GetChild(0).GetComponent<Text>().text = GetAmmountChangeString(ChooseCOUNT[choise]);
            this.Choose[choise].transform.GetChild(1).GetComponent<Image>().sprite = H_Notify.singletone.Piastr_Icon;
          } else if (id == -1) {
            this.Choose[choise].transform.GetChild(1).GetComponent<Image>().sprite = H_Notify.singletone.Gold_Icon;
          } else {
            // Any other id indexes the goods list directly, so it must be a valid index there.
            Tovar tovar = ConfigPanel.Singleton.TowarListLoad.Tovars[id];
            ChooseTov[choise] = tovar;
            ConfigPanel.SetIconTovar(tovar, this.Choose[choise].transform.GetChild(1).GetComponent<Image>(), true);
          }

          choise++;
        } else {
          break;
        }
      }

      choise++;
    }

    // The header says whether the rewards are chosen, gained or lost. The "will_" keys are used
    // for windows that are already received and for choice windows.
    if (choises_count != 0) {
      if (will_recive || isMultiChoiseWindow) {
        if (select_revard) {
          this.TrophyToChoose.text = H_Localization.GetTextLang("will_choose_trophy");
        } else if (choises_pen > 0) {
          this.TrophyToChoose.text = H_Localization.GetTextLang("will_you_gain");
        } else if (choises_pen < 0) {
          this.TrophyToChoose.text = H_Localization.GetTextLang("will_you_lost");
        }
      } else {
        if (select_revard) {
          this.TrophyToChoose.text = H_Localization.GetTextLang("choose_trophy");
        } else if (choises_pen > 0) {
          this.TrophyToChoose.text = H_Localization.GetTextLang("you_gain");
        } else if (choises_pen < 0) {
          this.TrophyToChoose.text = H_Localization.GetTextLang("you_lost");
        }
      }
    }
  }

  /// <summary>
  /// Closes the window on PC and locks the cursor again when free exploring without the
  /// exit-to-ship control.
  /// </summary>
  private void OnAcceptButtonPC() {
    if (Explore.Singletone.FREE_EXPLORE && !Explore.Singletone.ExitToShipFromFreeLanding.activeSelf) {
      H_input.Hide_Cursor();
      Cursor.lockState = CursorLockMode.Locked;
    }

    // In the main tutorial the event is dropped without being answered, and the tutorial step
    // moves on.
    if (TUT.TUT_enabled) {
      ConfigPanel.Singleton.BackBtn.SetActive(this.BackWasVisible);

      Events.ShowText_Event = null;
      this.MySelf.SetActive(false);
      TUT.proc++;
    } else {
      ConfigPanel.Singleton.BackBtn.SetActive(this.BackWasVisible);

      this.OnAcceptButtonSame();
    }

    Events.Singletone.NEW_DisablingEnablingEventsPoint(null);
  }

  /// <summary>
  /// Records a forward answer for the current event. When the step asks for a journal entry, the
  /// current in-game date is stored as year×10000 + month×100 + day; for example, year 3, month 4,
  /// day 5 gives 30405.
  /// </summary>
  private void OnAcceptButtonSame() {
    if (Events.ShowText_Event != null) {
      if (Events.ShowText_Event.SCR[Events.ShowText_EXE].param_journ_save != -1) {
        SaveDataMap map = SavesManager.Profile.map;
        int value_to_save = map.year * 10000 + map.month * 100 + map.day;
        Events.ShowText_Event.SCR[Events.ShowText_EXE].param_journ_save.Set(value_to_save);
      }

      singletone.MySelf.SetActive(false);
      Events.ShowText_Event.Answer_FORVARD = true;
      // Events is notified with the answered event first. In town it is notified a second time
      // with null.
      Events.Singletone.NEW_DisablingEnablingEventsPoint(Events.ShowText_Event);
      Events.ShowText_Event = null;
      if (Events.InTown)
        Events.Singletone.NEW_DisablingEnablingEventsPoint(null);
      Events.Singletone.Refresh_small_icons();
      ConfigPanel.RecalcMass();
    } else {
      this.MySelf.SetActive(false);
    }

    // Saves in every case, including when there was no event.
    H_Core.GLOBAL_SAVE();
  }

  // MOBILE
  public void AcceptBtnAct() {
    this.OnAcceptButtonMobile();
  }

  /// <summary>
  /// Answers the event as "back" rather than forward. Unlike accept, it neither saves nor pops the
  /// back-action stack.
  /// </summary>
  public void AcceptBtnActOptionBack() {
    ConfigPanel.Singleton.BackBtn.SetActive(BackWasVisible);
    if (Events.ShowText_Event != null) {
      Events.ShowText_Event.Answer_BACK = true;
      Events.ShowText_Event.Answer_FORVARD = false;
      Events.Singletone.NEW_DisablingEnablingEventsPoint(Events.ShowText_Event);
      Events.ShowText_Event = null;
      MySelf.SetActive(false);
    }
  }

  /// <summary>
  /// Closes a choice window after a button's delegate has run. In town, it also navigates back
  /// unless the team or market tutorial is running without having been skipped.
  /// </summary>
  public void СloseWindow() {
    ConfigPanel.Singleton.BackBtn.SetActive(BackWasVisible);
    if (Events.InTown) {
      if (!TUT.TUT_team_enabled && !TUT.TUT_market_enabled || NEW_UI_aditional.tutorWasSkiped) {
        ConfigPanel.Singleton.Call_BACK();
      }
    }

    MySelf.SetActive(false);
    Events.ShowText_Event = null;
  }

  /// <summary>
  /// Declines the current event. Any pending accept callback is discarded without running.
  /// </summary>
  public void DeclineBtnAct() {
    if (this.backActionInStack) {
      ConfigPanel.Singleton.PopBackActionMobile();
    }

    this.backActionInStack = false;
    if (this.OnAcceptAction != null) {
      OnAcceptAction = null;
    }

    this.visibleAreaTransform.sizeDelta
        = new Vector2(this.visibleAreaTransform.sizeDelta.x,
            VisibleAreaMaxHeight);
    ConfigPanel.Singleton.BackBtn.SetActive(BackWasVisible);
    // OVERALL
    if (Events.ShowText_Event != null) {
      MySelf.SetActive(false);
      Events.ShowText_Event.ENABLE.Set(0);
      Events.ShowText_Event.EXE.Set(0);
      Events.ShowText_Event.debug_EXE = 0;
      Events.ShowText_Event.Answer_BACK = false;
      Events.ShowText_Event.Answer_FORVARD = false;
      Events.ShowText_Event.SCR[0].param_bool[0] = false;
      Events.ShowText_Event = null;
      QWEST_window.singletone.CallWindow();
    }
  }

  // MOBILE
  private void Start() {
    // Registers this instance and sets up the quest window from the assigned reference before the
    // mobile layout is applied.
    singletone = this;
    QWEST_window.singletone = this.callit;
    QWEST_window.singletone.InitForFreeVersion();
    this.SetupUIMobile();
  }

  /// <summary>
  /// Applies the mobile sizes: 82-unit button height, font size 40, 165×205 reward cells, and
  /// choice labels moved down to y = -70.
  /// </summary>
  private void SetupUIMobile() {
    RectTransform acceptRect = this.Accept.GetComponent<RectTransform>();
    acceptRect.sizeDelta = new Vector2(acceptRect.sizeDelta.x, 82);
    RectTransform declineRect = this.Decline.GetComponent<RectTransform>();
    declineRect.sizeDelta = new Vector2(declineRect.sizeDelta.x, 82);
    Text acceptmainText = this.Accept.transform.GetChild(0).GetComponent<Text>();
    Text declinetext = this.Decline.transform.GetChild(0).GetComponent<Text>();
    acceptmainText.fontSize = declinetext.fontSize = 40;

    this.contentRewardLayoutGroup.cellSize = new Vector2(165, 205);

    for (int i = 0; i < this.Choose.Length; i++) {
      RectTransform chooseTextRect =
          this.Choose[i].transform.GetChild(0).GetComponent<RectTransform>();
      chooseTextRect.anchoredPosition = new Vector2(chooseTextRect.anchoredPosition.x, -70);
      Text choosetext = this.Choose[i].transform.GetChild(0).GetComponent<Text>();
      choosetext.fontSize = 40;
    }

    this.EventTitle.color = Color.white;
  }

  private void Update() {
    if (!this.MySelf.activeSelf) {
      return;
    }

    // Once a slot is picked, Accept is enabled on every frame. When a choice is required, only the
    // picked icon stays at full colour.
    if (SelectedTrophy != -1) {
      this.Accept.interactable = true;
      if (RequireChoose) {
        for (int i = 0; i < Choose.Length; i++) {
          if (SelectedTrophy == i) {
            Choose[i].transform.GetChild(1).GetComponent<Image>().color =
                Color.white;
          } else {
            Choose[i].transform.GetChild(1).GetComponent<Image>().color =
                Disab;
          }
        }
      }
    }

    if (this.closeWin) {
      if (NEW_UI_aditional.singletne.UI_evnt_revard.activeSelf) {
        if (this.isTutor()) {
          // Unscaled time keeps the countdown running while the game is slowed. The hint appears
          // once, because closeWin is then cleared.
          this.deltaTime -= Time.unscaledDeltaTime;
          if (this.deltaTime <= 0) {
            this.closeWin = false;
            this.closeWinText.gameObject.transform.GetChild(0).gameObject.GetComponent<Text>().text =
                H_Localization.GetTextLang("closeWin");
            this.closeWinText.gameObject.SetActive(true);
          }
        }
      }
    }
  }

  /// <summary>
  /// True when any of the seven tutorial flags is set.
  /// </summary>
  public bool isTutor() {
    return TUT.TUT_controls_enable || TUT.TUT_enabled ||
           TUT.TUT_journal_enabled ||
           TUT.TUT_market_enabled ||
           TUT.TUT_swimming_enabled ||
           TUT.TUT_team_enabled ||
           TUT.TUT_town_enabled;
  }

  private void CheckButtonsMobile() {
    // A lone Accept is hidden on mobile, and BgOnPointerClick then treats a background tap as
    // accept.
    if (this.Accept.gameObject.activeSelf && !this.Decline.gameObject.activeSelf) {
      this.Accept.gameObject.gameObject.SetActive(false);
    }
  }

  public void BgOnPointerClick() {
    // During a tutorial, taps are ignored until the 1.5-second delay has passed.
    if (this.isTutor() && deltaTime > 0) {
      return;
    }

    this.closeWin = false;
    if (this.closeWinText.gameObject.activeSelf) {
      this.closeWinText.gameObject.SetActive(false);
    }

    // When both buttons are shown, the player must press one of them, so a background tap only
    // hides the hint.
    if (this.Accept.gameObject.activeSelf && this.Decline.gameObject.activeSelf) {
      return;
    }

    // The back action is popped here, and the flag is cleared so that the accept or decline
    // handler below does not pop it again.
    if (this.backActionInStack) {
      ConfigPanel.Singleton.PopBackActionMobile();
    }

    this.backActionInStack = false;
    if (!this.Accept.gameObject.activeSelf && !this.Decline.gameObject.activeSelf) {
      this.AcceptBtnAct();
    } else if (this.Decline.gameObject.activeSelf) {
      this.DeclineBtnAct();
    }
  }

  private void SetupContentMobile(bool isTutorial) {
    mainText.alignment = isTutorial ? TextAnchor.MiddleCenter : TextAnchor.MiddleLeft;
    Color bgColor = this.mobileBgColor;
    // A normal event in town shown over the pirate animation gets a transparent background.
    // Tutorial pages always use the mobile colour.
    if (!isTutorial && Events.InTown && PirateAnimation.singletone) {
      bgColor = Color.clear;
    }

    this.bgImage.color = bgColor;
  }

  private void ScrollUp() {
    this.scroll.verticalNormalizedPosition = 1f;
  }

  private void SetWindowOffset(float offsetX = 0) {
    float ioffset = 0;
    // The inset is added only on iPhone X and only for a non-zero offset. For example, offset 100
    // with an inset of 44 places the window at x = 144.
    if (H_Core.IsIphoneX && offsetX != 0) {
      ioffset = NEW_UI_aditional.singletne.RectTransform.offsetMin.x;
    }

    MySelf.GetComponent<RectTransform>().anchoredPosition =
        new Vector2(offsetX + ioffset, 0);
  }

  /// <summary>
  /// Resets both buttons to the default listeners, colours and labels, undoing the custom setup
  /// made by SHOW_TEXT_WIN_CHOICE.
  /// </summary>
  private void ValidateAcceptBtnListeners(bool moveForward = true) {
    this.Accept.onClick.RemoveAllListeners();

    if (moveForward) {
      this.Accept.onClick.AddListener(this.AcceptBtnAct);
    } else {
      this.Accept.onClick.AddListener(this.AcceptBtnActOptionBack);
    }

    this.Decline.gameObject.GetComponent<Image>().color = this.diclineColorBack;
    this.declineText.color = diclineColorText;
    this.acceptText.color = this.acceptColorTextEnabled;

    this.Decline.onClick.RemoveAllListeners();
    this.Decline.onClick.AddListener(this.DeclineBtnAct);

    this.acceptText.text = H_Localization.GetTextLang("Accept");
    this.declineText.text = H_Localization.GetTextLang("cancel");
  }

  private static string GetAmmountChangeString(int ammount) {
    // Positive amounts and zero get a plus sign, and every result ends with a space. For example,
    // 5 gives "+5 ", -5 gives "-5 " and 0 gives "+0 ".
    return ammount < 0 ? ammount.ToString() + " " : "+" + ammount + " ";
  }
}
