/*
 * Builds and tears down the ship equipment screen: it lays out the ship and artefact slot buttons,
 * fills a horizontal strip with one card per unequipped stack of equippable items from the saved
 * profile, and highlights the slots that accept a chosen item category. OnEnable lays out the
 * slots and, only in town, rebuilds the item strip and hooks every slot button to UnequipFromSlot.
 * OnDisable removes those hooks and clears the strip and selectors. Every rebuild runs
 * DestroyItems then CheckItems, which calls AddItems for each remaining stack. Update polls the
 * purchase state so slot icons refresh once maps become unlocked.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UI_Equip : MonoBehaviour
{
    /// <summary>
    /// Static switch shared by all instances; when false, Awake, OnEnable and OnDisable skip all of
    /// their equip-screen work, and only the refreshSlots handling and Update still run.
    /// </summary>
    public static bool isNewEquip = true;

    /// <summary>
    /// Static reference to the last instance whose Start ran; UnequipFromSlot rebuilds the strip
    /// through it rather than through this.
    /// </summary>
    public static UI_Equip singletne;
    public RectTransform SlotsPanel;
    public GameObject ItemsBG;
    public GameObject ItemsDescribtion;
    public Scrollbar ItemsDescribtionScroll;
    public ScrollRect ItemsScrollRect;
    public Text WindowNameEquip, WindowNameArtef;
    public GameObject SelectorTemplate;

    AWE_global.SlotType selectedType;

    /// <summary>
    /// Slot buttons whose EquipSlot_new.Auto_InedxNumber indexes the profile's allSlotsEqIndx
    /// table; OnEnable subscribes them to UnequipFromSlot and UnselectSlots resets their colour.
    /// </summary>
    public GameObject[] Slots;
    /// <summary>
    /// Second set of slot buttons handled like Slots in OnEnable and OnDisable, but UnselectSlots
    /// does not recolour them.
    /// </summary>
    public GameObject[] SlotsExtentions;

    //корабль
    public GameObject Abordage, AbordageA, Abordage_Sub1, Abordage_Sub2, 
        Zoom, ZoomA, Zoom_Sub1, Zoom_Sub2, 
        Parus1, Parus1A, Parus1_Sub1, Parus1_Sub2,
        Parus2, Parus2A, Parus2_Sub1, Parus2_Sub2,
        Parus3, Parus3A, Parus3_Sub1, Parus3_Sub2,
        Cannon1, Cannon1A, Cannon1_Sub1, Cannon1_Sub2,
        Cannon2, Cannon2A, Cannon2_Sub1, Cannon2_Sub2,
        Cannon3, Cannon3A, Cannon3_Sub1, Cannon3_Sub2,
        Case1, Case1A, Case1_Sub1, Case1_Sub2,
        Case2, Case2A, Case2_Sub1, Case2_Sub2,
        Case3, Case3A, Case3_Sub1, Case3_Sub2;
    //артефакты
    public GameObject UI_Artef;
    /// <summary>
    /// Each artefact slot has two sub-objects that OnEnable anchors to their parent's right-middle
    /// point and sets 30 units right, one 30 units up and one 30 units down.
    /// </summary>
    public GameObject Artef1, Artef1_Sub1, Artef1_Sub2,
        Artef2, Artef2_Sub1, Artef2_Sub2,
        Artef3, Artef3_Sub1, Artef3_Sub2,
        Artef4, Artef4_Sub1, Artef4_Sub2;

    //лист со всеми порулками
    public GameObject SlotList, SlotListDescribe, SlotListDescribeFF, ContentList, ItemList;
    /// <summary>
    /// False while maps are not unlocked; Update then keeps polling and refreshes slot icons once,
    /// when unlocking is detected.
    /// </summary>
    bool refreshSlots;
    public bool addInlist;

    public GameObject CantReconfigTXT;

    public HelpContentData HelpData;

    private void Awake()
    {
        // When the new layout is active, the equip and artefact window titles are destroyed
        // outright, not hidden, so they stay gone for the life of this object.
        if (isNewEquip)
        {
            Destroy(WindowNameEquip.gameObject);
            Destroy(WindowNameArtef.gameObject);
        }
    }

    /// <summary>
    /// Runs on every activation; the item strip is rebuilt only in town, while the slot layout
    /// below is reapplied every time, in or out of town.
    /// </summary>
    void OnEnable()
    {
        if (isNewEquip)
        {
            CantReconfigTXT.SetActive(false);

            ItemsDescribtion.SetActive(false);
            ItemsBG.SetActive(false);
            // Out of town the strip stays hidden and no unequip listeners are added, so slot
            // buttons cannot unequip there.
            if (Events.InTown)
            {
                ItemsBG.SetActive(true);
                // Old cards are cleared before CheckItems appends new ones; skipping this would
                // leave duplicate cards from the previous opening.
                DestroyItems();

                CheckItems();

                //кнопки снятия
                //привязываем кнопки выбранных ранее вещей к соответствующим слотам
                for (int i = 0; i < Slots.Length; i++)
                {
                    // A slot counts as equipped when its saved entry holds an inventory index; -1
                    // means empty.
                    if (SavesManager.Profile.allSlotsEqIndx[Slots[i].GetComponent<EquipSlot_new>().Auto_InedxNumber].Get() != -1)
                        Slots[i].GetComponent<EquipSlot_new>().Equiped = true;


                    // Subscribed on every enable and unsubscribed in OnDisable; without that
                    // pairing each reopening would add another listener and run the unequip more
                    // than once per click.
                    Slots[i].GetComponent<Button>().onClick.AddListener(UnequipFromSlot);
                }

                for (int i = 0; i < SlotsExtentions.Length; i++)
                {
                    if (SavesManager.Profile.allSlotsEqIndx[SlotsExtentions[i].GetComponent<EquipSlot_new>().Auto_InedxNumber].Get() != -1)
                        SlotsExtentions[i].GetComponent<EquipSlot_new>().Equiped = true;


                    SlotsExtentions[i].GetComponent<Button>().onClick.AddListener(UnequipFromSlot);
                }
            }

            else
            {
                // Outside town only the notice is shown; the layout code below still runs.
                CantReconfigTXT.SetActive(true);
            }



            // Boarding and zoom slots sit side by side in the top row: zoom at x -360 and boarding
            // at x -200, both at y 170 and scaled to 0.8.
            Abordage.GetComponent<RectTransform>().anchoredPosition = new Vector2(-200,170);
            Zoom.GetComponent<RectTransform>().anchoredPosition = new Vector2(-360,170);
            Zoom.transform.localScale = Abordage.transform.localScale = new Vector3(0.8f, 0.8f);
            
            // Each slot's "A" companion gets the same anchored position but a 0.35 scale.
            AbordageA.GetComponent<RectTransform>().anchoredPosition = Abordage.GetComponent<RectTransform>().anchoredPosition;
            ZoomA.GetComponent<RectTransform>().anchoredPosition = Zoom.GetComponent<RectTransform>().anchoredPosition;
            ZoomA.transform.localScale = AbordageA.transform.localScale = new Vector3 (0.35f,0.35f,0.35f);
            // задание позиций для кнопок-слотов, которые находятся за пределами корпуса
            Artef1.transform.SetParent(SlotsPanel, false);
            // Reparenting with worldPositionStays false keeps each artefact slot's local values,
            // so the anchors and positions set next are read in SlotsPanel's space.
            Artef2.transform.SetParent(SlotsPanel, false);
            Artef3.transform.SetParent(SlotsPanel, false);
            Artef4.transform.SetParent(SlotsPanel, false);



            //Создание якоря на слот
            Artef1.GetComponent<RectTransform>().anchorMin = Artef2.GetComponent<RectTransform>().anchorMin = Artef3.GetComponent<RectTransform>().anchorMin = Artef4.GetComponent<RectTransform>().anchorMin = new Vector2(1, 0.5f);
            // With min and max both at (1, 0.5), anchoredPosition is measured from the
            // right-middle point of SlotsPanel, so x -360 places a slot 360 units left of the
            // right edge.
            Artef1.GetComponent<RectTransform>().anchorMax = Artef2.GetComponent<RectTransform>().anchorMax = Artef3.GetComponent<RectTransform>().anchorMax = Artef4.GetComponent<RectTransform>().anchorMax = new Vector2(1, 0.5f);

            // The four artefacts form a 2x2 grid: columns at x -360 and -200, rows at y 65 and
            // -40, matching the boarding and zoom columns above them.
            Artef1.GetComponent<RectTransform>().anchoredPosition = new Vector2(-360, 65);
            Artef2.GetComponent<RectTransform>().anchoredPosition = new Vector2(-200, 65);
            Artef3.GetComponent<RectTransform>().anchoredPosition = new Vector2(-360, -40);
            Artef4.GetComponent<RectTransform>().anchoredPosition = new Vector2(-200, -40);

            Artef4.transform.localScale = Artef3.transform.localScale = Artef2.transform.localScale = Artef1.transform.localScale = new Vector3(0.8f, 0.8f);

            // Sails, cannons and hulls form three rows at y 170, 65 and -40, with the three sets
            // in columns at x 160, 320 and 480, each at 0.8 scale and mirrored by its 0.35-scale
            // "A" companion.
            Parus1.GetComponent<RectTransform>().anchoredPosition = new Vector2(320, 170);
            Cannon1.GetComponent<RectTransform>().anchoredPosition = new Vector2(320, 65);
            Case1.GetComponent<RectTransform>().anchoredPosition = new Vector2(320, -40);
            Parus1.transform.localScale = Cannon1.transform.localScale = Case1.transform.localScale = new Vector3(0.8f, 0.8f);

            Parus1A.GetComponent<RectTransform>().anchoredPosition = Parus1.GetComponent<RectTransform>().anchoredPosition;
            Cannon1A.GetComponent<RectTransform>().anchoredPosition = Cannon1.GetComponent<RectTransform>().anchoredPosition;
            Case1A.GetComponent<RectTransform>().anchoredPosition = Case1.GetComponent<RectTransform>().anchoredPosition;
            Parus1A.transform.localScale = Cannon1A.transform.localScale = Case1A.transform.localScale = new Vector3(0.35f, 0.35f, 0.35f);

            Parus2.GetComponent<RectTransform>().anchoredPosition = new Vector2(160, 170);
            Cannon2.GetComponent<RectTransform>().anchoredPosition = new Vector2(160, 65);
            Case2.GetComponent<RectTransform>().anchoredPosition = new Vector2(160, -40);
            Parus2.transform.localScale = Cannon2.transform.localScale = Case2.transform.localScale = new Vector3(0.8f, 0.8f);

            Parus2A.GetComponent<RectTransform>().anchoredPosition = Parus2.GetComponent<RectTransform>().anchoredPosition;
            Cannon2A.GetComponent<RectTransform>().anchoredPosition = Cannon2.GetComponent<RectTransform>().anchoredPosition;
            Case2A.GetComponent<RectTransform>().anchoredPosition = Case2.GetComponent<RectTransform>().anchoredPosition;
            Parus2A.transform.localScale = Cannon2A.transform.localScale = Case2A.transform.localScale = new Vector3(0.35f, 0.35f, 0.35f);

            Parus3.GetComponent<RectTransform>().anchoredPosition = new Vector2(480, 170);
            Cannon3.GetComponent<RectTransform>().anchoredPosition = new Vector2(480, 65);
            Case3.GetComponent<RectTransform>().anchoredPosition = new Vector2(480, -40);
            Parus3.transform.localScale = Cannon3.transform.localScale = Case3.transform.localScale = new Vector3(0.8f, 0.8f);

            Parus3A.GetComponent<RectTransform>().anchoredPosition = Parus3.GetComponent<RectTransform>().anchoredPosition;
            Cannon3A.GetComponent<RectTransform>().anchoredPosition = Cannon3.GetComponent<RectTransform>().anchoredPosition;
            Case3A.GetComponent<RectTransform>().anchoredPosition = Case3.GetComponent<RectTransform>().anchoredPosition;
            Parus3A.transform.localScale = Cannon3A.transform.localScale = Case3A.transform.localScale = new Vector3(0.35f, 0.35f, 0.35f);
            //позиция слотов экипировки

            //Создание якоря на слот
            Abordage_Sub1.GetComponent<RectTransform>().anchorMin = Abordage_Sub2.GetComponent<RectTransform>().anchorMin = new Vector2(1, 0.5f);
            // Every Sub1/Sub2 pair gets the same right-middle anchor and offsets of (30, 30) and
            // (30, -30), stacking the two markers beside the right edge of their parent rect.
            Abordage_Sub1.GetComponent<RectTransform>().anchorMax = Abordage_Sub2.GetComponent<RectTransform>().anchorMax = new Vector2(1, 0.5f);

            Abordage_Sub1.GetComponent<RectTransform>().anchoredPosition = new Vector2(30, 30);
            Abordage_Sub2.GetComponent<RectTransform>().anchoredPosition = new Vector2(30, -30);

            Zoom_Sub1.GetComponent<RectTransform>().anchorMin = Zoom_Sub2.GetComponent<RectTransform>().anchorMin = new Vector2(1, 0.5f);
            Zoom_Sub1.GetComponent<RectTransform>().anchorMax = Zoom_Sub2.GetComponent<RectTransform>().anchorMax = new Vector2(1, 0.5f);

            Zoom_Sub1.GetComponent<RectTransform>().anchoredPosition = new Vector2(30, 30);
            Zoom_Sub2.GetComponent<RectTransform>().anchoredPosition = new Vector2(30, -30);

            Artef1_Sub1.GetComponent<RectTransform>().anchorMin = Artef1_Sub2.GetComponent<RectTransform>().anchorMin = new Vector2(1, 0.5f);
            Artef1_Sub1.GetComponent<RectTransform>().anchorMax = Artef1_Sub2.GetComponent<RectTransform>().anchorMax = new Vector2(1, 0.5f);

            Artef1_Sub1.GetComponent<RectTransform>().anchoredPosition = new Vector2(30, 30);
            Artef1_Sub2.GetComponent<RectTransform>().anchoredPosition = new Vector2(30, -30);

            Artef2_Sub1.GetComponent<RectTransform>().anchorMin = Artef2_Sub2.GetComponent<RectTransform>().anchorMin = new Vector2(1, 0.5f);
            Artef2_Sub1.GetComponent<RectTransform>().anchorMax = Artef2_Sub2.GetComponent<RectTransform>().anchorMax = new Vector2(1, 0.5f);

            Artef2_Sub1.GetComponent<RectTransform>().anchoredPosition = new Vector2(30, 30);
            Artef2_Sub2.GetComponent<RectTransform>().anchoredPosition = new Vector2(30, -30);

            Artef3_Sub1.GetComponent<RectTransform>().anchorMin = Artef3_Sub2.GetComponent<RectTransform>().anchorMin = new Vector2(1, 0.5f);
            Artef3_Sub1.GetComponent<RectTransform>().anchorMax = Artef3_Sub2.GetComponent<RectTransform>().anchorMax = new Vector2(1, 0.5f);

            Artef3_Sub1.GetComponent<RectTransform>().anchoredPosition = new Vector2(30, 30);
            Artef3_Sub2.GetComponent<RectTransform>().anchoredPosition = new Vector2(30, -30);

            Artef4_Sub1.GetComponent<RectTransform>().anchorMin = Artef4_Sub2.GetComponent<RectTransform>().anchorMin = new Vector2(1, 0.5f);
            Artef4_Sub1.GetComponent<RectTransform>().anchorMax = Artef4_Sub2.GetComponent<RectTransform>().anchorMax = new Vector2(1, 0.5f);

            Artef4_Sub1.GetComponent<RectTransform>().anchoredPosition = new Vector2(30, 30);
            Artef4_Sub2.GetComponent<RectTransform>().anchoredPosition = new Vector2(30, -30);

            Parus2_Sub1.GetComponent<RectTransform>().anchorMin = Parus2_Sub2.GetComponent<RectTransform>().anchorMin = new Vector2(1, 0.5f);
            Parus2_Sub1.GetComponent<RectTransform>().anchorMax = Parus2_Sub2.GetComponent<RectTransform>().anchorMax = new Vector2(1, 0.5f);

            Parus2_Sub1.GetComponent<RectTransform>().anchoredPosition = new Vector2(30, 30);
            Parus2_Sub2.GetComponent<RectTransform>().anchoredPosition = new Vector2(30, -30);

            Parus1_Sub1.GetComponent<RectTransform>().anchorMin = Parus1_Sub2.GetComponent<RectTransform>().anchorMin = new Vector2(1, 0.5f);
            Parus1_Sub1.GetComponent<RectTransform>().anchorMax = Parus1_Sub2.GetComponent<RectTransform>().anchorMax = new Vector2(1, 0.5f);

            Parus1_Sub1.GetComponent<RectTransform>().anchoredPosition = new Vector2(30, 30);
            Parus1_Sub2.GetComponent<RectTransform>().anchoredPosition = new Vector2(30, -30);

            Parus2_Sub1.GetComponent<RectTransform>().anchorMin = Parus2_Sub2.GetComponent<RectTransform>().anchorMin = new Vector2(1, 0.5f);
            Parus2_Sub1.GetComponent<RectTransform>().anchorMax = Parus2_Sub2.GetComponent<RectTransform>().anchorMax = new Vector2(1, 0.5f);

            Parus2_Sub1.GetComponent<RectTransform>().anchoredPosition = new Vector2(30, 30);
            Parus2_Sub2.GetComponent<RectTransform>().anchoredPosition = new Vector2(30, -30);

            Parus3_Sub1.GetComponent<RectTransform>().anchorMin = Parus3_Sub2.GetComponent<RectTransform>().anchorMin = new Vector2(1, 0.5f);
            Parus3_Sub1.GetComponent<RectTransform>().anchorMax = Parus3_Sub2.GetComponent<RectTransform>().anchorMax = new Vector2(1, 0.5f);

            Parus3_Sub1.GetComponent<RectTransform>().anchoredPosition = new Vector2(30, 30);
            Parus3_Sub2.GetComponent<RectTransform>().anchoredPosition = new Vector2(30, -30);

            Cannon1_Sub1.GetComponent<RectTransform>().anchorMin = Cannon1_Sub2.GetComponent<RectTransform>().anchorMin = new Vector2(1, 0.5f);
            Cannon1_Sub1.GetComponent<RectTransform>().anchorMax = Cannon1_Sub2.GetComponent<RectTransform>().anchorMax = new Vector2(1, 0.5f);

            Cannon1_Sub1.GetComponent<RectTransform>().anchoredPosition = new Vector2(30, 30);
            Cannon1_Sub2.GetComponent<RectTransform>().anchoredPosition = new Vector2(30, -30);

            Cannon2_Sub1.GetComponent<RectTransform>().anchorMin = Cannon2_Sub2.GetComponent<RectTransform>().anchorMin = new Vector2(1, 0.5f);
            Cannon2_Sub1.GetComponent<RectTransform>().anchorMax = Cannon2_Sub2.GetComponent<RectTransform>().anchorMax = new Vector2(1, 0.5f);

            Cannon2_Sub1.GetComponent<RectTransform>().anchoredPosition = new Vector2(30, 30);
            Cannon2_Sub2.GetComponent<RectTransform>().anchoredPosition = new Vector2(30, -30);

            Cannon3_Sub1.GetComponent<RectTransform>().anchorMin = Cannon3_Sub2.GetComponent<RectTransform>().anchorMin = new Vector2(1, 0.5f);
            Cannon3_Sub1.GetComponent<RectTransform>().anchorMax = Cannon3_Sub2.GetComponent<RectTransform>().anchorMax = new Vector2(1, 0.5f);

            Cannon3_Sub1.GetComponent<RectTransform>().anchoredPosition = new Vector2(30, 30);
            Cannon3_Sub2.GetComponent<RectTransform>().anchoredPosition = new Vector2(30, -30);

            Case1_Sub1.GetComponent<RectTransform>().anchorMin = Case1_Sub2.GetComponent<RectTransform>().anchorMin = new Vector2(1, 0.5f);
            Case1_Sub1.GetComponent<RectTransform>().anchorMax = Case1_Sub2.GetComponent<RectTransform>().anchorMax = new Vector2(1, 0.5f);

            Case1_Sub1.GetComponent<RectTransform>().anchoredPosition = new Vector2(30, 30);
            Case1_Sub2.GetComponent<RectTransform>().anchoredPosition = new Vector2(30, -30);

            Case2_Sub1.GetComponent<RectTransform>().anchorMin = Case2_Sub2.GetComponent<RectTransform>().anchorMin = new Vector2(1, 0.5f);
            Case2_Sub1.GetComponent<RectTransform>().anchorMax = Case2_Sub2.GetComponent<RectTransform>().anchorMax = new Vector2(1, 0.5f);

            Case2_Sub1.GetComponent<RectTransform>().anchoredPosition = new Vector2(30, 30);
            Case2_Sub2.GetComponent<RectTransform>().anchoredPosition = new Vector2(30, -30);

            Case3_Sub1.GetComponent<RectTransform>().anchorMin = Case3_Sub2.GetComponent<RectTransform>().anchorMin = new Vector2(1, 0.5f);
            Case3_Sub1.GetComponent<RectTransform>().anchorMax = Case3_Sub2.GetComponent<RectTransform>().anchorMax = new Vector2(1, 0.5f);

            Case3_Sub1.GetComponent<RectTransform>().anchoredPosition = new Vector2(30, 30);
            Case3_Sub2.GetComponent<RectTransform>().anchoredPosition = new Vector2(30, -30);



            // Publishes this screen's help content to ConfigPanel, then the item strip's scroll
            // position is reset to its left end.
            ConfigPanel.Singleton.CurrentHelpDataMobile = HelpData;

            // костыль
            
            ItemsScrollRect.horizontalNormalizedPosition = 0f;
        }
        // Runs even when isNewEquip is false; false here makes Update wait for IsMapsUnlocked
        // before refreshing icons.
        refreshSlots = true;
        if (!(Purchaser.Instance.IsMapsUnlocked()))
            refreshSlots = false;
    }
    /// <summary>
    /// Click handler on every slot button: ConfigPanel performs the unequip, the popup list and
    /// equipment dialog close, slot icons refresh, and the strip is rebuilt so the freed item
    /// appears again with its count.
    /// </summary>
    private void UnequipFromSlot()
    {
        ConfigPanel.Singleton.Click_Unequip();
        SlotList.SetActive(false);
        ConfigPanel.Singleton.HideEquipmentDialog();

        ConfigPanel.Singleton.RefreshAllSlotsIcons();
        ConfigPanel.Singleton.RefreshArtefSlotsIcons();
        // Uses the static instance set in Start; clicks come after Start, so it is assigned by
        // then.
        singletne.DestroyItems();
        singletne.CheckItems();
    }

    /// <summary>
    /// Assigned here rather than in Awake, so it is only available from the first frame after
    /// activation.
    /// </summary>
    private void Start()
    {
        singletne = this;
    }

    /// <summary>
    /// Adds one card to the strip for an item stack; index_slot is the stack's inventory index in
    /// the profile arrays, not a ship slot.
    /// </summary>
    public void AddItems(Tovar tovar, int index_slot, int amount)
    {
        // The popup list is hidden even when no card is added.
        SlotList.SetActive(false);

        // Zero or negative amounts, such as a stack fully equipped, produce no card.
        if (amount > 0)
        {

            // Child 0 of ItemList is the template card; the clone is created as a new child at the
            // template's position and rotation.
            GameObject itemnew = Instantiate(ItemList.transform.GetChild(0).gameObject, ItemList.transform.GetChild(0).transform.position, ItemList.transform.GetChild(0).transform.rotation, ItemList.transform);
            itemnew.GetComponent<Equip_Item>().CurrentTovar = tovar;
            itemnew.transform.GetChild(1).GetComponent<Image>().sprite = tovar.spriteIcon;
            // Each card gets item index 0, and its slot index records which inventory entry it
            // came from.
            itemnew.GetComponent<PredlogItem>().MyIndex_Item = 0;
            itemnew.GetComponent<PredlogItem>().MyIndex_Slot = index_slot;
            itemnew.GetComponent<Equip_Item>().ItemType = tovar._Type;
            itemnew.GetComponent<Equip_Item>().CurrentTowarAmount.text = amount.ToString();
            itemnew.SetActive(true);
        }
    }
    /// <summary>
    /// Rebuilds the card list from the saved profile; call DestroyItems first, since this only
    /// appends.
    /// </summary>
    public void CheckItems()
    {
        // Width is reset to 900 with height kept, so the strip starts from the same size on every
        // rebuild.
        ItemList.GetComponent<RectTransform>().sizeDelta = new Vector2(900, ItemList.GetComponent<RectTransform>().sizeDelta.y);
        for (int i = 0; i < SavesManager.Profile.itemWhere.Length; i++)
        {
            // Only entries whose itemWhere value is 0 are listed; every other value is skipped.
            if ((int)SavesManager.Profile.itemWhere[i] == 0)
            {
                bool eq = false;
                for (int j = 0; j < SavesManager.Profile.allSlotsEqIndx.Length; j++)
                    if (SavesManager.Profile.allSlotsEqIndx[j].Get() == i)
                    {
                        eq = true;
                        break;
                    }

                // A negative product index marks an entry with no item and is skipped before the
                // catalogue lookup.
                if ((int)SavesManager.Profile.itemProduct[i] >= 0)
                {
                    Tovar item = ConfigPanel.Singleton.TowarListLoad.Tovars[(int)SavesManager.Profile.itemProduct[i]];
                    // Only the six types a ship or artefact slot can hold are shown; other item
                    // types never get cards.
                    if (item._Type == AWE_global.SlotType.Parus || item._Type == AWE_global.SlotType.Case || item._Type == AWE_global.SlotType.Canon || item._Type == AWE_global.SlotType.Guns || item._Type == AWE_global.SlotType.Zoom || item._Type == AWE_global.SlotType.Artefact)
                    {
                        //вычитаем вещи, которые уже надеты
                        int amount = (int)SavesManager.Profile.itemCount[i];

                        // Subtracts one for each slot currently holding this inventory entry.
                        // Example: itemCount 3 with the entry equipped in two slots gives amount
                        // 1; three equipped gives 0, so AddItems adds no card. The loop runs to
                        // AllSlots_New.Length, so allSlotsEqIndx must have at least that many
                        // entries.
                        for (int j = 0; j < ConfigPanel.Singleton.AllSlots_New.Length; j++)
                        {
                            if (SavesManager.Profile.allSlotsEqIndx[j].Get() != -1)
                                if (ConfigPanel.Singleton.TowarListLoad.Tovars[(int)SavesManager.Profile.itemProduct[SavesManager.Profile.allSlotsEqIndx[j]]] == item)
                                    if (SavesManager.Profile.allSlotsEqIndx[j].Get() == i)
                                        amount--;
                        }

                        // Passes the inventory index i so the card can refer back to this profile
                        // entry.
                        AddItems(item, i, amount);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Clears the strip back to its template: slot colours are reset, every card's highlight (child
    /// 0) is hidden, and all cards after the template are destroyed.
    /// </summary>
    public void DestroyItems()
    {
        UnselectSlots();
        for (int i = 0; i < ItemList.transform.childCount; i++)
        {
            ItemList.transform.GetChild(i).transform.GetChild(0).gameObject.SetActive(false);
        }
        // Starts at 1 so the template at child 0 survives; Unity's Destroy takes effect at the end
        // of the frame, so childCount does not shrink while this loop runs and every card is
        // reached.
        for (int i = 1; i < ItemList.transform.childCount; i++)
        {
            Destroy(ItemList.transform.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// Hides every card's highlight and clears its firsttouch flag, including the template, so
    /// every child of ItemList must carry an Equip_Item component.
    /// </summary>
    public void UnselectItems()
    {
        for (int i = 0; i < ItemList.transform.childCount; i++)
        {
            ItemList.transform.GetChild(i).transform.GetChild(0).gameObject.SetActive(false);
            ItemList.transform.GetChild(i).GetComponent<Equip_Item>().firsttouch = false;
        }
    }
    /// <summary>
    /// Creates a highlight frame for a slot, drawn behind it: it is placed among the slot's
    /// siblings and copies the slot's rect, so it lines up exactly.
    /// </summary>
    public void AddSelector(Transform parent)
    {
        GameObject selector = Instantiate(SelectorTemplate);
        selector.name = "EquipSlotSelector_" + parent.name;
        selector.tag = "EquipSlotSelector";
        // Parenting to the slot with local values first, then to the slot's parent while keeping
        // world position, places the selector where the slot is within the slot's own container.
        selector.transform.SetParent(parent.transform, false);
        selector.transform.SetParent(parent.transform.parent, true);
        // Taking the slot's sibling index pushes the slot one place later, so the slot renders on
        // top of its selector.
        selector.transform.SetSiblingIndex(parent.transform.GetSiblingIndex());

        // Anchors, pivot and anchored position are copied after reparenting, so the selector
        // matches the slot's rect whatever its world offset; scale is forced to 1.
        selector.GetComponent<RectTransform>().anchorMin = parent.GetComponent<RectTransform>().anchorMin;
        selector.GetComponent<RectTransform>().anchorMax = parent.GetComponent<RectTransform>().anchorMax;
        selector.GetComponent<RectTransform>().pivot = parent.GetComponent<RectTransform>().pivot;
        selector.GetComponent<RectTransform>().anchoredPosition = parent.GetComponent<RectTransform>().anchoredPosition;
        selector.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);

        selector.SetActive(true);
    }
    /// <summary>
    /// Removes every active object tagged by AddSelector; the search is repeated each iteration,
    /// but destruction is deferred to frame end, so the array stays the same within the loop.
    /// </summary>
    public void DestroySelectors()
    {
        for (int i = 0; i < GameObject.FindGameObjectsWithTag("EquipSlotSelector").Length; i++)
            Destroy(GameObject.FindGameObjectsWithTag("EquipSlotSelector")[i]);
    }

    /// <summary>
    /// Clears old selectors, then for the given item type colours and frames each matching slot
    /// that passes GetActive and whose button is interactable; colours are not reset here, so
    /// earlier highlights stay until UnselectSlots.
    /// </summary>
    public void SelectCategory(AWE_global.SlotType category)
    {
        DestroySelectors();

        // Sails, cannons, hulls and artefacts each check all of their slots independently, so any
        // number of them can be highlighted at once.
        if (category == AWE_global.SlotType.Parus)
        {
            if (Parus1.GetActive() && Parus1.GetComponent<Button>().interactable)
            {
                Parus1.GetComponent<Image>().color = colorCategorySelected;
                AddSelector(Parus1.transform);
            }
            if (Parus2.GetActive() && Parus2.GetComponent<Button>().interactable)
            {
                Parus2.GetComponent<Image>().color = colorCategorySelected;
                AddSelector(Parus2.transform);
            }
            if (Parus3.GetActive() && Parus3.GetComponent<Button>().interactable)
            {
                Parus3.GetComponent<Image>().color = colorCategorySelected;
                AddSelector(Parus3.transform);
            }
        }
        else if (category == AWE_global.SlotType.Canon)
        {
            if (Cannon1.GetActive() && Cannon1.GetComponent<Button>().interactable)
            {
                Cannon1.GetComponent<Image>().color = colorCategorySelected;
                AddSelector(Cannon1.transform);
            }
            if (Cannon2.GetActive() && Cannon2.GetComponent<Button>().interactable)
            {
                Cannon2.GetComponent<Image>().color = colorCategorySelected;
                AddSelector(Cannon2.transform);
            }
            if (Cannon3.GetActive() && Cannon3.GetComponent<Button>().interactable)
            {
                Cannon3.GetComponent<Image>().color = colorCategorySelected;
                AddSelector(Cannon3.transform);
            }
        }
        else if (category == AWE_global.SlotType.Case)
        {
            if (Case1.GetActive() && Case1.GetComponent<Button>().interactable)
            {
                Case1.GetComponent<Image>().color = colorCategorySelected;
                AddSelector(Case1.transform);
            }
            if (Case2.GetActive() && Case2.GetComponent<Button>().interactable)
            {
                Case2.GetComponent<Image>().color = colorCategorySelected;
                AddSelector(Case2.transform);
            }
            if (Case3.GetActive() && Case3.GetComponent<Button>().interactable)
            {
                Case3.GetComponent<Image>().color = colorCategorySelected;
                AddSelector(Case3.transform);
            }
        }
        else if (category == AWE_global.SlotType.Guns)
        {
            // Guns map to the single boarding slot.
            if (Abordage.GetActive() && Abordage.GetComponent<Button>().interactable)
            {
                Abordage.GetComponent<Image>().color = colorCategorySelected;
                AddSelector(Abordage.transform);
            }
        }
        else if (category == AWE_global.SlotType.Zoom)
        {
            // Zoom is offered only while the boarding slot's button is interactable, in addition
            // to the zoom slot's own checks.
            if (Abordage.GetComponent<Button>().interactable)
            {
                if (Zoom.GetActive() && Zoom.GetComponent<Button>().interactable)
                {
                    Zoom.GetComponent<Image>().color = colorCategorySelected;
                    AddSelector(Zoom.transform);
                }
            }
        }
        else if (category == AWE_global.SlotType.Artefact)
        {
            if (Artef1.GetActive() && Artef1.GetComponent<Button>().interactable)
            {
                Artef1.GetComponent<Image>().color = colorCategorySelected;
                AddSelector(Artef1.transform);
            }
            if (Artef2.GetActive() && Artef2.GetComponent<Button>().interactable)
            {
                Artef2.GetComponent<Image>().color = colorCategorySelected;
                AddSelector(Artef2.transform);
            }

            if (Artef3.GetActive() && Artef3.GetComponent<Button>().interactable)
            {
                Artef3.GetComponent<Image>().color = colorCategorySelected;
                AddSelector(Artef3.transform);
            }
            if (Artef4.GetActive() && Artef4.GetComponent<Button>().interactable)
            {
                Artef4.GetComponent<Image>().color = colorCategorySelected;
                AddSelector(Artef4.transform);
            }
        }

    }

    /// <summary>
    /// Restores the normal colour on the Slots buttons only, undoing SelectCategory's highlight for
    /// those.
    /// </summary>
    public void UnselectSlots()
    {
        for (int i = 0; i < Slots.Length; i++)
            Slots[i].GetComponent<Image>().color = colorCategoryNormal;
    }

    /// <summary>
    /// Instance field initializers run before any method, so these are already set although
    /// declared below the methods that use them; the first is the highlight colour, the second the
    /// normal one.
    /// </summary>
    Color colorCategorySelected = new Color(0.098f, 0.698f, 0.859f, 1.0f);
    Color colorCategoryNormal = new Color(0.824f, 0.824f, 0.824f, 1.0f);

    // Update is called once per frame
    void Update()
    {
        //устранение конфликтов на сенсорных экранах
        ItemsScrollRect.horizontal = ItemsScrollRect.horizontalScrollbar.gameObject.activeSelf && !Equip_Item.AnyItemDragging;

        // Polled every frame until maps are unlocked; the icon refresh then runs once and the flag
        // stops further checks until the next OnEnable resets it.
        if (!refreshSlots)
            if (Purchaser.Instance.IsMapsUnlocked())
            {
                ConfigPanel.Singleton.RefreshAllSlotsIcons();
                refreshSlots = true;
            }
    }

    /// <summary>
    /// Undoes OnEnable: hides the description, clears cards and selectors, and removes the unequip
    /// listeners so the next enable does not stack them.
    /// </summary>
    void OnDisable()
    {
        if (isNewEquip)
        {
            ItemsDescribtion.SetActive(false);
            DestroyItems();

            DestroySelectors();

            // Removal runs even if OnEnable was out of town and added nothing; removing a listener
            // that is not subscribed leaves the list as it is.
            for (int i = 0; i < Slots.Length; i++)
                Slots[i].GetComponent<Button>().onClick.RemoveListener(UnequipFromSlot);
            for (int i = 0; i < SlotsExtentions.Length; i++)
                SlotsExtentions[i].GetComponent<Button>().onClick.RemoveListener(UnequipFromSlot);
        }
    }
}
