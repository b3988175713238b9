/*
 * Builds a shop panel of up to fifteen purchase buttons from a whitespace-separated script: slots
 * 0–4 come from a local text (resource, or a file in dev mode), slots 5–14 from a script
 * downloaded from URL_script. ResetMonetizFunctions turns the script into the static parallel
 * arrays (price per button; reward type, count, group and owning button per reward) and builds one
 * delegate per button, which Act_Monetiz_BTN calls by index. Start parses the local script first
 * and then starts the download; Update parses the downloaded text once, then polls image downloads
 * and shows each button when its texture arrives. Because PRICE is only appended to, the local
 * parse must come first and supply exactly five prices so that button j reads PRICE[j].
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using System.IO;
public class Monetiz : MonoBehaviour {

	public GameObject Offline_category;
	public GameObject Online_category;
	public GameObject Online_category_special;
	public Button[] MonetizBtn;
	public RawImage[] MonetizRaw;
	public Text ActionText;
	public Text ActionText_Shadow;

	public void ShowOffline_category() {
		Offline_category.SetActive(true);
		Online_category.SetActive(false);
		Online_category_special.SetActive(false);
	}
	public void ShowOnline_category() {
		Offline_category.SetActive(false);
		Online_category.SetActive(true);
		Online_category_special.SetActive(false);
	}
	public void ShowOnlineSpecial_category() {
		Offline_category.SetActive(false);
		Online_category.SetActive(false);
		Online_category_special.SetActive(true);
	}
	/// <summary>
	/// Runs the delegate that ResetMonetizFunctions stored for this slot; the slot must have been
	/// filled by a parse.
	/// </summary>
	public void Act_Monetiz_BTN(int index) {
		Monetiz_Func[index]();
	}



	private WWW wwwTxt;
	public string URL_script;
	private TextAsset asset;
	private string alltext;

	public void ResetMonetizFunctions(string ScriptText,bool FormWeb=false)
	{
		// Consecutive separators yield empty tokens, which match no case. Each keyword reads its
		// value from the next token, or two tokens for goods (id then count).
		var script = ScriptText.Split(new char[]{' ','\t','\r','\n'});
		int Group = 0;
		int BtnCount = -1;
		// BtnCount is raised by each image keyword before use, so local images land in slots 0–4
		// and web images, starting from 4, in slots 5–14.
		if(FormWeb) {
			BtnCount = 4;
		}
		int wasLen=0;
		for(int i=0;i<script.Length;i++)
		{
			switch(script[i])
			{
			case "Текст_Акции_EN:":
				if(SingletonMonoBehaviour<SavesManager>.Instance.Settings.language == GameLanguage.English) {
					// Underscores become spaces here because a real space would have split the
					// text into separate tokens.
					var itt = H_Localization.GetTextLang(script[i+1]).Replace('_',' ');
					ActionText.text = itt;
					ActionText_Shadow.text = itt;
				}
				break;
			case "Текст_Акции_RU:":
				if(SingletonMonoBehaviour<SavesManager>.Instance.Settings.language == GameLanguage.Russian) {
					var ittz = H_Localization.GetTextLang(script[i+1]).Replace('_',' ');
					ActionText.text = ittz;
					ActionText_Shadow.text = ittz;
				}
				break;
			case "Изображение":
				BtnCount++;
				ImageFilename[BtnCount] = script[i+1];
				Group = 0;
				break;
			case "Цена":
				// Positive prices are money stored in hundredths: "1.99" gives 199. Zero or
				// negative prices are a gold cost kept as is: "-50" gives -50.
				float Prices = float.Parse(script[i+1].Replace(H_Core.rep_it,H_Core.rep_on));
				int PricesInt = 0;
				if(Prices>0) {
					PricesInt = Mathf.RoundToInt(Prices*100);
				} else {
					PricesInt = Mathf.RoundToInt(Prices);
				}
				wasLen=PRICE.Length;
				Array.Resize(ref PRICE,wasLen + 1);
				PRICE[wasLen]=new int_z(PricesInt);
				break;
			// Each group keyword opens an alternative reward set for the current button; an image
			// keyword resets the counter to 0.
			case "или":
				Group++;
				break;
			case "Золото":
				int Score = int.Parse(script[i+1]);
				wasLen=GIVE_type.Length;
				Array.Resize(ref GIVE_type,wasLen + 1);
				GIVE_type[wasLen]=(int_z)(-1);
				Array.Resize(ref GIVE_count,wasLen + 1);
				GIVE_count[wasLen]=(int_z)(Score);
				Array.Resize(ref GIVE_group,wasLen + 1);
				GIVE_group[wasLen]=new int_z(Group);
				Array.Resize(ref GIVE_btn,wasLen + 1);
				GIVE_btn[wasLen]=new int_z(BtnCount);
				break;
			case "Пиастры":
				Score = int.Parse(script[i+1]);
				wasLen=GIVE_type.Length;
				Array.Resize(ref GIVE_type,wasLen + 1);
				GIVE_type[wasLen]=new int_z(-2);
				Array.Resize(ref GIVE_count,wasLen + 1);
				GIVE_count[wasLen]=new int_z(Score);
				Array.Resize(ref GIVE_group,wasLen + 1);
				GIVE_group[wasLen]=new int_z(Group);
				Array.Resize(ref GIVE_btn,wasLen + 1);
				GIVE_btn[wasLen]=new int_z(BtnCount);
				break;
			case "Ивент":
				for(int s=0;s<Events.Singletone.NewEventsList.Count;s++)
				{
					if(Events.Singletone.NewEventsList[s].ID == script[i + 1]) {
					wasLen=GIVE_type.Length;
					Array.Resize(ref GIVE_type,wasLen + 1);
						// Events are encoded as -100 minus their list index, so index 3 becomes
						// -103 and is decoded at purchase as Math.Abs(-103 + 100) = 3.
						GIVE_type[wasLen] = new int_z(-100 - s);
						Array.Resize(ref GIVE_count,wasLen + 1);
						GIVE_count[wasLen]=new int_z(0);
						Array.Resize(ref GIVE_group,wasLen + 1);
						GIVE_group[wasLen]=new int_z(Group);
						Array.Resize(ref GIVE_btn,wasLen + 1);
						GIVE_btn[wasLen]=new int_z(BtnCount);
					}

				}
				break;
			case "Товар":
				int ID=-1;
				// Goods ids are resolved to their list index. An unknown id adds no reward, but
				// its count token is still skipped by the switch.
				for(int t=0;t<ConfigPanel.Singleton.TowarListLoad.Tovars.Count;t++) {
					if(ConfigPanel.Singleton.TowarListLoad.Tovars[t]._ID == script[i+1]) {
						ID=t;
						break;
					}
				}
				if(ID != -1) {
				wasLen=GIVE_type.Length;
				Array.Resize(ref GIVE_type,wasLen + 1);
					GIVE_type[wasLen]=new int_z(ID);
					Array.Resize(ref GIVE_count,wasLen + 1);
					GIVE_count[wasLen]=new int_z(int.Parse(script[i+2]));
					Array.Resize(ref GIVE_group,wasLen + 1);
					GIVE_group[wasLen]=new int_z(Group);
					Array.Resize(ref GIVE_btn,wasLen + 1);
					GIVE_btn[wasLen]=new int_z(BtnCount);
				}
				break;
			}
		}

		// The local parse builds delegates 0–4; the web parse builds delegates 5–14.
		for(int j=((FormWeb)?5:0);j<((FormWeb)?15:5);j++)
		{
		// Copying j gives each lambda its own slot number rather than the loop's final value.
		int Local_j = j;
		Monetiz_Func[j] = new H_Core.H_delegate(()=> {
			bool Allowed=false;
			if(PRICE[Local_j].Get()>0) {
				float Price = PRICE[Local_j].Get() * 0.01f;
				Debug.Log("buy for " + Price + "$");
				Allowed=true;
			} else {
				// A gold price takes the absolute cost and goes ahead only if IsEnoughGold accepts
				// it.
				if(SavesManager.Profile.IsEnoughGold(Math.Abs(PRICE[Local_j].Get()),true)) {

					SavesManager.Profile.ChangeGold(-Math.Abs(PRICE[Local_j].Get()));
					Allowed=true;
					Debug.Log(PRICE[Local_j].Get() + " Gold wasted!");
				}
			}

			if(Allowed) {
					int FinalGroup=0;
					// Finds the highest group number among this button's rewards.
					for(int g=0;g<GIVE_group.Length;g++) {
						if(GIVE_btn[g].Get() == Local_j) {
							if(FinalGroup < GIVE_group[g].Get()) {
								FinalGroup=GIVE_group[g].Get();
							}
						}
					}

					Debug.Log("chose from: " + FinalGroup);
					if(FinalGroup != 0) {
						// Random.Range with ints excludes the upper bound, so a highest group of 2
						// picks 0, 1 or 2 with equal odds.
						FinalGroup=UnityEngine.Random.Range(0,FinalGroup + 1);
					}
					Debug.Log("choosed: " + FinalGroup);

						int GiveGold=0;
						int GivePiastr=0;

					int[] gtow = new int[0];
					int[] gtowcn = new int[0];
						NewEvent GiveEvent = null;
					for(int e=0;e<GIVE_group.Length;e++) {
							// Only rewards of the chosen group that belong to this button are
							// granted. Type -1 is gold, -2 goes to ChangePiastres, -100 or below
							// is an event, and 0 or above is a goods index.
							if(GIVE_group[e].Get() == FinalGroup && GIVE_btn[e].Get() == Local_j) {
								int wasType=GIVE_type[e].Get();
								if(wasType == -1) {
									GiveGold = GIVE_count[e].Get();
									SavesManager.Profile.ChangeGold(GIVE_count[e].Get());
								} else {
									if(wasType == -2) {
										GivePiastr = GIVE_count[e].Get();
										SavesManager.Profile.ChangePiastres(GIVE_count[e].Get(),true,false);
									}
									else {
										if(wasType < -99) {
											GiveEvent = Events.Singletone.NewEventsList[Math.Abs(wasType + 100)];
											Events.Singletone.NewEventsList[Math.Abs(wasType + 100)].ENABLE.Set(1);
									} else {
											SavesManager.Profile.AddTovarUNIVERSAL(wasType,GIVE_count[e].Get(),0,false,true);

										wasLen=gtow.Length;
										Array.Resize(ref gtow,wasLen + 1);
										Array.Resize(ref gtowcn,wasLen + 1);
										gtow[wasLen]=wasType;
										gtowcn[wasLen]=GIVE_count[e].Get();
									}
									}
								}



							}
					}
					// Gold and piastre totals keep the last matching entry, and only one event is
					// reported, while goods are gathered into parallel id/count arrays.
					Monetiz_Bought.singletone.ShowWhatWeBought(GiveGold,GivePiastr,gtow,gtowcn,GiveEvent);

			}
			});
		}
		if(FormWeb) {
			for(int i=5;i<15;i++) {
				string Link = ImageFilename[i];
				// Slot i maps to download index i-5. Empty names start no download, and their
				// flags are reset so Update polls again.
				if(!string.IsNullOrEmpty(Link)) WEB_www[i-5]=new WWW(Link);
				WEB_SpriteSetuped[i-5]=false;
			}
			return;
		}
		if(H_Core.DEV_MODE) {
			for(int i=0;i<5;i++) {
				// Dev mode loads slot images from the BalancingDevMode folder as PNG files; Update
				// assigns them once loaded.
				local_www[i]=new WWW("file://" + "BalancingDevMode" +"\\" + ImageFilename[i] + ".png");
				local_SprtSetuped[i]=false;
			}
		} else {
			for(int i=0;i<5;i++) {
				MonetizRaw[i].texture =  UnityEngine.Resources.Load<Texture2D>(ImageFilename[i]);
				MonetizBtn[i].gameObject.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Static, so every instance shares this timer.
	/// </summary>
	static float CheckInternetConnection=0f;

	WWW[] local_www = new WWW[5];
	bool[] local_SprtSetuped = new bool[5];
	static bool alldone=false;

	void Start()
	{
		for(int i=0;i<MonetizBtn.Length;i++) {
			MonetizBtn[i].gameObject.SetActive(false);
		}

		if(H_Core.DEV_MODE) {

			// Reads the dev-mode script from the BalancingDevMode folder.
			alltext = File.ReadAllText("BalancingDevMode" + "\\"+"Monetization_Local.txt");
			if (alltext == null) {
				Debug.Log("no such balancing file");
			}
		} else {
			asset = Resources.Load ("Monetization_Local")as TextAsset;
			if (asset == null) {
				Debug.Log ("no such file");
			}
		}

		// The download starts only after a local script has been parsed, so web entries are
		// appended after the five local prices.
		if(alltext!=null || asset!=null)
		{
				if(H_Core.DEV_MODE) {
					ResetMonetizFunctions(alltext);
				} else {
					ResetMonetizFunctions(asset.text);
				}

			wwwTxt = new WWW(URL_script);
		}



	}
	bool OutputOnce = true;
	private void Update()
	{
		CheckInternetConnection += Time.deltaTime;
		if(CheckInternetConnection > H_Network.singletone.ReconectrFrequencySec) {
			// Resetting to -4 rather than 0 adds four seconds to the wait before the next refresh
			// of web button visibility.
			CheckInternetConnection=-4f;
			for(int i=5;i<15;i++) {
				MonetizBtn[i].gameObject.SetActive(WEB_SpriteSetuped[i-5]);
			}
		}


		if(OutputOnce)
		{
			if (wwwTxt != null) {
				if (wwwTxt.isDone) {
				OutputOnce = false;
					// Text of 40 characters or fewer is treated as no script, and no web buttons
					// are built.
					if (wwwTxt.text.Length > 40) {
					ResetMonetizFunctions(wwwTxt.text,true);
					}
				}
			}
		}

		// Keeps polling until every named local slot has its texture. The static alldone then
		// stops polling for all instances.
		if(H_Core.DEV_MODE && !alldone) {
			bool Grow=true;
			for(int i=0;i<5;i++) {
				if(ImageFilename[i].Length > 0) {
					if(local_SprtSetuped[i]==false) {
						Grow=false;
					}	
					if(local_SprtSetuped[i]==false && local_www[i].isDone) {
						local_SprtSetuped[i]=true;
						MonetizRaw[i].texture = local_www[i].texture;
						MonetizBtn[i].gameObject.SetActive(true);
					}
				}
			}
			if(Grow==true) {
				alldone=true;
			}
		}
		// Web image polling starts only after the downloaded script has been handled. It assigns
		// each texture as it arrives and stops once every named web slot is set.
		if(!WEB_alldone)
		if(OutputOnce == false) {
			bool Grow=true;
			for(int i=0;i<10;i++) {
				if(!string.IsNullOrEmpty(ImageFilename[i+5])) {
					if(WEB_SpriteSetuped[i]==false) {
						Grow=false;
					}
					if(WEB_SpriteSetuped[i]==false && WEB_www[i]!=null && WEB_www[i].isDone) {
						WEB_SpriteSetuped[i]=true;
						MonetizRaw[i+5].texture = WEB_www[i].texture;
						MonetizBtn[i+5].gameObject.SetActive(true);
					}
				}
			}
			if(Grow==true) {
				WEB_alldone=true;
			}
		}
	}


	Sprite[] local_sprite = new Sprite[5];

	Sprite[] WEB_sprite = new Sprite[10];
	WWW[] WEB_www = new WWW[10];
	bool[] WEB_SpriteSetuped = new bool[10];
	static bool WEB_alldone=false;

	/// <summary>
	/// Static, indexed by slot 0–14. It is filled by image keywords and holds resource names or
	/// download URLs.
	/// </summary>
	public static string[] ImageFilename = new string[15];
	/// <summary>
	/// Static and only appended to, so a second parse adds entries rather than replacing them.
	/// PRICE is read by slot number.
	/// </summary>
	public static int_z[] PRICE = new int_z[0];
	public static int_z[] GIVE_type = new int_z[0];
	public static int_z[] GIVE_count = new int_z[0];
	public static int_z[] GIVE_group = new int_z[0];
	/// <summary>
	/// Index of the owning button for each reward entry; it runs parallel to GIVE_type, GIVE_count
	/// and GIVE_group.
	/// </summary>
	public static int_z[] GIVE_btn = new int_z[0];
	H_Core.H_delegate[] Monetiz_Func = new H_Core.H_delegate[15];
}
