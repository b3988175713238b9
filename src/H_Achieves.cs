/*
 * Runs the achievements window. A saved progress value per achievement is compared against the
 * static requirements table to decide what is unlocked. Awake checks that the table covers the
 * enum, registers the singleton and subscribes to profile loads, and OnProfileLoaded caches the
 * saved values and repaints the buttons. During gameplay, LateUpdate runs MyUpdate every five
 * seconds of H_Core.TF time; MyUpdate re-tints the buttons, tests game state and calls
 * UnlockAchieve. UnlockAchieve stores the value, shows a notification, reports to Social and
 * saves.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class H_Achieves : BaseWindow
{
	/// <summary>
	/// Assigned in Awake, so other code reaches whichever instance woke last.
	/// </summary>
	public static H_Achieves singletone;
	/// <summary>
	/// Indexed by the integer value of Achievement, so the array order has to follow the enum
	/// order.
	/// </summary>
	public AchievementDescriptor[] AchievesAsBtn;

    public Image Selector;
	public Text Describe;

    public GameObject descriptionPanel;
	
	public Image LoginGCBtnImage;
	public Color LoginGCSuccessColor;
	
	bool gameClientChecked;
	/// <summary>
	/// Becomes true after the first bulk report to Social and is never reset, so that report runs
	/// once per instance.
	/// </summary>
	bool gameCenterChecked;
	
	/// <summary>
	/// Accumulates H_Core.TF only while gameplay is running, and is reset to zero each time a check
	/// fires.
	/// </summary>
	float checkTimer;
	
	/// <summary>
	/// Set in OnProfileLoaded; GetAchValue reads through it, so it must be set before any unlock
	/// test runs.
	/// </summary>
	SaveDataAchievements achievements;
	
	/// <summary>
	/// The description key is built from the index, e.g. index 3 reads "ach_desc_3".
	/// </summary>
	public void SelectAchieve(int index)
	{
        Selector.enabled = true;
        Selector.transform.position = AchievesAsBtn[index].transform.position;
        descriptionPanel.SetActive(true);
        Describe.text = H_Localization.GetTextLang("ach_desc_"+index, string.Empty);
	}

    public void OpenGameCentr()
	{
	}

	/// <summary>
	/// Only ever sets the success colour and never restores the previous one.
	/// </summary>
	void UpdateLoginGCButton()
	{
		if(H_Menu.singletone.LastGCLoginSuccess)
		{
			LoginGCBtnImage.color = LoginGCSuccessColor;
		}
	}
	
	/// <summary>
	/// Returns false and changes nothing if the achievement is already unlocked or its button is
	/// inactive. syncAch skips the notification and the Social report, but the value is still
	/// saved.
	/// </summary>
	public bool UnlockAchieve(Achievement ach, bool unlockInClient = true, bool syncAch=false)
	{
	    if (IsAchUnlocked(ach) || !GetAchButton(ach).gameObject.activeSelf) return false;
	    Debug.Log("Achievements: UnlockAchieve: "+ach);
	    //LOGIC
	    SavesManager.Profile.achievements.achievementValues[(int) ach].Set(requirements[ach]);
	    GetAchButton(ach).GetComponent<Image>().color = Color.white;
	    //NOTIFY
	    for (int i = 0; i < 5; i++)
	    {
	        // Takes the first of five slots whose fifth child text is not "notf_achieve". If all
	        // five already hold one, no notification is shown.
	        if (H_Notify.singletone.Notify[i].transform.GetChild(4).GetComponent<Text>().text != "notf_achieve"&&!syncAch)
	        {
	            // The slot is scaled to 2x and centred horizontally before AddNotify fills it.
	            Vector3 sc = H_Notify.singletone.Notify[i].transform.localScale;
	            sc.x = 2.0f;
	            sc.y = 2.0f;
	            H_Notify.singletone.Notify[i].transform.localScale = sc;
	            
	            Vector3 rt = H_Notify.singletone.Notify[i].rectTransform.anchoredPosition;
	            rt.x = 0;
	            H_Notify.singletone.Notify[i].rectTransform.anchoredPosition = rt;
	            
	            H_Notify.AddNotify(GetAchButton(ach).GetComponent<Image>().sprite, 4f, false, "notf_achieve", false, false, true, i, true);
	            
	            break;
	        }
	    }

	    //PLAY GAMES
        Debug.Log("Achievements: report progress");
	    // 100.0 is the percentage Social.ReportProgress treats as complete, and the report is sent
	    // only when signed in.
	    if (Social.localUser.authenticated&&!syncAch)
	    {
            Social.ReportProgress(GetAchButton(ach).GetAchievementId(), 100.0, OnReportFinished);
        }
        
	    //SAVE
	    H_Core.GLOBAL_SAVE(true, true, true, true);
        return true;
	}

    public static void OnReportFinished(bool result)
    {
        if (result)
            Debug.Log("Achievements: Successfully reported progress");
        else
            Debug.Log("Achievements: Failed to report progress");
    }

    /// <summary>
    /// Logs one error for each enum value missing from requirements, because IsAchUnlocked indexes
    /// the dictionary directly.
    /// </summary>
    void Awake()
	{
        foreach (Achievement a in System.Enum.GetValues(typeof(Achievement)))
        {
            if(!requirements.ContainsKey(a)){Debug.LogError("Achievements: Requirement not set for achieve: "+a);}
        }
	    singletone = this;
        SavesManager.Subscribe(OnProfileLoaded);
    }

    void OnDestroy()
    {
        SavesManager.Unsubscribe(OnProfileLoaded);
    }

    void OnProfileLoaded(object obj)
    {
        achievements = SavesManager.Profile.achievements;
        
        Init();
    }

    private void Init()
    {
        RefreshAchWindow();
    }

    #region UTIL
    /// <summary>
    /// GetAchValue returns -1 for an index past the saved array, which is below every requirement,
    /// so that achievement reads as locked.
    /// </summary>
    public bool IsAchUnlocked(Achievement a)
    {
        return GetAchValue(a) >= requirements[a];
    }

    public int GetAchValue(Achievement a)
    {
        int i=(int)a;
        if (i >= achievements.achievementValues.Length)
        {
            Debug.LogError("GetAchValue: Wrong achievement index: " + i + ", length=" + SavesManager.Profile.achievements.achievementValues.Length);
            return -1;
        }
        return achievements.achievementValues[i].Get();
    }

    /// <summary>
    /// Returns null when the index is past the end of AchievesAsBtn.
    /// </summary>
    private AchievementDescriptor GetAchButton(Achievement a)
    {
        int i = (int) a;
        if (i >= AchievesAsBtn.Length)
        {
            Debug.LogError("GetAchButton: Wrong achievement index: " + i + ", length=" + AchievesAsBtn.Length);
            return null;
        }
        return AchievesAsBtn[i];
    }

    private void RefreshAchievementsImages()
    {
        foreach (Achievement a in System.Enum.GetValues(typeof(Achievement)))
        {
            // Multiplying white by 0.5 also halves alpha, so locked buttons show as (0.5, 0.5,
            // 0.5, 0.5).
            GetAchButton(a).GetComponent<Image>().color = Color.white* (IsAchUnlocked(a) ? 1f : 0.5f);
        }
    }

    void RefreshAchievementsInGameClient()
    {
    }

    public void RefreshAchWindow()
    {
        RefreshAchievementsImages();
        RefreshAchievementsInGameClient();
    }
    #endregion

    void LateUpdate()
    {
        int_z[] a = SavesManager.Profile.achievements.achievementValues;
        // An empty array means no profile data is present yet, so no check runs.
        if (a.Length == 0)
        {
            return;
        }
        
	    // The timer pauses outside main gameplay or while the black screen is active.
	    if(H_Core.Main_Gameplay && !H_blackScreen.singletone.gameObject.activeSelf)
	    {
	        checkTimer += H_Core.TF;
            // Any time beyond five seconds is discarded, e.g. 5.1 resets to 0, not 0.1.
            if (checkTimer > 5.0f)
            {
                checkTimer = 0;
                MyUpdate();
            }
	    }
	}

	private void MyUpdate()
	{
        RefreshAchievementsImages();

        

        //######################################################################
        //###########                 LOGIC                    #################
        //######################################################################

        //### LEGEND
        if (!IsAchUnlocked(Achievement.Legends) && SavesManager.Statictics.legendsDone == requirements[Achievement.Legends])
        {
            UnlockAchieve(Achievement.Legends);
        }
        
        //### OCCAR
        if (!IsAchUnlocked(Achievement.Oscars) && SavesManager.Profile.GetTowarCountUNIVERSAL(TowarListLoad.Oscar._SysIndex, 0)==3)
        {
            UnlockAchieve(Achievement.Oscars);
        }

        //### ASPID
        if(!IsAchUnlocked(Achievement.PoisonedAspid) && Journal.snake>=100)
        {
            UnlockAchieve(Achievement.PoisonedAspid);
        }
        
        //### TEAM
        if (!IsAchUnlocked(Achievement.TeamRecover))
        {
            int officers = SavesManager.Profile.GetTowarCountTypeUNIVERSAL(AWE_global.SlotType.Officer_Abordage, 0);
            officers += SavesManager.Profile.GetTowarCountTypeUNIVERSAL(AWE_global.SlotType.Officer_Canon, 0);
            officers += SavesManager.Profile.GetTowarCountTypeUNIVERSAL(AWE_global.SlotType.Officer_Parus, 0);

            // The three officer slot counts must total exactly 15.
            if (officers == 15)
            {
                UnlockAchieve(Achievement.TeamRecover);
            }
        }
        
        //### TORNADOS
        if (!IsAchUnlocked(Achievement.Tornados) && H_Network.singletone.torn1.showed&& H_Network.singletone.torn2.showed)
	    {
            UnlockAchieve(Achievement.Tornados);
	    }

        //######################################################################
        //###########                GCLIENT                   #################
        //######################################################################
        RefreshAchievementsInGameClient();

        //######################################################################
        //###########               GAMES                    #################
        //######################################################################
        if (!gameCenterChecked && Social.localUser.authenticated)
	    {
	        gameCenterChecked = true;
	        foreach (Achievement a in System.Enum.GetValues(typeof(Achievement)))
	        {
                if(IsAchUnlocked(a))Social.ReportProgress(GetAchButton(a).GetAchievementId(), 100.00, OnReportFinished);
	        }
        }
	}

    #region override
    public override void Close()
    {
        base.Close();
    }
    #endregion

    /// <summary>
    /// Threshold each saved value must reach; UnlockAchieve writes this number as the value.
    /// </summary>
    public static Dictionary<Achievement, int> requirements = new Dictionary<Achievement, int>()
    {
        {Achievement.Manuevers, 50},
        {Achievement.Legends, 21},
        {Achievement.Oscars, 1},
        {Achievement.Forts, 10},
        {Achievement.Piastres, 1},
        {Achievement.FractionRating, 1},
        {Achievement.RamKills, 25},
        {Achievement.Boarding, 10},
        {Achievement.PoisonedAspid, 1},
        {Achievement.TeamRecover, 1},
        {Achievement.LeviathanDeaths, 3},
        {Achievement.Multiplayer, 100},
        {Achievement.Tutor, 1},
        {Achievement.Tornados, 1},
        {Achievement.MeetDev, 10},
        {Achievement.DlcLanging, 1},
        {Achievement.DlcChina, 1},
        {Achievement.Doctor, 1},
        {Achievement.CreatureProtector, 1},
        {Achievement.Deceiver, 1},
        {Achievement.Saint, 1},
        {Achievement.Maestro, 1},
        {Achievement.Tricky, 1}
    };
}
