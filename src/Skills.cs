/*
 * Drives the skill-tree window, where the player spends XP points (SkillPrice each) to raise one
 * of twelve skill values held in a SaveDataSkills object. That object is swapped for the profile's
 * own copy once the profile loads. Buttons come in pairs, two per branch across six branches, and
 * each branch lights stars from the sum of its pair. SelectSkill fills the description and level
 * texts from localized strings and decides whether Learn is offered. Learn and ResetAct change the
 * values, call RefreshSkillWindow to redraw stars, locks and the reset button and reselect the
 * current skill, then ask ConfigPanel to recalculate ship parameters.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class Skills : SingletonMonoBehaviour<Skills> {
    public RectTransform BookPanel, XpPointsPanel;
    public Text BooksHave, Desription;
    public RectTransform Selector;
    public RectTransform[] ButtonsPos;
    public GameObject[] ButtonsLOCK;
    public GameObject LearnBtn, ResetBtn;
    public Text XpPointsCount;

    public Text[] SkillLevelTexts;
    public Text[] SkillLevelPrices;
    public Image[] SkillLevelImages;

    public GameObject[] LearnedRepair;
    public GameObject[] LearnedHeal;
    public GameObject[] LearnedShoot;
    public GameObject[] LearnedArtef;
    public GameObject[] LearnedSail;
    public GameObject[] LearnedAbord;

    public HelpContentData HelpData;
   
    /// <summary>
    /// Default instance until OnProfileLoaded replaces it with the profile's skills; every read and
    /// increment below goes through this field.
    /// </summary>
    private SaveDataSkills skills = new SaveDataSkills();

    /// <summary>
    /// Cost in skill points of one level: Learn deducts it, ResetAct refunds it per point, each
    /// level line shows it, and SelectSkill requires it before offering Learn.
    /// </summary>
    public static int SkillPrice {
        get { return 50; }
    }

    public static Tovar SkillCurrency {
        get { return TowarListLoad.XP_pointTowar; }
    }

    public static Sprite SkillCurrencyIcon {
        get { return H_Notify.singletone.XP_Icon; }
    }

    public void WriteBook() {
	}

    public void ResetAct() {
	    // Runs only if the player confirms the reset dialog; nothing changes before that.
	    H_Core.H_delegate yes    = () => {
	        ResetBtn.GetComponent<Button>().interactable = false;
	        ResetBtn.transform.GetChild(0).GetComponent<Text>().color = new Color32(81,86,90,159); 

	        // Read before ResetValues so the refund is based on the points held before the reset.
	        int SpentPoints = skills.Summ;

            skills.ResetValues();

            // Two points are not refunded: with a Summ of 5, the refund is (5 - 2) * 50 = 150
            // points.
            SpentPoints -= 2;

	        int Price = SpentPoints*SkillPrice;

	        SavesManager.Profile.AddTovarUNIVERSAL(SkillCurrency._SysIndex,Price,0);
	        H_Notify.AddNotify(SkillCurrencyIcon,3f,false,"+"+Price);

	        // Redraw first so stars, locks and the points counter reflect the refund, then
	        // recalculate ship stats from the new values.
	        RefreshSkillWindow();
	        ConfigPanel.CalculateShipParametrs(true,true);
	    };
	    
	    H_Message.ShowMessage("ask_reset","yes","no",yes);
	}

    public void Learn() {
        // No balance check here; Learn is reached through LearnBtn, which SelectSkill shows only
        // when the player has at least SkillPrice points, the button is not locked and the branch
        // is below four levels.
        SavesManager.Profile.DecTowarUNIVERSAL(SkillCurrency._SysIndex,SkillPrice,0);//Remove Point
        SavesManager.Profile.ChangeXpPoints(0,true);
        H_Notify.AddNotify(SkillCurrencyIcon,3f,false,"-"+SkillPrice,false,true);

        //Выясним какое умение мы хотим увеличить
        if (skillSelected == 0)//Repair value
            skills.repairValue += 1;//Увеличиваем

        // Indexes pair up by branch: 0/1 repair, 2/3 heal, 4/5 shoot, 6/7 artefact, 8/9 sails,
        // 10/11 boarding; -1 matches no case and changes nothing.
        if (skillSelected == 1)//Repair Limit
            skills.repairLimit += 1;//Увеличиваем

        if(skillSelected == 2)//heal chace
            skills.healChance += 1;

        if(skillSelected == 3)//heal auto
            skills.healAuto += 1;

        if (skillSelected == 4)//shoot distance
            skills.shootDistance += 1;

        if (skillSelected == 5)//shoot precision
            skills.shootPrecision += 1;

        if (skillSelected == 6)//arte energy
            skills.artefactEnergy += 1;

        if (skillSelected == 7)//artef power
            skills.artefactPower += 1;

        if (skillSelected == 8)//sails maneuri
            skills.sailsManeurity += 1;

        if (skillSelected == 9)//sail speed
            skills.sailsSpeed += 1;

        if (skillSelected == 10)//abord Defense
            skills.abordageDefence += 1;

        if (skillSelected == 11)//abord damage
            skills.abordageDamage += 1;
        
       

        RefreshSkillWindow();
        ConfigPanel.CalculateShipParametrs(true,true);

        // Energy affects the artefact maximum, so the on-screen power bar is re-scaled; skipped
        // when the maximum is zero, which avoids dividing by zero, or when ActiveArtefacts is -1.
        if (skillSelected == 6 && ConfigPanel.__ArtefMagicMax!=0 && ConfigPanel.ActiveArtefacts!=-1) { //если это энергия артефаков - то нужно обновить панельку с данными
             NewControlling.singletone.ArtefactPower.value = (float) SavesManager.Profile.currentArtefactPower / ConfigPanel.__ArtefMagicMax;
        }
    }
    
    /// <summary>
    /// Static, so the selection outlives this component; -1 means nothing is selected, and then the
    /// selector and Learn button are hidden.
    /// </summary>
    private static int skillSelected = -1;
    public void RefreshSkillWindow() {
        // Current skill-point balance, shown in the counter.
        int A = SavesManager.Profile.GetTowarCountUNIVERSAL(SkillCurrency._SysIndex, 0);//Даем возможность улучшать только при наличии очков навыков
       
        //Обновляем доступную функциональность
        ConfigPanel.Singleton.RefreshAvailableSkillPoint();
        XpPointsCount.text =  A.ToString();

        //Revert to default
        if (skillSelected == -1) {
            Selector.gameObject.SetActive(false);
            LearnBtn.SetActive(false);
        }
        else {
           // Re-running SelectSkill refreshes the texts and re-evaluates the Learn button against
           // the new balance.
           SelectSkill(skillSelected);
        }

        int points = 0;
        int temp;
        //Переназначим количество звездочек для каждого типа умения

        temp = (int)(skills.repairLimit + skills.repairValue);
        points += temp;
        // Stars light from the end of the array: with 4 stars and a total of 2, i = 2 and i = 3
        // pass (1 < 2, 0 < 2), so the last two are shown.
        for (int i = 0; i < LearnedRepair.Length; i++)
            LearnedRepair[i].SetActive(3-i < temp);

        temp = (int)(skills.healAuto + skills.healChance);
        points += temp;
        for (int i = 0; i < LearnedHeal.Length; i++)
            LearnedHeal[i].SetActive(3 - i < temp );


        temp = (int)(skills.shootDistance + skills.shootPrecision);
        points += temp;
        for (int i = 0; i < LearnedShoot.Length; i++)
            LearnedShoot[i].SetActive(3 - i < temp );

        temp = (int)(skills.artefactPower + skills.artefactEnergy);
        points += temp;
        for (int i = 0; i < LearnedArtef.Length; i++)
            LearnedArtef[i].SetActive(3 - i < temp );

        temp = (int)(skills.sailsManeurity + skills.sailsSpeed);
        points += temp;
        for (int i = 0; i < LearnedSail.Length; i++)
            LearnedSail[i].SetActive(3 - i < temp );

        temp = (int)(skills.abordageDefence + skills.abordageDamage);
        points += temp;
        for (int i = 0; i < LearnedAbord.Length; i++)
            LearnedAbord[i].SetActive(3 - i < temp );

       
        // points is the sum of all six branches; reset is enabled from three points on, and the
        // label colour follows the same test.
        ResetBtn.GetComponent<Button>().interactable = points >= 3; //Если мы потратили очки, то можно сбросить
	    if (points >= 3) {
	        ResetBtn.transform.GetChild(0).GetComponent<Text>().color = new Color32(107,177,231,211);
	    }
	    else {
            ResetBtn.transform.GetChild(0).GetComponent<Text>().color = new Color32(81,86,90,159);
        }

        //Переназначим доступность 
        ButtonsLOCK[0].SetActive(!(skills.repairLimit == 0));
        ButtonsLOCK[1].SetActive(!(skills.repairValue == 0));
        ButtonsLOCK[2].SetActive(!(skills.healAuto == 0));
        ButtonsLOCK[3].SetActive(!(skills.healChance == 0));
        ButtonsLOCK[4].SetActive(!(skills.shootPrecision == 0));
        ButtonsLOCK[5].SetActive(!(skills.shootDistance == 0));
        ButtonsLOCK[6].SetActive(!(skills.artefactPower == 0));
        ButtonsLOCK[7].SetActive(!(skills.artefactEnergy == 0));
        ButtonsLOCK[8].SetActive(!(skills.sailsSpeed == 0));
        ButtonsLOCK[9].SetActive(!(skills.sailsManeurity == 0));
        ButtonsLOCK[10].SetActive(!(skills.abordageDamage == 0));
        ButtonsLOCK[11].SetActive(!(skills.abordageDefence == 0));
    }
    
    /// <summary>
    /// index must be a valid ButtonsPos and ButtonsLOCK index, 0 to 11.
    /// </summary>
    public void SelectSkill(int index) {
        int A = SavesManager.Profile.GetTowarCountUNIVERSAL(SkillCurrency._SysIndex, 0);//проверяем доступна ли возможность увеличить скилл
        skillSelected = index;
        Selector.gameObject.SetActive(true);
        Selector.position = ButtonsPos[index].position;

        // The localized text must hold the main description, with single # for line breaks,
        // followed by four level entries each led by ##; without ## IndexOf returns -1 and
        // Substring throws.
        string description = H_Localization.GetTextLang("skill_" + index, "");  //Get skill description Text
        int endOfMainText = description.IndexOf("##");
        string mainText = description.Substring(0, endOfMainText).Replace('#', '\n');
        Desription.text = mainText;

        // The remainder starts with ##, so RemoveEmptyEntries drops the empty piece before it:
        // Main##L1##L2##L3##L4 yields four entries.
        string[] levelsDescription = description.Substring(endOfMainText, description.Length - endOfMainText).Split(new string[] { "##" }, StringSplitOptions.RemoveEmptyEntries);
        if (levelsDescription.Length == 4) {
            for (int i = 0; i < 4; i++) {
                SkillLevelTexts[i].text = levelsDescription[i];
                SkillLevelPrices[i].text = "-" + SkillPrice;
                SkillLevelImages[i].gameObject.SetActive(true);
            }

            // Both indexes of a pair share one level: 4 and 5 both read shootDistance +
            // shootPrecision.
            int currentLevel = 0;
            if (index <= 1)
                currentLevel = (int)(skills.repairLimit + skills.repairValue);
            else if (index <= 3)
                currentLevel = (int)(skills.healChance + skills.healAuto);
            else if (index <= 5)
                currentLevel = (int)(skills.shootDistance + skills.shootPrecision);
            else if (index <= 7)
                currentLevel = (int)(skills.artefactEnergy + skills.artefactPower);
            else if (index <= 9)
                currentLevel = (int)(skills.sailsManeurity + skills.sailsSpeed);
            else if (index <= 11)
                currentLevel = (int)(skills.abordageDefence + skills.abordageDamage);

            LearnBtn.SetActive(A >= SkillPrice && !ButtonsLOCK[index].activeSelf && currentLevel < 4);
        }
        else
            Debug.LogError("Wrong skill levels");
    }

    protected override void Awake() {
        base.Awake();

	    // Skill data is bound only in OnProfileLoaded; OnDestroy removes the subscription.
	    SavesManager.Subscribe(OnProfileLoaded);

        XpPointsPanel.gameObject.SetActive(true);
        // The book panel is removed at startup and the XP points panel is shown instead.
        Destroy(BookPanel.gameObject);

        // Level images stay hidden until SelectSkill shows them.
        foreach (var image in SkillLevelImages) {
            image.gameObject.SetActive(false);
        }
        Desription.fontSize = 15;
        foreach (var text in SkillLevelTexts) {
            text.fontSize = 15;
        }
        foreach (var text in SkillLevelPrices) {
            text.fontSize = 15;
        }

	}

    private void OnProfileLoaded(object obj)
    {
        // From here on, Learn and ResetAct work on the profile's skills.
        skills = SavesManager.Profile.skills;
    }

    void OnDestroy() {
        SavesManager.Unsubscribe(OnProfileLoaded);
    }
    
    /// <summary>
    /// Listens for language changes only while the window is active.
    /// </summary>
    void OnEnable() {
        H_Localization.LanguageChanged += OnLanguageChanged;
    }
    void OnDisable() {
        H_Localization.LanguageChanged -= OnLanguageChanged;
    }

    void OnLanguageChanged() {
        // With no selection there is no text to translate.
        if (skillSelected == -1) return;
        
        int A = SavesManager.Profile.GetTowarCountUNIVERSAL(SkillCurrency._SysIndex, 0);
        Selector.gameObject.SetActive(true);

        Selector.position = ButtonsPos[skillSelected].position;

        string description = H_Localization.GetTextLang("skill_" + skillSelected, "");  //Get skill description Text
        int endOfMainText = description.IndexOf("##");
        string mainText = description.Substring(0, endOfMainText).Replace('#', '\n');
        Desription.text = mainText;

        // Same parsing as SelectSkill, but only the level texts are updated; prices, images and
        // the Learn button are left as they are.
        string[] levelsDescription = description.Substring(endOfMainText, description.Length - endOfMainText).Split(new string[] { "##" }, StringSplitOptions.RemoveEmptyEntries);
        if (levelsDescription.Length == 4) {
            for (int i = 0; i < 4; i++)
                SkillLevelTexts[i].text = levelsDescription[i];
        }
    }

}
