/*
 * Drives a scrollable NGUI grid of ItemSlot children for the wish pool and works on the shared
 * GameMain.Inst.ItemPack dictionary. PackInitialize sizes the slot pool, ShowItem or Refresh fill
 * it in order, and surplus slots are cleared. Pointer input enters through ItemClick, ItemPress
 * and ItemRelease, which pick the slot under the pointer by world distance; Update delays a press
 * by 0.1 seconds before firing its callback and placing the hint. TempIU carries the pressed item
 * from Update to DragPanelOnMove and ItemRelease. Wake must run first, since it sets Inst and
 * resolves every child reference.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ItemWishPoolPanel : MonoBehaviour
{
    public const ushort PACKSIZE = 300;
    /// <summary>
    /// Assigned in Wake, so the most recently woken panel is the one reached through Inst.
    /// </summary>
    public static ItemWishPoolPanel Inst;
    private GameObject _Item;
    /// <summary>
    /// Slot prefab loaded in Wake and cloned by PackInitialize for each new grid child.
    /// </summary>
    public GameObject _ItemInstCopy;
    private UIGrid _ItemGrid;
    /// <summary>
    /// Kept in the same order as the grid children; PackInitialize trims from index 0 and appends
    /// at the end.
    /// </summary>
    private List<ItemSlot> _ItemSlots = new List<ItemSlot>();
    private UILabel _ItemAmount;
    private UILabel _Title;
    private UILabel _Coin;
    private OnItemClick onItemClick;
    private OnItemPress onItemPress;
    private OnItemRelease onItemRelease;
    public OnEquip onEquip;
    public OnEquip onDisEquip;
    public OnSell onSell;
    public OnClose onItemClose;
    public OnHintClose onHintClose;

    private Transform _ChooseLight;
    private UIDragScrollView _DragAreaScrollView;

    /// <summary>
    /// PressStart and PressStartTimer are armed by ItemPress, cleared by ItemRelease, and counted
    /// down in Update.
    /// </summary>
    private bool PressStart;
    private float PressStartTimer;
    /// <summary>
    /// Item of the slot found when a delayed press fires; DragPanelOnMove keeps the hint over it
    /// and ItemRelease hands it to the release callback.
    /// </summary>
    private ItemUnit TempIU;

    private Transform _ItemHint;
    private ItemSlot _HintItemSlot;

    private SalePanel salePanel;

    /// <summary>
    /// Set to byPart by the player overload of ShowItem and read by RefreshCurrentPage.
    /// </summary>
    private RefreshRule refreshRule;

    private PlayerBaseUnit tempPb;

    /// <summary>
    /// World-space upward shift that places the hint above the slot it describes.
    /// </summary>
    private float ItemHintYOffset = 0.15f;

    private enum RefreshRule
    { byPart, byPage }

    /// <summary>
    /// Called explicitly rather than by Unity. It finds children by fixed paths, so renaming Item,
    /// Scroll View, Grid, DragArea, ChooseLight or Tip in the prefab breaks every later call. It
    /// ends with the panel hidden until PackInitialize shows it.
    /// </summary>
    public void Wake()
    {
        Inst = this;
        _ItemInstCopy = (GameObject)Resources.Load("UI/ItemInst");
        _Item = transform.Find("Item").gameObject;
        _ItemGrid = transform.Find("Item/Scroll View/Grid").GetComponent<UIGrid>();
        // Makes DragPanelOnMove run each time the scroll view's clipping moves.
        transform.Find("Item/Scroll View").GetComponent<UIPanel>().onClipMove = DragPanelOnMove;
        _ChooseLight = transform.Find("ChooseLight");
        _DragAreaScrollView = transform.Find("Item/DragArea").GetComponent<UIDragScrollView>();
        _ItemHint = transform.Find("Tip");
        gameObject.SetActive(false);
    }

    void Update()
    {
        if (PressStart)
        {
            // Clearing the flag stops later frames, but the rest of this frame still runs.
            if (_DragAreaScrollView.scrollView.isDragging)
                PressStart = false;

            PressStartTimer += Time.deltaTime;
            if (PressStartTimer >= .1f)
            {
                // Converts the pointer to world space so it can be compared with slot world
                // positions.
                Vector3 screenToWorldPoint = UICamera.currentCamera.ScreenToWorldPoint(Input.mousePosition);

                for (int i = 0; i < _ItemSlots.Count; ++i)
                {
                    if (_ItemSlots[i].gameObject.activeSelf)
                    {
                        Vector3 reSize = _ItemSlots[i].transform.position - screenToWorldPoint;
                        // Hit test. A slot counts when its centre is under 0.64 world units from
                        // the pointer, e.g. slot (1.0, 0.5) and pointer (1.3, 0.9) are 0.5 apart.
                        // The first active slot with a nonzero UID wins.
                        if (reSize.magnitude < .32F * 2f)
                        {
                            if (_ItemSlots[i].UID != 0)
                            {
                                TempIU = _ItemSlots[i].iUnit;
                                if (onItemPress != null)
                                    onItemPress(_ItemSlots[i].iUnit);

                                if (_ItemHint != null && _ItemHint.gameObject.activeSelf)
                                {
                                    Vector3 pos;

                                    pos = new Vector3(_ItemSlots[i].transform.position.x, _ItemSlots[i].transform.position.y + ItemHintYOffset, 0);
                                    _ItemHint.transform.position = pos;
                                    // The hint is first placed at the slot, then its local x is
                                    // tested. With local x 310, 310 + 320 = 630 ≥ 621, so it is
                                    // moved 0.2 left of the slot. The mirrored test moves it 0.2
                                    // right.
                                    if (_ItemHint.transform.localPosition.x + 320 >= 621)
                                    {
                                        pos = new Vector3(_ItemSlots[i].transform.position.x - .2f, _ItemSlots[i].transform.position.y + ItemHintYOffset, 0);
                                    }
                                    else if (_ItemHint.transform.localPosition.x - 320 <= -621)
                                    {
                                        pos = new Vector3(_ItemSlots[i].transform.position.x + .2f, _ItemSlots[i].transform.position.y + ItemHintYOffset, 0);
                                    }
                                    _ItemHint.transform.position = pos;
                                }
                                break;
                            }
                        }
                    }
                }
                // Reset whether or not a slot was hit, so one press fires its callback at most
                // once.
                PressStartTimer = 0;
                PressStart = false;
            }
        }
    }

    /// <summary>
    /// Runs on every scroll step. It shows only slots whose world y lies within ±2 and moves the
    /// hint to follow the slot holding TempIU.
    /// </summary>
    public void DragPanelOnMove(UIPanel panel)
    {
        bool isSlotActive = false;

        for (int i = 0; i < _ItemSlots.Count; ++i)
        {
            // Visibility is updated for every slot, e.g. a slot at y = 2.5 is hidden.
            _ItemSlots[i].gameObject.SetActive(Mathf.Abs(_ItemSlots[i].transform.position.y) < 2f);
            // isSlotActive turns true once the TempIU slot is handled, so later slots holding the
            // same uid are skipped.
            if (!isSlotActive && _ItemSlots[i] != null && _ItemSlots[i].iUnit != null && TempIU != null && TempIU.Uid == _ItemSlots[i].iUnit.Uid)
            {
                if (!_ItemSlots[i].gameObject.activeSelf)
                    isSlotActive = true;

                if (_ItemHint != null && _ItemHint.gameObject.activeSelf)
                {
                    Vector3 pos;
                    pos = new Vector3(_ItemSlots[i].transform.position.x, _ItemSlots[i].transform.position.y + ItemHintYOffset, 0);
                    _ItemHint.transform.position = pos;
                    if (_ItemHint.transform.localPosition.x + 320 >= 621)
                    {
                        pos = new Vector3(_ItemSlots[i].transform.position.x - .2f, _ItemSlots[i].transform.position.y + ItemHintYOffset, 0);
                    }
                    else if (_ItemHint.transform.localPosition.x - 320 <= -621)
                    {
                        pos = new Vector3(_ItemSlots[i].transform.position.x + .2f, _ItemSlots[i].transform.position.y + ItemHintYOffset, 0);
                    }
                    _ItemHint.transform.position = pos;
                    isSlotActive = true;
                }
            }
        }
    }

    /// <summary>
    /// Uses the same 0.64 hit test as Update, but fires immediately and touches neither TempIU nor
    /// the hint.
    /// </summary>
    public void ItemClick()
    {
        Vector3 screenToWorldPoint = UICamera.currentCamera.ScreenToWorldPoint(Input.mousePosition);
        for (int i = 0; i < _ItemSlots.Count; ++i)
        {
            if (_ItemSlots[i].gameObject.activeSelf)
            {
                Vector3 reSize = _ItemSlots[i].transform.position - screenToWorldPoint;
                if (reSize.magnitude < .32F * 2f)
                {
                    if (_ItemSlots[i].UID != 0)
                    {
                        if (onItemClick != null)
                            onItemClick(_ItemSlots[i].iUnit);
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Only arms the delayed press; Update does the hit test once 0.1 seconds pass.
    /// </summary>
    public void ItemPress()
    {
        PressStart = true;
        PressStartTimer = 0;
    }

    /// <summary>
    /// TempIU may be null if the press was cancelled or missed. It is cleared only when a release
    /// callback is registered.
    /// </summary>
    public void ItemRelease()
    {
        PressStart = false;
        if (onItemRelease != null)
        {
            onItemRelease(TempIU);
            TempIU = null;
        }
    }

    /// <summary>
    /// The highlight is deactivated, moved to the origin of the given parent, then reactivated
    /// there.
    /// </summary>
    public void SetChooseLight(Transform parent)
    {
        _ChooseLight.gameObject.SetActive(false);
        _ChooseLight.parent = parent;
        _ChooseLight.localPosition = Vector3.zero;
        _ChooseLight.gameObject.SetActive(true);
    }

    /// <summary>
    /// Shows the panel and makes the slot count 200, then adds slots if the pack is larger. With
    /// 350 slots and 120 items, 150 are destroyed, leaving 200. With 260 items, 60 more are added.
    /// </summary>
    private void PackInitialize(Dictionary<uint, ItemUnit> pack)
    {
        gameObject.SetActive(true);
        _Item.SetActive(true);

        int count = _ItemGrid.transform.childCount;
        if (200 > count)
        {
            for (int i = 0; i < (200 - count); i++)
            {
                GameObject slot = NGUITools.AddChild(_ItemGrid.gameObject, _ItemInstCopy);
                _ItemSlots.Add(slot.GetComponent<ItemSlot>());
            }
        }
        else
        {
            int offset = count - 200;
            for (int i = 0; i < offset; i++)
            {
                // DestroyImmediate lets childCount below already reflect the removal. Destroy is
                // deferred to the end of the frame.
                DestroyImmediate(_ItemSlots[0].gameObject);
                _ItemSlots.RemoveAt(0);
            }
        }

        count = _ItemGrid.transform.childCount;
        if (pack.Count > count)
        {
            int offset = pack.Count - count;
            for (int i = 0; i < offset; ++i)
            {
                GameObject slot = NGUITools.AddChild(_ItemGrid.gameObject, _ItemInstCopy);
                _ItemSlots.Add(slot.GetComponent<ItemSlot>());
            }
        }
        // Lays the grid out again after slots were added or removed.
        _ItemGrid.Reposition();
    }

    /// <summary>
    /// Sorts ascending by the chosen key, optionally reverses, then fills slots in the enumeration
    /// order of the rebuilt dictionary. A SortItem value not tested below keeps the incoming order.
    /// </summary>
    public void ShowItem(Dictionary<uint, ItemUnit> pack, SortItem sort, bool IsReverse = false)
    {
        PackInitialize(pack);

        //by 稀有度 升序
        if (sort == SortItem.UR)
        {
            pack = pack.OrderBy(data => data.Value.Rare)
                      .ToDictionary(keyvalue => keyvalue.Key, keyvalue => keyvalue.Value);
        }
        else if (sort == SortItem.Attribute)
        {//by 屬性 HP ~ GOLD
            pack = pack.OrderBy(data => data.Value.Attribute)
                      .ToDictionary(keyvalue => keyvalue.Key, keyvalue => keyvalue.Value);
        }
        else if (sort == SortItem.EatPoint)//by 值
        {
            pack = pack.OrderBy(data => data.Value.MutationRate)
                      .ToDictionary(keyvalue => keyvalue.Key, keyvalue => keyvalue.Value);
        }
        else if (sort == SortItem.ID)//by item ID
        {
            pack = pack.OrderBy(data => data.Value.IData.ID)
                      .ToDictionary(keyvalue => keyvalue.Key, keyvalue => keyvalue.Value);
        }

        if (IsReverse)
        {
            pack = pack.Reverse().ToDictionary(keyvalue => keyvalue.Key, keyvalue => keyvalue.Value);
        }

        int i = 0;
        foreach (ItemUnit iu in pack.Values)
        {
            // Items past the last slot are reported and skipped, but i still advances.
            if (i > _ItemSlots.Count - 1)
            {
                print("超出包包上限");
            }
            else
            {
                _ItemSlots[i].Init(iu, ItemSlot.ItemSlotType.WishPool);
            }
            i++;
        }

        // 关闭多出来的slot
        for (int j = i; j < _ItemSlots.Count; j++)
            _ItemSlots[j].UnUse();
    }

    /// <summary>
    /// 顯示特定玩家包包
    /// </summary>
    public void ShowItem(Dictionary<uint, ItemUnit> pack, PlayerBaseUnit pb)
    {
        // Only sizes the slots and records the player and the byPart rule; no slot is filled here.
        PackInitialize(pack);

        refreshRule = RefreshRule.byPart;
        tempPb = pb;
    }

    /// <summary>
    /// Replaces all three pointer callbacks at once; Close clears them again.
    /// </summary>
    public void AddEventCallbacks(OnItemClick clickCallBack, OnItemPress pressCallBack, OnItemRelease releaseCallBack)
    {
        onItemClick = clickCallBack;
        onItemPress = pressCallBack;
        onItemRelease = releaseCallBack;
    }

    public List<ItemUnit> FilterPack(Dictionary<int, ItemUnit> pack)
    {
        return null;
    }

    public void FliterPage(GameObject bt)
    { }

    public void PartButtonActive(bool value)
    {
    }

    /// <summary>
    ///  請用GameDataCreater.CreateFromEnemyID 取代此方法
    /// </summary> 
    public ItemUnit CreateItem(uint ID)
    {
        // Ability values come from the looked-up data, and both are wrapped in a new ItemUnit.
        ItemData data = DataTableManager.GetItemData(ID);
        ItemAbility ab = ItemAbility.ItemAbilityGerarator(data);
        ItemUnit iu = new ItemUnit(data, ab);
        return iu;
    }

    /// <summary>
    /// Merges IU into the first stack that CombineAble accepts. Combine returns the amount left
    /// over, e.g. 3, which becomes IU.Amount, and IU is added under its own Uid. With no match IU
    /// is added as is. Exceptions are caught and printed, and true is returned in every case.
    /// </summary>
    public bool AddItem(ItemUnit IU)
    {
        try
        {
            foreach (ItemUnit iu in GameMain.Inst.ItemPack.Values)
            {
                if (iu.CombineAble(IU))
                {
                    byte result = iu.Combine(IU.Amount);
                    if (result != 0)
                    {
                        IU.Amount = result;
                        // The method returns right after this Add, so the loop over the dictionary
                        // does not go on once it has changed.
                        GameMain.Inst.ItemPack.Add(IU.Uid, IU);
                    }

                    return true;
                }
            }

            GameMain.Inst.ItemPack.Add(IU.Uid, IU);
        }
        catch (Exception)
        {
            print(IU.Uid);
            print(DataTableManager.GetTableString(GameMain.Inst.ItemPack[IU.Uid].IData.NameID));
            print(DataTableManager.GetTableString(IU.IData.NameID));
        }
        return true;
    }

    /// <summary>
    /// Returns null and logs an error when the uid is absent.
    /// </summary>
    public ItemUnit GetItem(uint Uid)
    {
        ItemUnit iu = null;
        if (GameMain.Inst.ItemPack.TryGetValue(Uid, out iu))
        {
            return iu;
        }
        Debug.LogError("找不到道具 Uid : " + Uid);
        return null;
    }

    /// <summary>
    /// Refills slots from the pack in the dictionary's own order, without sorting, and clears the
    /// rest.
    /// </summary>
    public void Refresh()
    {
        PackInitialize(GameMain.Inst.ItemPack);

        int i = 0;
        foreach (ItemUnit iu in GameMain.Inst.ItemPack.Values)
        {
            _ItemSlots[i].Init(iu, ItemSlot.ItemSlotType.WishPool);
            i++;
        }

        for (int j = i; j < _ItemSlots.Count; j++)
            _ItemSlots[j].UnUse();
    }

    /// <summary>
    /// 用於換頁
    /// </summary>
    public void RefreshCurrentPage()
    {
        if (refreshRule == RefreshRule.byPage)
        {
        }
        else if (refreshRule == RefreshRule.byPart)
        {
        }
    }

    /// <summary>
    /// Clears the callbacks, hides the panel and fires onItemClose once before dropping it.
    /// onHintClose is left as is. The highlight goes back under _Item and is moved 999 units along
    /// world x.
    /// </summary>
    public void Close()
    {
        onItemClick = null;
        onItemPress = null;
        onItemRelease = null;
        onEquip = null;
        onSell = null;
        onDisEquip = null;

        gameObject.SetActive(false);
        if (onItemClose != null)
        {
            onItemClose();
            onItemClose = null;
        }

        _ChooseLight.parent = _Item.transform;
        _ChooseLight.position = Vector3.right * 999;
    }

    /// <summary>
    /// Collects every stack with the given ID, smallest Amount first.
    /// </summary>
    public List<ItemUnit> FindItemsByID(UInt16 ID)
    {
        List<ItemUnit> FindList = new List<ItemUnit>();
        foreach (ItemUnit iu in GameMain.Inst.ItemPack.Values)
        {
            if (iu.ID == ID)
                FindList.Add(iu);
        }
        return FindList.OrderBy(i => i.Amount).ToList();
    }

    /// <summary>
    /// only for enemy
    /// </summary>
    public bool UseItem(uint uid, ref ItemUnit refItem)
    {
        // Takes one unit. refItem receives the unit even when its stack reaches zero and is
        // removed.
        if (GameMain.Inst.ItemPack.ContainsKey(uid))
        {
            GameMain.Inst.ItemPack[uid].Amount -= 1;
            refItem = GameMain.Inst.ItemPack[uid];
            if (GameMain.Inst.ItemPack[uid].Amount <= 0)
                GameMain.Inst.ItemPack.Remove(uid);

            return true;
        }
        Debug.LogError("使用道具失敗 uid:" + uid);
        return false;
    }

    /// <summary>
    /// only for enemy
    /// </summary>
    public bool DeleteItem(uint uid, byte amount)
    {
        // Removes amount units across all stacks sharing the ID of the uid's item, smallest stack
        // first. Stacks 2, 5, 9 with amount 6: the 2-stack is removed, leaving 4, and the 5-stack
        // drops to 1. It returns true whenever the uid exists.
        if (GameMain.Inst.ItemPack.ContainsKey(uid))
        {
            byte deleteAmount = amount;
            var q = new Dictionary<uint, ItemUnit>();
            foreach (var data in GameMain.Inst.ItemPack)
            {
                if (data.Value.ID == GameMain.Inst.ItemPack[uid].ID)
                {
                    q.Add(data.Key, data.Value);
                }
            }
            var q1 = from item in q orderby item.Value.Amount ascending select item;

            // Iterates the separate dictionary q, so removing entries from ItemPack inside the
            // loop is allowed.
            foreach (var item in q1)
            {
                if (item.Value.Amount > deleteAmount)
                {
                    item.Value.Amount = (byte)(item.Value.Amount - deleteAmount);
                    break;
                }
                else if (item.Value.Amount == deleteAmount)
                {
                    GameMain.Inst.ItemPack.Remove(item.Key);
                    break;
                }
                else
                {
                    deleteAmount = (byte)(deleteAmount - item.Value.Amount);
                    GameMain.Inst.ItemPack.Remove(item.Key);
                }
            }

            return true;
        }
        Debug.LogError("移除道具失敗 : uid " + uid);
        return false;
    }

    /// <summary>
    /// Only sets the text and shows the tip; Update and DragPanelOnMove position it. For UseClass 4
    /// the {#a} placeholder gets the sale price.
    /// </summary>
    public void ShowItemHint(ItemUnit IU)
    {
        _ItemHint.gameObject.SetActive(true);
        if (IU.IData.UseClass == 4)
        {
            _ItemHint.Find("text").GetComponent<UILabel>().text = DataTableManager.GetTableString(IU.IData.FuncDescripts)
                .Replace("{#a}", IU.IData.SalePrice.ToString());
        }
        else
        {
            _ItemHint.Find("text").GetComponent<UILabel>().text = DataTableManager.GetTableString(IU.IData.FuncDescripts);
        }
    }

    /// <summary>
    /// Formats a difference with NGUI colour tags: 0 gives "(+0)", -5 gives "[ff0000](-5)[-]" in
    /// red, 5 gives "[00ff00](+5)[-]" in green.
    /// </summary>
    private string ParseDiffValue(int value)
    {
        if (value == 0)
            return "(+0)";
        else if (value < 0)
            return "[ff0000](" + value + ")[-]";
        else
            return "[00ff00](+" + value + ")[-]";
    }

    /// <summary>
    /// onHintClose fires at most once per assignment, since it is cleared after the call.
    /// </summary>
    public void CloseItemHint()
    {
        if (_ItemHint != null)
        {
            _ItemHint.gameObject.SetActive(false);
            if (onHintClose != null)
            {
                onHintClose();
                onHintClose = null;
            }
        }
    }

    public void CloseItemHilight(List<uint> Lists)
    {
        // Find is used for its side effect. For each uid, the first slot whose item has that uid
        // loses its highlight, and the result is discarded.
        for (int i = 0; i < Lists.Count; i++)
        {
            ItemSlot item = _ItemSlots.Find(x =>
            {
                if (x.iUnit != null && x.iUnit.Uid != 0 && Lists[i] == x.iUnit.Uid)
                {
                    x.CloseHilight();
                    return true;
                }
                return false;
            }
           );
        }
    }

    //highlight item by uid
    public void HilightItems(List<uint> Lists)
    {
        for (int i = 0; i < Lists.Count; i++)
        {
            // Numbers slots by 1-based list position, e.g. [42, 7] gives the slot holding uid 42
            // the number 1 and uid 7 the number 2. Find runs at once, so the captured i is still
            // current.
            ItemSlot item = _ItemSlots.Find(x =>
            {
                if (x.iUnit != null && x.iUnit.Uid != 0 && Lists[i] == x.iUnit.Uid)
                {
                    x.SetNumber(i + 1);
                    return true;
                }
                return false;
            }
           );
        }
    }

    /// <summary>
    /// Matches the slot's UID, not its item's Uid; a UID of 0 never matches.
    /// </summary>
    public void SetHilight(uint UID)
    {
        _ItemSlots.Find(x =>
        {
            if (x.UID != 0 && UID == x.UID)
            {
                x.SetHilight();
                return true;
            }
            return false;
        }
        );
    }

    public void SetHilightDisable(uint UID)
    {
        _ItemSlots.Find(x =>
            {
                if (x.UID != 0 && UID == x.UID)
                {
                    x.CloseHilight();
                    return true;
                }
                return false;
            }
        );
    }

    /// <summary>
    /// Signatures of the callbacks the panel invokes or stores.
    /// </summary>
    public delegate void OnItemClick(ItemUnit unit);

    public delegate void OnItemPress(ItemUnit unit);

    public delegate void OnItemRelease(ItemUnit unit);

    public delegate void OnEquip();

    public delegate void OnSell();

    public delegate void OnDisEquip();

    public delegate void OnHintClose();

    public delegate void OnClose();
}
