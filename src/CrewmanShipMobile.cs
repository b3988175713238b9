/*
 * Displays one crewman card: body image, star rank, a count or text label, and a single action
 * button used for either upgrading or healing. Clicks on the button and on the body are raised as
 * static events carrying the card, so handlers elsewhere decide what happens; the button click
 * also advances the team tutorial. Rank is fixed in the inspector, while state, count and the
 * flags are set by code.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class CrewmanShipMobile : RectTransformMonoBehaviour
{
    /// <summary>
    /// Both events start with an empty delegate, so raising them with no subscribers does not
    /// throw.
    /// </summary>
    public static event Action<CrewmanShipMobile> ActionButtonClicked = delegate (CrewmanShipMobile crewman) { };
    public static event Action<CrewmanShipMobile> BodyButtonClicked = delegate (CrewmanShipMobile crewman) { };

    [SerializeField]
    private int rank;

    [SerializeField]
    private CrewmanShipMobile.States state;

    [SerializeField]
    private Image bodyImage;

    [SerializeField]
    private Button actionButton;

    [SerializeField]
    private Text actionButtonText;

    [SerializeField]
    private Transform rankPanel;

    [SerializeField]
    private Transform textParent;

    [SerializeField]
    private Text text;

    [SerializeField]
    private LayoutElement starPrefab;

    private int count;

    private bool showRank;

    private bool canUpgrade;

    public Image BodyImage
    {
        get
        {
            return this.bodyImage;
        }
    }

    public CrewmanShipMobile.States State
    {
        get
        {
            return this.state;
        }
        set
        {
            this.state = value;
        }
    }

    public int Count
    {
        get
        {
            return this.count;
        }
        set
        {
            this.count = value;
            // Count and Text write the same label, so setting Count replaces any text with "X n",
            // for example "X 3".
            this.text.text = "X " + this.Count;
            this.textParent.gameObject.SetActive(true);
        }
    }

    public string Text
    {
        get
        {
            return this.text.text;
        }
        set
        {
            this.text.text = value;
            this.textParent.gameObject.SetActive(true);
        }
    }

    public string ActionButtonText
    {
        get
        {
            return this.actionButtonText.text;
        }
        set
        {
            this.actionButtonText.text = value;
        }
    }

    public Transform ActionButton
    {
        get
        {
            return this.actionButton.transform;
        }
    }

    public int Rank
    {
        get
        {
            return this.rank;
        }
    }

    public bool ShowRank
    {
        get
        {
            return this.showRank;
        }
        set
        {
            this.showRank = value;
            this.rankPanel.gameObject.SetActive(this.ShowRank);
            // Stars are rebuilt each time ShowRank is set to true: rank 3 gives three stars, while
            // MaxRank gives one star at twice the preferred width and height.
            if (this.ShowRank)
            {
                for (int i = 0; i < this.rankPanel.childCount; i++)
                {
                    UnityEngine.Object.Destroy(this.rankPanel.GetChild(i).gameObject);
                }
                if (this.Rank == ConfigTeamMobile.MaxRank)
                {
                    LayoutElement star = UnityEngine.Object.Instantiate(this.starPrefab);
                    star.preferredHeight *= 2;
                    star.preferredWidth *= 2;
                    star.transform.SetParent(this.rankPanel, false);
                }
                else
                {
                    for (int i = 0; i < this.Rank; i++)
                    {
                        LayoutElement star = UnityEngine.Object.Instantiate(this.starPrefab);
                        star.transform.SetParent(this.rankPanel, false);
                    }
                }
            }
        }
    }

    public bool CanUpgrade
    {
        get
        {
            return this.canUpgrade;
        }
        set
        {
            this.canUpgrade = value;
            // CanUpgrade and CanHeal drive the same button, so whichever is set last decides
            // whether it is visible.
            this.actionButton.gameObject.SetActive(this.CanUpgrade);
        }
    }

    // Кнопка на лечение видна только для раненых
    public bool CanHeal
    {
        get
        {
            return this.State == CrewmanShipMobile.States.Wounded && this.actionButton.gameObject.activeSelf;
        }
        set
        {
            // Setting true on a crewman that is not Wounded still hides the button.
            this.actionButton.gameObject.SetActive(value && this.State == CrewmanShipMobile.States.Wounded);
        }
    }

    public int XpPointsForUpgrade
    {
        get
        {
            // An upgrade costs one more XP point than the current rank, so rank 3 needs 4.
            return this.Rank + 1;
        }
    }

    public void ActionButtonClick()
    {
        // The event is raised before the tutorial check, so handlers see the step before it
        // advances.
        CrewmanShipMobile.ActionButtonClicked(this);

        SaveDataMobile save = SingletonMonoBehaviour<SavesManager>.Instance.Settings.tutorial;

        if (TUT.TUT_team_enabled)
        {
            // Step is a float compared exactly: the tavern part moves from 5 to 6, otherwise the
            // upgrade part moves from 3 to 4, and any other step is left alone.
            if (!save.TUT_team_toverna && save.step == 5f)
            {
                save.step++;
            }
            else if (!save.TUT_team_upgrade && save.step == 3f)
            {
                save.step++;
            }
        }
    }

    public void HideControls()
    {
        this.actionButton.gameObject.SetActive(false);
        this.rankPanel.gameObject.SetActive(false);
        this.textParent.gameObject.SetActive(false);
    }

    public void BodyButtonClick()
    {
        CrewmanShipMobile.BodyButtonClicked(this);
    }

    /// <summary>
    /// Paru, Aboard and Canon have cases in ConfigTeamMobile.GetCrewmanTovar; Wounded has
    /// WoundedTovars there but no case in that lookup.
    /// </summary>
    public enum States
    {
        Paru = 0,
        Aboard = 1,
        Canon = 2,
        Wounded = 3,
        InTavern = 4,
        Hirable = 5,
        Upgrading = 6
    }
}
