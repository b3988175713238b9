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

    public int_z RepairPrice { get; private set; }

    /// <summary>
    /// Price is the missing hull plus sail HP, times the repair multiplier and difficulty, times
    /// the slider percentage; e.g. 40 missing HP, multiplier 2, difficulty 1 at 50% gives 40.
    /// </summary>
    public void ProgerssbarChanging()
    {
        // During the tutorial the slider is forced to a full repair.
        if (TUT.TUT_enabled && RepairVal.value < 100f)
        {
            RepairVal.value = 100f;
        }

        if (T_Core.MyShip != null)
        {
            int num = T_Core.MyShip.case_HP.Get();
            int num2 = T_Core.MyShip.parus_HP.Get();
            int num3 = T_Core.MyShip.Max_HP_case.Get();
            int num4 = T_Core.MyShip.Max_HP_parus.Get();
            float num5 = 0f;
            if (num < num3)
            {
                num5 += num3 - num;
            }

            if (num2 < num4)
            {
                num5 += num4 - num2;
            }

            num5 *= AdvCnfg.MulPriceRepair * SingletonMonoBehaviour<SavesManager>.Instance.Settings.difficulty;
            num5 *= 0.01f * RepairVal.value;
            int num6 = Mathf.RoundToInt(num5);
            int num7 = Mathf.RoundToInt(num5 * AdvCnfg.MulPriceRepairPremium);
            // Both prices have a floor of 1 so a repair is never free.
            if (num6 == 0)
            {
                num6 = 1;
            }

            if (num7 == 0)
            {
                num7 = 1;
            }

            Pricing_Perc.text = RepairVal.value + "%";
            Pricing_Piastr.text = num6.ToString();
            Pricing_Gold.text = num7.ToString();
            // This check uses the unclamped rounded price, so it can test against 0 while the
            // label shows 1.
            if (SavesManager.Profile.IsEnoughPiastres(Mathf.RoundToInt(num5)))
            {
                Pricing_Piastr.color = new Color32(byte.MaxValue, (byte)208, (byte)137, byte.MaxValue);
            }
            else
            {
                Pricing_Piastr.color = Color.red;
            }

            if (SavesManager.Profile.IsEnoughGold(num7))
            {
                Pricing_Gold.color = new Color32(byte.MaxValue, (byte)208, (byte)137, byte.MaxValue);
            }
            else
            {
                Pricing_Gold.color = Color.red;
            }

            // Closes the repair panel once the ship is at full HP, including right after a
            // complete repair.
            if (num + num2 >= num3 + num4)
            {
                NEW_UI_aditional.singletne.UI_RepairServ.SetActive(false);
            }

            RepairPrice = new int_z(num6);
        }
    }

    public void Repair_Act_Btn()
    {
        int num = T_Core.MyShip.case_HP.Get();
        int num2 = T_Core.MyShip.parus_HP.Get();
        int num3 = T_Core.MyShip.Max_HP_case.Get();
        int num4 = T_Core.MyShip.Max_HP_parus.Get();
        float f = 0f;
        if (num < num3)
        {
            f += num3 - num;
        }

        if (num2 < num4)
        {
            f += num4 - num2;
        }

        f *= AdvCnfg.MulPriceRepair * SingletonMonoBehaviour<SavesManager>.Instance.Settings.difficulty;
        f *= 0.01f * RepairVal.value;
        int num5 = Mathf.RoundToInt(f);
        if (num5 == 0)
        {
            num5 = 1;
        }

        // The action flag makes this check part of the purchase; coins are only deducted below if
        // HP actually changed.
        if (SavesManager.Profile.IsEnoughPiastres(num5, action: true))
        {
            if (num < num3)
            {
                // Restores the slider's share of each missing amount, rounded; e.g. 30 missing at
                // 50% adds 15.
                T_Core.MyShip.case_HP += Mathf.RoundToInt((num3 - num) * 0.01f * RepairVal.value);
            }

            if (num2 < num4)
            {
                T_Core.MyShip.parus_HP += Mathf.RoundToInt((num4 - num2) * 0.01f * RepairVal.value);
            }

            // CaseIndex is one-based, so the saved per-ship arrays are indexed with CaseIndex - 1.
            SavesManager.Profile.shipCaseHP[T_Core.MyShip.CaseIndex - 1] = T_Core.MyShip.case_HP;
            SavesManager.Profile.shipSailsHP[T_Core.MyShip.CaseIndex - 1] = T_Core.MyShip.parus_HP;
            // If rounding restored nothing, no coins are taken.
            if (num != T_Core.MyShip.case_HP.Get() || num2 != T_Core.MyShip.parus_HP.Get())
            {
                SavesManager.Profile.ChangePiastres(-num5, print: true);
                ConfigPanel.CalculateShipParametrs(true, true);
                ProgerssbarChanging();
                T_Core.MyShip.RefreshShipDamageView();
            }
        }
    }

    public void Repair_PREM_Act_Btn()
    {
        int num = T_Core.MyShip.case_HP.Get();
        int num2 = T_Core.MyShip.parus_HP.Get();
        int num3 = T_Core.MyShip.Max_HP_case.Get();
        int num4 = T_Core.MyShip.Max_HP_parus.Get();
        float f = 0f;
        if (num < num3)
        {
            f += num3 - num;
        }

        if (num2 < num4)
        {
            f += num4 - num2;
        }

        f *= AdvCnfg.MulPriceRepair * SingletonMonoBehaviour<SavesManager>.Instance.Settings.difficulty;
        f *= 0.01f * RepairVal.value;
        // Premium price is the coin price times the premium multiplier, with its own floor of 1.
        int num5 = Mathf.RoundToInt(f * AdvCnfg.MulPriceRepairPremium);
        if (num5 == 0)
        {
            num5 = 1;
        }

        if (SavesManager.Profile.IsEnoughGold(num5, action: true))
        {
            if (num < num3)
            {
                T_Core.MyShip.case_HP += Mathf.RoundToInt((num3 - num) * 0.01f * RepairVal.value);
            }

            if (num2 < num4)
            {
                T_Core.MyShip.parus_HP += Mathf.RoundToInt((num4 - num2) * 0.01f * RepairVal.value);
            }

            SavesManager.Profile.shipCaseHP[T_Core.MyShip.CaseIndex - 1] = T_Core.MyShip.case_HP;
            SavesManager.Profile.shipSailsHP[T_Core.MyShip.CaseIndex - 1] = T_Core.MyShip.parus_HP;
            if (num != T_Core.MyShip.case_HP.Get() || num2 != T_Core.MyShip.parus_HP.Get())
            {
                SavesManager.Profile.ChangeGold(-num5);
                ConfigPanel.CalculateShipParametrs(true, true);
                ProgerssbarChanging();
                T_Core.MyShip.RefreshShipDamageView();
            }
        }
    }

    private void Awake()
    {
        singletone = this;
    }
}
