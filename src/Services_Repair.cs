/*
 * Prices and performs ship repairs: missing hull and sail HP are summed, scaled by the repair
 * multiplier, difficulty and the slider's percentage, and shown as a piastre price and a gold
 * price. ProgerssbarChanging refreshes those labels and colours, hides the repair panel once
 * nothing is missing and stores the piastre price in RepairPrice. The two buttons repeat the same
 * price calculation, charge in their currency only if the ship's HP actually rose, write the new
 * HP into the profile and call ProgerssbarChanging again so the labels follow the new damage.
 */
using UnityEngine;
using UnityEngine.UI;

public class Services_Repair : MonoBehaviour
{
    public static Services_Repair singletone;
    public GameObject Repair_Prem;

    public GameObject Repair;

    public Text Pricing_Perc;

    public Text Pricing_Piastr;

    public Text Pricing_Gold;

    public Slider RepairVal;

    /// <summary>
    /// Piastre price from the latest ProgerssbarChanging run, already raised to at least 1; left as
    /// it was while there is no ship.
    /// </summary>
    public int_z RepairPrice { get; private set; }

    public void ProgerssbarChanging()
    {
        // During the tutorial the slider cannot stay below a full repair.
        if (TUT.TUT_enabled && RepairVal.value < 100f)
        {
            RepairVal.value = 100f;
        }

        if (T_Core.MyShip != null)
        {
            int hullHP = T_Core.MyShip.case_HP.Get();
            int sailHP = T_Core.MyShip.parus_HP.Get();
            int maxHullHP = T_Core.MyShip.Max_HP_case.Get();
            int maxSailHP = T_Core.MyShip.Max_HP_parus.Get();
            float rawPrice = 0f;
            if (hullHP < maxHullHP)
            {
                rawPrice += maxHullHP - hullHP;
            }

            if (sailHP < maxSailHP)
            {
                rawPrice += maxSailHP - sailHP;
            }

            // For example, hull 80 of 100 and sails 40 of 50 give 30; with multiplier times
            // difficulty of 2 that is 60, and a slider at 50 makes it 30 piastres.
            rawPrice *= AdvCnfg.MulPriceRepair * SingletonMonoBehaviour<SavesManager>.Instance.Settings.difficulty;
            rawPrice *= 0.01f * RepairVal.value;
            int piastrePrice = Mathf.RoundToInt(rawPrice);
            int goldPrice = Mathf.RoundToInt(rawPrice * AdvCnfg.MulPriceRepairPremium);
            // Any repair costs at least 1 in each currency, even when rounding gives 0.
            if (piastrePrice == 0)
            {
                piastrePrice = 1;
            }

            if (goldPrice == 0)
            {
                goldPrice = 1;
            }

            Pricing_Perc.text = RepairVal.value + "%";
            Pricing_Piastr.text = piastrePrice.ToString();
            Pricing_Gold.text = goldPrice.ToString();
            // Prices the player can afford keep the normal tint; unaffordable ones turn red.
            if (SavesManager.Profile.IsEnoughPiastres(Mathf.RoundToInt(rawPrice)))
            {
                Pricing_Piastr.color = new Color32(byte.MaxValue, (byte)208, (byte)137, byte.MaxValue);
            }
            else
            {
                Pricing_Piastr.color = Color.red;
            }

            if (SavesManager.Profile.IsEnoughGold(goldPrice))
            {
                Pricing_Gold.color = new Color32(byte.MaxValue, (byte)208, (byte)137, byte.MaxValue);
            }
            else
            {
                Pricing_Gold.color = Color.red;
            }

            // Closes the service panel once hull and sails are both at full HP.
            if (hullHP + sailHP >= maxHullHP + maxSailHP)
            {
                NEW_UI_aditional.singletne.UI_RepairServ.SetActive(false);
            }

            RepairPrice = new int_z(piastrePrice);
        }
    }

    public void Repair_Act_Btn()
    {
        int hullHP = T_Core.MyShip.case_HP.Get();
        int sailHP = T_Core.MyShip.parus_HP.Get();
        int maxHullHP = T_Core.MyShip.Max_HP_case.Get();
        int maxSailHP = T_Core.MyShip.Max_HP_parus.Get();
        float rawPrice = 0f;
        if (hullHP < maxHullHP)
        {
            rawPrice += maxHullHP - hullHP;
        }

        if (sailHP < maxSailHP)
        {
            rawPrice += maxSailHP - sailHP;
        }

        rawPrice *= AdvCnfg.MulPriceRepair * SingletonMonoBehaviour<SavesManager>.Instance.Settings.difficulty;
        rawPrice *= 0.01f * RepairVal.value;
        int piastrePrice = Mathf.RoundToInt(rawPrice);
        if (piastrePrice == 0)
        {
            piastrePrice = 1;
        }

        // The repair goes ahead only if the piastre check passes; the amount itself is deducted
        // further down, and only if HP changed.
        if (SavesManager.Profile.IsEnoughPiastres(piastrePrice, action: true))
        {
            if (hullHP < maxHullHP)
            {
                // Restores the slider's percentage of the missing HP, rounded: 20 missing at 50%
                // adds 10, but 1 missing at 40% rounds to 0.
                T_Core.MyShip.case_HP += Mathf.RoundToInt((maxHullHP - hullHP) * 0.01f * RepairVal.value);
            }

            if (sailHP < maxSailHP)
            {
                T_Core.MyShip.parus_HP += Mathf.RoundToInt((maxSailHP - sailHP) * 0.01f * RepairVal.value);
            }

            // CaseIndex is used 1-based here, and HP is written to the profile whether or not it
            // changed.
            SavesManager.Profile.shipCaseHP[T_Core.MyShip.CaseIndex - 1] = T_Core.MyShip.case_HP;
            SavesManager.Profile.shipSailsHP[T_Core.MyShip.CaseIndex - 1] = T_Core.MyShip.parus_HP;
            // When rounding restored nothing no charge is made, so a tiny repair at a low slider
            // value costs nothing and does nothing.
            if (hullHP != T_Core.MyShip.case_HP.Get() || sailHP != T_Core.MyShip.parus_HP.Get())
            {
                SavesManager.Profile.ChangePiastres(-piastrePrice, print: true);
                ConfigPanel.CalculateShipParametrs(true, true);
                // Recomputes prices from the new HP, which also closes the panel if the repair was
                // full.
                ProgerssbarChanging();
                T_Core.MyShip.RefreshShipDamageView();
            }
        }
    }

    public void Repair_PREM_Act_Btn()
    {
        int hullHP = T_Core.MyShip.case_HP.Get();
        int sailHP = T_Core.MyShip.parus_HP.Get();
        int maxHullHP = T_Core.MyShip.Max_HP_case.Get();
        int maxSailHP = T_Core.MyShip.Max_HP_parus.Get();
        float rawPrice = 0f;
        if (hullHP < maxHullHP)
        {
            rawPrice += maxHullHP - hullHP;
        }

        if (sailHP < maxSailHP)
        {
            rawPrice += maxSailHP - sailHP;
        }

        rawPrice *= AdvCnfg.MulPriceRepair * SingletonMonoBehaviour<SavesManager>.Instance.Settings.difficulty;
        rawPrice *= 0.01f * RepairVal.value;
        // Same base price as the piastre repair, converted with the premium multiplier before the
        // minimum of 1 is applied.
        int goldPrice = Mathf.RoundToInt(rawPrice * AdvCnfg.MulPriceRepairPremium);
        if (goldPrice == 0)
        {
            goldPrice = 1;
        }

        if (SavesManager.Profile.IsEnoughGold(goldPrice, action: true))
        {
            if (hullHP < maxHullHP)
            {
                T_Core.MyShip.case_HP += Mathf.RoundToInt((maxHullHP - hullHP) * 0.01f * RepairVal.value);
            }

            if (sailHP < maxSailHP)
            {
                T_Core.MyShip.parus_HP += Mathf.RoundToInt((maxSailHP - sailHP) * 0.01f * RepairVal.value);
            }

            SavesManager.Profile.shipCaseHP[T_Core.MyShip.CaseIndex - 1] = T_Core.MyShip.case_HP;
            SavesManager.Profile.shipSailsHP[T_Core.MyShip.CaseIndex - 1] = T_Core.MyShip.parus_HP;
            // As with piastres, gold is deducted only when HP actually changed.
            if (hullHP != T_Core.MyShip.case_HP.Get() || sailHP != T_Core.MyShip.parus_HP.Get())
            {
                SavesManager.Profile.ChangeGold(-goldPrice);
                ConfigPanel.CalculateShipParametrs(true, true);
                ProgerssbarChanging();
                T_Core.MyShip.RefreshShipDamageView();
            }
        }
    }

    private void Awake()
    {
        // Exposes this instance through the static field for other code.
        singletone = this;
    }
}
