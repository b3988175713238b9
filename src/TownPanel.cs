/*
 * Shows the town panel's header for the town stored in Events. It sets the localized town title
 * and fraction name, plus a price badge built from InTown_serv_OFFER. It hides itself when no
 * valid town is set. The player's ship moves to layer 11 while the panel is open and back to 12 on
 * close. The language handler is attached in OnEnable and removed in OnDisable, so it never fires
 * for a closed panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class TownPanel
  : MonoBehaviour
{
  void OnEnable()
  {
    H_Localization.LanguageChanged += OnLanguageChanged;

    // Layer 11 is restored to 12 in OnDisable.
    T_Core.MyShip.gameObject.layer = 11;

    if (Events.Singletone != null)
    {
      ConfigPanel.Singleton.OffersOutput.transform.parent.gameObject.SetActive(false);

      // Without a current town the panel closes at once, and OnDisable then clears the labels.
      if (Events.Town_Event == null)
      {
        gameObject.SetActive(false);
      }
      else
      {
        NEW_UI_aditional.singletne.UI_top_title.text = H_Localization.GetTextLang(Events.Town_Event.NAME);
        ////FRACTION
        if (Events.InTownFortFraction != -1)
        {
          NEW_UI_aditional.singletne.UI_fraction.text = H_Localization.GetTextLang("fracName" + Events.InTownFortFraction.ToString(), string.Empty);
        }

        ConfigPanel.Singleton.CountAvailableQwests();

        // -1 is the save index set on leaving, so the panel closes here too.
        if (Events.InTown_SAVEINDEX == -1)
        {
          gameObject.SetActive(false);
        }
        else
        {
          // Factor back to percent. For example, 0.85 gives 85, which shows "-15%" in green, and
          // 1.2 gives "+20%" in red.
          int ee = Mathf.RoundToInt(Events.InTown_serv_OFFER * 100f);

          if (ee != 100)
          {
            ConfigPanel.Singleton.OffersOutput.transform.parent.gameObject.SetActive(true);

            if (ee > 100)
            {
              ConfigPanel.Singleton.OffersOutput.text = "+" + (ee - 100).ToString() + "%";
              ConfigPanel.Singleton.OffersOutput.color = new Color32(255, 37, 0, 255);
              ConfigPanel.Singleton.OffersOutput.transform.parent.GetComponent<Image>().color = new Color32(255, 0, 0, 227);
            }
            else
            {
              ConfigPanel.Singleton.OffersOutput.text = (ee - 100).ToString() + "%";
              ConfigPanel.Singleton.OffersOutput.color = new Color32(186, 255, 107, 255);
              ConfigPanel.Singleton.OffersOutput.transform.parent.GetComponent<Image>().color = new Color32(19, 255, 0, 227);
            }
          }
          else
          {
            ConfigPanel.Singleton.OffersOutput.transform.parent.gameObject.SetActive(false);
          }
        }
      }

      // Runs whenever Events exists, including when the panel has just deactivated itself.
      ConfigPanel.CalculateShipParametrs(true, true);
    }
  }

  void OnDisable()
  {
    H_Localization.LanguageChanged -= OnLanguageChanged;

    // The layer is restored only if the ship still exists. The labels below are cleared in every
    // case.
    if (T_Core.MyShip != null)
    {
      T_Core.MyShip.gameObject.layer = 12;
    }

    ConfigPanel.Singleton.AvailableQwestsCounter.gameObject.SetActive(false);

    ConfigPanel.Singleton.OffersOutput.transform.parent.gameObject.SetActive(false);

    NEW_UI_aditional.singletne.UI_fraction.text
      = NEW_UI_aditional.singletne.UI_top_title.text
      = string.Empty;
  }

  /// <summary>
  /// Refreshes the title and fraction label in the new language. The title only refreshes while a
  /// town is current.
  /// </summary>
  private void OnLanguageChanged()
  {
    if (Events.InTown && Events.Town_Event != null)
    {
      NEW_UI_aditional.singletne.SetTopTitleOnMobile(H_Localization.GetTextLang(Events.Town_Event.NAME));
    }

    if (Events.InTownFortFraction != -1)
    {
      NEW_UI_aditional.singletne.UI_fraction.text = H_Localization.GetTextLang("fracName" + Events.InTownFortFraction.ToString(), string.Empty);
    }
  }
}
