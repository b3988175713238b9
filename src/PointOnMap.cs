/*
 * Marks one event point on the global map and lets the player enter it. Each physics step it
 * measures the 2D distance from the map's ship point (x and z) to mypos, and within 0.1 it enables
 * the collider and click highlight; for towns it also sets the ship's InMapTown flag while the
 * ship is close. Start calls Init, which makes Enter the button's action. Enter acts only while
 * the highlight is shown and no tutorial, window or pause blocks it. It then uses the command code
 * at MyCMDindex in MyEvent to reset water state or fight bars and resume map time.
 */
using UnityEngine;

public class PointOnMap : MonoBehaviour
{
    public NewEvent MyEvent { get; set; }
    /// <summary>
    /// False when no event is set or the index is -1; otherwise compares the command code with 34.
    /// </summary>
    public bool IsTown { get { return MyEvent != null && MyCMDindex != -1 && MyEvent.SCR[MyCMDindex].cmd == 34; } }
	/// <summary>
	/// Guards Init so the button delegate is assigned only once, even if Init is called before
	/// Start.
	/// </summary>
	public bool Inited = false;
    public int MyCMDindex = -1;
    public GameObject ClickHighlight;
    public GameObject MapHighlight;
    public Collider MyCollision;
    /// <summary>
    /// Point on the map plane, compared against the ship point's x and z, not x and y.
    /// </summary>
    public Vector2 mypos;
    private SpriteRenderer spriteRenderer;
    private MapHider[] nearFogsOfWar;
    /// <summary>
    /// Records that this town set InMapTown, so leaving clears the flag once, not on every step.
    /// </summary>
    private bool collidedWithShip;
    private void Awake()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
    }
    private void Start()
    {
        Init();
    }

	public void Init()
	{
		if (!Inited)
		{
			Inited = true;
			GetComponent<H_UI_button>().DelegateAction = Enter;
		}
	}

	/// <summary>
	/// Static flag set when a code-34 event is entered; nothing in this class resets it.
	/// </summary>
	public static bool ClickedTown = false;
    public void Enter()
    {
		// FixedUpdate shows the highlight only within 0.1 of the ship, so a click on a distant
		// point does nothing.
		if (ClickHighlight.activeSelf)
		{
			// With the tutorial on, only steps 45 and 73 let the click through.
			if (!TUT.TUT_enabled || (TUT.TUT_enabled && (TUT.proc == 45 || TUT.proc == 73)))
			{
				// An open result window, message or menu, or a paused game, blocks entry.
				if (!M_Event_ResultWin.singletone.MySelf.activeSelf && !H_Message.singletone.MsgWin.activeSelf && !H_Menu.singletone.Menu.activeSelf && !H_Core.Pause)
				{
					Vector2 VissonPos = new Vector2(2.140875f, -0.143375f);
					Vector2 GodsPos = new Vector2(0.1942188f, 1.002094f);
					Vector2 BardPos = new Vector2(0.06884375f, 0.7284688f);
					// The point at BardPos opens only once quests are unlocked; every other point
					// passes.
					if (Purchaser.Instance.IsQuestsUnlocked() || mypos != BardPos)
					{
						int TypeOfEvent = 0;
                        TypeOfEvent = MyEvent.SCR[MyCMDindex].cmd;
						// Codes other than these five are ignored.
						if (TypeOfEvent == 77 || TypeOfEvent == 78 || TypeOfEvent == 34 || TypeOfEvent == 321 || TypeOfEvent == 360)
						{
                            // Town-type codes (34, 321) mark the event answered forward and force
                            // water back to normal, with a water change rate of 0.9.
                            if (TypeOfEvent == 34 || TypeOfEvent == 321)
                            {
                                MyEvent.Answer_FORVARD = true;
                                Events.HighWATER = false;
                                T_Core.MySelf.Sea.SetHighWater(false);
                                Events.HighWATER = false;
                                Events.TargHightWATER = false;
                                Debug.Log("targHeightWat=" + Events.TargHightWATER.ToString());
                                Events.WaterChanger = 0.9f;
                                if (TypeOfEvent == 34)
                                {
                                    Ship.ClearShips();
                                }
                            }
                            if (TypeOfEvent == 34)
                            {
                                ClickedTown = true;
                            }

                            bool FightBAR_OPEN = false;
							// Codes 77 and 360 zero a nonzero fight bar count, disable all three
							// slots and set their appear target to -145. They then resume map time
							// with a callback that updates this event's point.
							if (TypeOfEvent == 77)
							{
								if (Events.FightBAR_cnt != 0) //закрыли панелду
								{
									Events.FightBAR_cnt = 0;
									
									Events.Singletone.FightBAR_icon[0].GetComponent<UnityEngine.UI.Button>().interactable = false;
									Events.Singletone.FightBAR_auto [0].SetActive(false);
									Events.Singletone.FightBAR_appearTARG [0] = -145;
                        
									Events.Singletone.FightBAR_icon[1].GetComponent<UnityEngine.UI.Button>().interactable = false;
									Events.Singletone.FightBAR_auto [1].SetActive(false);
									Events.Singletone.FightBAR_appearTARG [1] = -145;
								
									Events.Singletone.FightBAR_icon[2].GetComponent<UnityEngine.UI.Button>().interactable = false;
									Events.Singletone.FightBAR_auto [2].SetActive(false);
									Events.Singletone.FightBAR_appearTARG [2] = -145;
								}
								// Built here and passed to Ship_Map_TimeGoStop, which decides when
								// it runs.
								H_Core.H_delegate FirstAction = delegate
								{
									Events.Singletone.NEW_DisablingEnablingEventsPoint(MyEvent, true, false);
								};
								NEW_UI_aditional.singletne.Ship_Map_TimeGoStop(FirstAction);
							}
							else if(TypeOfEvent == 360)
							{
								if (Events.FightBAR_cnt != 0) //закрыли панелду
								{
									Events.FightBAR_cnt = 0;
									
									Events.Singletone.FightBAR_icon[0].GetComponent<UnityEngine.UI.Button>().interactable = false;
									Events.Singletone.FightBAR_auto [0].SetActive(false);
									Events.Singletone.FightBAR_appearTARG [0] = -145;
                        
									Events.Singletone.FightBAR_icon[1].GetComponent<UnityEngine.UI.Button>().interactable = false;
									Events.Singletone.FightBAR_auto [1].SetActive(false);
									Events.Singletone.FightBAR_appearTARG [1] = -145;
								
									Events.Singletone.FightBAR_icon[2].GetComponent<UnityEngine.UI.Button>().interactable = false;
									Events.Singletone.FightBAR_auto [2].SetActive(false);
									Events.Singletone.FightBAR_appearTARG [2] = -145;
								}
								H_Core.H_delegate FirstAction = delegate
								{
									Events.Singletone.NEW_DisablingEnablingEventsPoint(MyEvent, true, false);
								};
								NEW_UI_aditional.singletne.Ship_Map_TimeGoStop(FirstAction);
							}
                            else
							{
								// Codes 34 and 321 reach here. Only 321 looks for the first active
								// fight bar whose skip colour differs from skipAllay1 and acts on
								// it.
								if (TypeOfEvent != 34)
								{
									for (int l = 0; l < 3; l++)
									{
										if (Events.Singletone.FightBAR[l].activeSelf && Events.Singletone.FightBAR_skip1[l].color != Events.Singletone.skipAllay1)
										{
											FightBAR_OPEN = true;
											Events.Singletone.FightBarAct(l);
											break;
										}
									}
								}
								// Resets all three bars when the count is zero or no bar was
								// opened; for code 34 the flag stays false, so the reset always
								// runs.
								if (Events.FightBAR_cnt == 0 || !FightBAR_OPEN)
								{
									Events.FightBAR_cnt = 0;

									Events.Singletone.FightBAR_icon[0].GetComponent<UnityEngine.UI.Button>().interactable = false;
									Events.Singletone.FightBAR_auto [0].SetActive(false);
									Events.Singletone.FightBAR_appearTARG [0] = -145;
                        
									Events.Singletone.FightBAR_icon[1].GetComponent<UnityEngine.UI.Button>().interactable = false;
									Events.Singletone.FightBAR_auto [1].SetActive(false);
									Events.Singletone.FightBAR_appearTARG [1] = -145;
								
									Events.Singletone.FightBAR_icon[2].GetComponent<UnityEngine.UI.Button>().interactable = false;
									Events.Singletone.FightBAR_auto [2].SetActive(false);
									Events.Singletone.FightBAR_appearTARG [2] = -145;
									if (TypeOfEvent == 77)
									{
										H_Core.H_delegate FirstAction = delegate
										{
											Events.Singletone.NEW_DisablingEnablingEventsPoint(MyEvent, true, false);
										};
										NEW_UI_aditional.singletne.Ship_Map_TimeGoStop(FirstAction);
									}
                                    else
                                    {
                                        NEW_UI_aditional.singletne.Ship_Map_TimeGoStop(null);
                                    }
								}								
							}
						}
					}
				}
			}
		}
    }
    /// <summary>
    /// Hides a stale highlight until the next FixedUpdate measures the distance again.
    /// </summary>
    private void OnEnable()
    {
        ClickHighlight.SetActive(false);
    }
    private void OnDisable()
    {
    }
    private void FixedUpdate()
    {
        float distance = H_math.FindDistance2D(new Vector2(NewGlobalMap.singletone.ShipPoint.position.x, NewGlobalMap.singletone.ShipPoint.position.z), mypos);
        // The collider exists only while the ship is on this point, so distant points get no hits.
        MyCollision.enabled = distance < 0.1f;
        if (distance < 0.1f && IsTown)
        {
            collidedWithShip = true;
            T_Core.MyShip.InMapTown = true;
        }
        else if (collidedWithShip && IsTown)
        {
            collidedWithShip = false;
            T_Core.MyShip.InMapTown = false;
        }
        // While the tutorial journal is on, the highlight keeps whatever state it had.
        if (!TUT.TUT_journal_enabled)
        {
            ClickHighlight.SetActive((distance < 0.1f));
        }
    }
}
