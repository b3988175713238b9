/*
 * Singleton HUD bar updated every physics step: it runs a fading alert flash while AlertAF is
 * nonzero, and it fills the hull, sail and crew sliders from the player's ship, clamping each HP
 * into the range 0 to max first.
 */
using UnityEngine;
using UnityEngine.UI;

public class InfoBarMobile : SingletonMonoBehaviour<InfoBarMobile>
{
    [SerializeField] private Image AlertAutoFight;
    [SerializeField] private Slider HP_case, HP_paru, HP_team, crew_morale;
    [SerializeField] private Text out_HP_paru, out_HP_abor, out_HP_case, out_crew_morale;

    public float AlertAF
    { get; set; }

    private void FixedUpdate()
    {
        // AlertAF acts as both timer and phase: it grows by 20 per second, so starting from 1 it
        // passes 35 after 1.7 seconds and the flash ends.
        if (AlertAF != 0)
        {
            AlertAF = AlertAF + 20 * Time.deltaTime;
            if (!AlertAutoFight.gameObject.activeSelf) AlertAutoFight.gameObject.SetActive(true);
            Events.FightBAR_shadowAlpha = 0;
            AlertAutoFight.color = new Color(1, 0.27f, 0, H_math.RADcos(AlertAF) * 0.5f + 0.5f);
            if (AlertAF > 35)
            {
                AlertAF = 0;
                AlertAutoFight.gameObject.SetActive(false);
            }
        }

        // While no ship exists, the sliders keep their last values.
        if (T_Core.MyShip != null)
        {
            var ship = T_Core.MyShip;

            var hpCase = ship.case_HP.Get();
            var hpTeam = ship.team_HP.Get();
            var hpSail = ship.parus_HP.Get();

            var maxCase = ship.Max_HP_case.Get();
            var maxTeam = ship.Max_HP_team.Get();
            var maxSail = ship.Max_HP_parus.Get();

            // Clamped hull and sail HP are also written to the profile under ship.CaseIndex, while
            // crew HP is clamped on the ship only.
            if (hpCase > maxCase)
            {
                ship.case_HP.Set(maxCase);
                hpCase = maxCase;
                SavesManager.Profile.shipCaseHP[ship.CaseIndex].Set(maxCase);
            }

            if (hpSail > maxSail)
            {
                ship.parus_HP.Set(maxSail);
                hpSail = maxSail;
                SavesManager.Profile.shipSailsHP[ship.CaseIndex].Set(maxSail);
            }
            
            if (hpTeam > maxTeam)
            {
                ship.team_HP.Set(maxTeam);
                hpTeam = maxTeam;
            }

            if (hpCase < 0)
            {
                ship.case_HP.Set(0);
                hpCase = 0;
            }

            if (hpSail < 0)
            {
                ship.parus_HP.Set(0);
                hpSail = 0;
            }

            if (hpTeam < 0)
            {
                ship.team_HP.Set(0);
                hpTeam = 0;
            }

            // The 0.01 added to the maximum prevents division by zero; HP 50 of 100 gives about
            // 0.49995.
            HP_case.value = hpCase / (maxCase + 0.01f);
            HP_paru.value = hpSail / (maxSail + 0.01f);
            HP_team.value = hpTeam / (maxTeam + 0.01f);
            crew_morale.value = NewControlling.singletone.Morale.value;
        }
    }
}
