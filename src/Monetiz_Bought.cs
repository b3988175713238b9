/*
 * Shows a summary panel of what a purchase granted. It shows an optional line for an opened event,
 * then fills the TowImage slots in order with gold, piastres and goods. In each slot, child 1
 * holds the icon and child 0 holds a "+count" label. Awake registers the first instance as
 * singletone, which Monetiz calls.
 */
using UnityEngine;
using UnityEngine.UI;
public class Monetiz_Bought : MonoBehaviour {
	public static Monetiz_Bought singletone;

	public Sprite GoldIcon;
	public Sprite PiastrIcon;
	public Text OpenEvent;
	public Image[] TowImage;
	public void ShowWhatWeBought(int Gold,int Piastr, int[] tow, int[] cnt,NewEvent OpenedEv=null) {
		int Show_Count=0;
		if(OpenedEv!=null) {
			OpenEvent.text = H_Localization.GetTextLang("You_Open_ev") + " " + H_Localization.GetTextLang(OpenedEv.NAME);
			OpenEvent.gameObject.SetActive(true);
		} else {
			OpenEvent.gameObject.SetActive(false);
		}
		// Every slot is hidden first so that slots from an earlier purchase do not stay visible.
		for(int i=0;i<TowImage.Length;i++) {
			TowImage[i].gameObject.SetActive(false);
		}
		if(Gold!=0) {
			TowImage[Show_Count].gameObject.SetActive(true);
			TowImage[Show_Count].transform.GetChild(1).GetComponent<Image>().sprite=GoldIcon;
			TowImage[Show_Count].transform.GetChild(0).GetComponent<Text>().text="+" + Gold.ToString();
			Show_Count++;
		}
		if(Piastr!=0) {
			TowImage[Show_Count].gameObject.SetActive(true);
			TowImage[Show_Count].transform.GetChild(1).GetComponent<Image>().sprite=PiastrIcon;
			TowImage[Show_Count].transform.GetChild(0).GetComponent<Text>().text="+" + Piastr.ToString();
			Show_Count++;
		}
		if(tow.Length>0) {
			for(int i=0;i<tow.Length;i++) {
				// Only five slots are filled, so after gold and piastres at most three goods
				// appear and the rest are skipped.
				if(Show_Count<5) {
					// tow holds indices into the goods list and cnt holds the matching amounts.
					Tovar wtow = ConfigPanel.Singleton.TowarListLoad.Tovars[tow[i]];
					TowImage[Show_Count].gameObject.SetActive(true);
					TowImage[Show_Count].transform.GetChild(1).GetComponent<Image>().sprite=ConfigPanel.GetIconTovar(wtow);
					TowImage[Show_Count].transform.GetChild(0).GetComponent<Text>().text="+" + cnt[i].ToString();
					Show_Count++;
				} else {
					break;
				}
			}
		}

		NEW_UI_aditional.singletne.UI_monetization_bougth.SetActive(true);
	}
	void Awake()
	{
		// The first instance to wake stays registered and later instances are ignored.
		if(singletone == null){
			singletone = this;
		}
	}
}
