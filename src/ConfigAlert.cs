/*
 * Shows this alert image while the linked equip slot, or all three linked slots, are active and
 * hold no item, meaning their entry in allSlotsEqIndx is below zero. The check runs every
 * FixedUpdate except while UI_Equip.isNewEquip is set; during that time the image keeps its last
 * state.
 */
using UnityEngine;
using UnityEngine.UI;

public class ConfigAlert : MonoBehaviour
{
    /// <summary>
    /// Fetched in Start; FixedUpdate relies on it being set.
    /// </summary>
    Image MyImage;//моя картинка-alert

    public EquipSlot_new slotCheck;// EquipSlot_new для проверки
    public EquipSlot_new slotCheck_OR;// EquipSlot_new для проверки (если вдруг будет несколько слотов объединено в ОДИН)	
    public EquipSlot_new slotCheck_OR2;// EquipSlot_new для проверки (если вдруг будет несколько слотов объединено в ОДИН)	

    void Start()
    {
        MyImage = GetComponent<Image>();
    }

    void FixedUpdate()
    {
        if (!UI_Equip.isNewEquip)//если не окно игрока
        {
            // With no extra slots, only slotCheck decides. Otherwise all three are read and joined
            // with AND, so both extra slots must be assigned, and the image shows only when every
            // one is active and empty.
            if (slotCheck_OR == null && slotCheck_OR2 == null)//если мы захотим добавить ещё картинки для доп. проверки, то их можно добавить и включить в проверку в строке ниже
            {
                MyImage.enabled = slotCheck.gameObject.activeSelf && SavesManager.Profile.allSlotsEqIndx[slotCheck.Auto_InedxNumber].Get() < 0;   //Если НЕ навешен предмет - включаем Image

            }
            else
            {
                MyImage.enabled = slotCheck.gameObject.activeSelf && SavesManager.Profile.allSlotsEqIndx[slotCheck.Auto_InedxNumber].Get() < 0 && slotCheck_OR.gameObject.activeSelf && SavesManager.Profile.allSlotsEqIndx[slotCheck_OR.Auto_InedxNumber].Get() < 0 && slotCheck_OR2.gameObject.activeSelf && SavesManager.Profile.allSlotsEqIndx[slotCheck_OR2.Auto_InedxNumber].Get() < 0; //Если НЕ навешен предмет - включаем Image	//если будет несколько слотов. то включается дополнительная проверка последующих слотов тоже
            }
        }
    }
}
