using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Content of the own-town upgrade message: the price, green when the player has enough
/// piastres and red otherwise, and the list of quests to finish.
/// </summary>
public class ShopRequirements : MonoBehaviour
{
    public Text PriceText;
    public Text QuestsText;

    public void PersonalizeWindowForUpgradeTown(int price, bool moneyEnough, string quests)
    {
        PriceText.text = price.ToString();
        PriceText.color = moneyEnough ? Color.green : Color.red;
        QuestsText.text = quests;
    }
}
