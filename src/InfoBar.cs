/*
 * Drives the player's ship HP panel and a flashing auto-fight alert on each fixed step. The static
 * Singleton is set on Awake. HP values are clamped into 0..max on the ship before they fill the
 * sliders and labels. Over-max hull and sail values are also written to the saved profile.
 */
using UnityEngine;
using UnityEngine.UI;

public class InfoBar : MonoBehaviour
{

    public Image AlertAutoFight;
    public float AlertAF = 0f;

    public static InfoBar Singleton;

    public GameObject MyInfoBar;
    public Slider HP_case, HP_paru, HP_team;
    public Text out_HP_paru, out_HP_abor, out_HP_case;


    // Use this for initialization
    void Awake()
    {
        Singleton = this;
    }
    void FixedUpdate()
    {
        // Setting AlertAF to any nonzero value from outside starts the flash. It climbs 20 per
        // second and stops past 35, so starting at 1 lasts about 1.7 seconds.
        if (AlertAF != 0)
        {
            AlertAF += 20f * Time.deltaTime;
            if (!AlertAutoFight.gameObject.activeSelf) { AlertAutoFight.gameObject.SetActive(true); }
            Events.FightBAR_shadowAlpha = 0f;
            AlertAutoFight.color = new Color(1f, 0.27f, 0f, H_math.RADcos(AlertAF) * 0.5f + 0.5f);
            if (AlertAF > 35f) { AlertAF = 0f; AlertAutoFight.gameObject.SetActive(false); }
    
        }

        if (T_Core.MyShip != null) {

            Ship MY = T_Core.MyShip;



            int hp_c = MY.case_HP.Get(), hp_m = MY.team_HP.Get(), hp_u = MY.parus_HP.Get(),
                M_HP_corp = MY.Max_HP_case.Get(), M_HP_team = MY.Max_HP_team.Get(),M_HP_parus = MY.Max_HP_parus.Get();


            if (hp_c > M_HP_corp) {
                MY.case_HP.Set(M_HP_corp);
                hp_c = M_HP_corp;
                SavesManager.Profile.shipCaseHP[MY.CaseIndex - 1].Set(M_HP_corp);
            }
            if (hp_u > M_HP_parus) {
                MY.parus_HP.Set(M_HP_parus);
                hp_u = M_HP_parus;
                SavesManager.Profile.shipSailsHP[MY.CaseIndex - 1].Set(M_HP_parus);
            }

            if (hp_m > M_HP_team) { MY.team_HP.Set(M_HP_team); hp_m = M_HP_team; }
            if (hp_c < 0) { MY.case_HP.Set(0); hp_c = 0; }
            if (hp_u < 0) { MY.parus_HP.Set(0); hp_u = 0; }
            if (hp_m < 0) { MY.team_HP.Set(0); hp_m = 0; }

            // Adding 0.01 keeps a zero max from dividing by zero, but a full bar then reads just
            // under 1.
            HP_case.value = hp_c /(M_HP_corp+0.01f);
            HP_paru.value = hp_u / (M_HP_parus + 0.01f);
            if(M_HP_team>20){HP_team.value = hp_m / (M_HP_team + 0.01f);}
            else{ HP_team.value = 3 / (M_HP_team + 0.01f); }
            out_HP_paru.text = hp_u + "      " + M_HP_parus;
            out_HP_abor.text = hp_m + "      " + M_HP_team;
            out_HP_case.text = hp_c + "      " + M_HP_corp;
        }
    }
}
