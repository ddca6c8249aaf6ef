/*
 * Drives an NGUI item-pack screen. It keeps a pool of ItemSlot objects under a grid, fills them
 * from an item dictionary, and turns the mouse position into click, long-press and release
 * callbacks for the occupied slot under the pointer. Wake must run before anything else, because
 * it sets the static Inst and finds the child transforms that every other method uses. The stored
 * items live in GameMain.Inst.ItemPack, keyed by uid; AddItem, UseItem and DeleteItem change that
 * dictionary without touching any slot, so the grid shows the changes only after Refresh or
 * ShowItem runs again.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Linq;

#region OnItemClick Event
public class ItemManager : MonoBehaviour
{
    public const ushort PACKSIZE = 300;

    /// <summary>
    /// Static handle to the instance; it stays null until Wake has run on some instance.
    /// </summary>
    public static ItemManager Inst;

    private GameObject _Item;               // 道具畫面物件
    /// <summary>
    /// Slot prefab loaded in Wake; PackInitialize clones it once for each new grid child.
    /// </summary>
    public GameObject _ItemInstCopy;
    private UIGrid _ItemGrid;
    private UILabel _ItemAmount;            // 道具數量Label
    private UILabel _Title;
    private UILabel _Coin;

    private OnItemClick onItemClick;        // 點擊觸發Event
    private OnItemPress onItemPress;        // 長按觸發Event
    private OnItemRelease onItemRelease;    // 鬆開觸發Event
    public OnEquip onEquip;                 // 裝備觸發Event
    public OnEquip onDisEquip;              // 卸除觸發Event
    public OnSell onSell;                   // 出售觸發Event
    public OnClose onItemClose;             // 關閉背包觸發Event
    public OnHintClose onHintClose;         // 關閉背包Item Hint觸發Event

    private Transform _ChooseLight;         // 選擇道具時出現的位置標記

    private UIDragScrollView _DragAreaScrollView;
    /// <summary>
    /// Set by ItemPress and read by Update; while it is true, Update counts time toward the
    /// long-press check.
    /// </summary>
    private bool PressStart = false;        // 按下前置判斷巴爾
    /// <summary>
    /// Vertical distance in world units that places the hint above the slot it belongs to.
    /// </summary>
    private float ItemHintYOffset = 0.15f;
    private float PressStartTimer = 0f;     // 判斷按下的間格
    /// <summary>
    /// Unit found by the last long press. DragPanelOnMove uses it to keep the hint on that unit's
    /// slot while scrolling, and ItemRelease hands it to the release callback.
    /// </summary>
    private ItemUnit TempIU;                // 暫存按下的道具物件

    /// <summary>
    /// Kept in the same order and count as the grid's children: PackInitialize adds to both
    /// together and removes from both together, so index j here is the j-th slot shown.
    /// </summary>
    private List<ItemSlot> _ItemSlots = new List<ItemSlot>();   // 目前ScrollPanel裡的ItemSlot(Slot)
    private Transform _ItemHint;            // 道具注釋物件
    private ItemSlot _HintItemSlot;         // 道具注釋目標道具框(Slot)
    private SalePanel salePanel;

    /// <summary>
    /// The enum's first member is its default value, so this reads byPart until something assigns
    /// it.
    /// </summary>
    private RefreshRule refreshRule;
    private enum RefreshRule
    {
        byPart,
        byPage
    }
    private PlayerBaseUnit tempPb;

    #region Define
    // 點擊觸發Event輸出的物件
    public delegate void OnItemClick(ItemUnit unit);
    // 長按觸發Event輸出的物件
    public delegate void OnItemPress(ItemUnit unit);
    // 放開觸發Event輸出的物件
    public delegate void OnItemRelease(ItemUnit unit);
    // 裝備觸發Event輸出
    public delegate void OnEquip();
    // 卸除觸發Event輸出
    public delegate void OnDisEquip();
    // 賣出觸發Event輸出
    public delegate void OnSell();
    // 關閉背包觸發Event輸出
    public delegate void OnClose();
    // 關閉背包Item Hint觸發Event輸出
    public delegate void OnHintClose();
    #endregion
    #region API

    /// <summary>
    /// Unity does not call this method by itself, so a caller must invoke it before the screen is
    /// used. It ends by hiding the whole object, and the screen stays hidden until PackInitialize
    /// turns it back on.
    /// </summary>
    public void Wake()
    {
        Inst = this;
        _ItemInstCopy = (GameObject)Resources.Load("UI/ItemInst");

        _Item = transform.Find("Item").gameObject;
        _ItemGrid = transform.Find("Item/Scroll View/Grid").GetComponent<UIGrid>();
        // Runs DragPanelOnMove whenever the scroll panel's clipping moves, so slot culling and
        // hint placement follow each scroll step.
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
            // A drag from the scroll area clears the pending press, so the long-press check does
            // not run again on later frames.
            if (_DragAreaScrollView.scrollView.isDragging)
            {
                PressStart = false;
            }
            this.PressStartTimer += Time.deltaTime;
            // The long press resolves after 0.1 s of accumulated frame time. At 60 fps that is
            // about six frames after ItemPress.
            if (PressStartTimer >= 0.1f)
            {
                // 先得到目前滑鼠的位置
                Vector3 mousePoint = UICamera.currentCamera.ScreenToWorldPoint(Input.mousePosition);
                // 依序判斷Item Slot和滑鼠位置是否相符合
                for (int i = 0; i < _ItemSlots.Count; i++)
                {
                    // 需先確認該ItemSlot是否存在
                    if (_ItemSlots[i].gameObject.activeSelf)
                    {
                        {
                            // ItemSlot在ScrollPanel中的位置和滑鼠位置的相減
                            Vector3 pointOffset = _ItemSlots[i].transform.position - mousePoint;
                            // 若兩向量相減的值，小於0.64誤差
                            if (pointOffset.magnitude < 0.64f)
                            {
                                // 判斷該物件的UID不為0 (空的物件Slot UIN為0)
                                if (_ItemSlots[i].UID != 0)
                                {
                                    // 拖移事件抓取道具格內物件
                                    TempIU = _ItemSlots[i].iUnit;

                                    //啟動長按事件
                                    if (onItemPress != null)
                                    {
                                        // The press callback runs before the hint is placed. A
                                        // callback that turns the hint on therefore gets it
                                        // positioned in this same frame.
                                        onItemPress(_ItemSlots[i].iUnit);
                                    }

                                    // 新版item override
                                    if (_ItemHint.gameObject.activeSelf)
                                    {
                                        // 根據目標位置設定道具注釋Panel的Local位置
                                        Vector3 hintPosition = _ItemSlots[i].transform.position;
                                        // The hint first goes to the slot's x, ItemHintYOffset
                                        // above the slot, with z set to 0.
                                        _ItemHint.transform.position = new Vector3(hintPosition.x, _ItemSlots[i].transform.position.y + ItemHintYOffset, 0f);

                                        // The hint is treated as spanning 320 local units on each
                                        // side of its centre. Example: at local x 310, the sum 310
                                        // + 320 = 630 is at least 621, so the hint moves 0.2 world
                                        // units left of the slot. The else branch mirrors this at
                                        // the other edge.
                                        if (_ItemHint.transform.localPosition.x + 320f >= 621f)
                                        {
                                            _ItemHint.transform.position = new Vector3((_ItemSlots[i].transform.position.x - 0.2f), _ItemSlots[i].transform.position.y + ItemHintYOffset, 0f);
                                        }
                                        else if (_ItemHint.transform.localPosition.x - 320f <= -621f)
                                        {
                                            _ItemHint.transform.position = new Vector3((_ItemSlots[i].transform.position.x + 0.2f), _ItemSlots[i].transform.position.y + ItemHintYOffset, 0f);
                                        }
                                    }

                                    // Stops at the first active, occupied slot within the radius,
                                    // so only one slot responds per press.
                                    break;
                                }
                            }
                        }
                    }
                }
                // Clears the timer and the flag whether or not a slot was hit, so one ItemPress
                // yields at most one long-press result.
                PressStartTimer = 0;
                PressStart = false;
            }
        }
    }

    public void DragPanelOnMove(UIPanel panel)
    {
        var findHintFlag = false;
        for (int i = 0; i < _ItemSlots.Count; i++)
        {
            // 依照ItemSlot在ScrollPanel中的位置是否在限定範圍內
            _ItemSlots[i].gameObject.SetActive(Mathf.Abs(_ItemSlots[i].transform.position.y) < 2f);// 數值為大概
            // Once the pressed unit's slot has been handled, this flag stops the hint from being
            // checked again for later slots. Every slot is still culled.
            if (!findHintFlag
                && _ItemSlots[i] != null)
            {

                if (_ItemSlots[i].iUnit != null
                    && TempIU != null
                    && TempIU.Uid == _ItemSlots[i].iUnit.Uid)
                {
                    // When the pressed unit's slot has just scrolled out of view, the hint is
                    // hidden. Because it is now inactive, the repositioning block below is
                    // skipped.
                    if (!_ItemSlots[i].gameObject.activeSelf)
                    {
                        _ItemHint.gameObject.SetActive(false);
                        findHintFlag = true;
                    }

                    // Uses the same placement and edge rules as Update, so the hint stays attached
                    // to the pressed unit's slot while the list scrolls.
                    if (_ItemHint.gameObject.activeSelf)
                    {
                        // 根據目標位置設定道具注釋Panel的Local位置
                        Vector3 hintPosition = _ItemSlots[i].transform.position;
                        _ItemHint.transform.position = new Vector3(hintPosition.x, _ItemSlots[i].transform.position.y + ItemHintYOffset, 0f);
                        if (_ItemHint.transform.localPosition.x + 320f >= 621f)
                        {
                            _ItemHint.transform.position = new Vector3((_ItemSlots[i].transform.position.x - 0.2f), _ItemSlots[i].transform.position.y + ItemHintYOffset, 0f);
                        }
                        else if (_ItemHint.transform.localPosition.x - 320f <= -621f)
                        {
                            _ItemHint.transform.position = new Vector3((_ItemSlots[i].transform.position.x + 0.2f), _ItemSlots[i].transform.position.y + ItemHintYOffset, 0f);
                        }
                        findHintFlag = true;
                    }
                }
            }
        }

    }

    /// <summary>
    /// Same hit test as the long press but run at once: it looks for the first active slot within
    /// 0.64 world units of the pointer whose UID is not 0. An empty slot under the pointer raises
    /// no callback.
    /// </summary>
    public void ItemClick()
    {
        //啟動點擊事件
        // 先得到目前滑鼠的位置
        Vector3 mousePoint
            = UICamera.currentCamera.ScreenToWorldPoint(Input.mousePosition);

        // 依序判斷Item Slot和滑鼠位置是否相符合
        for (int i = 0; i < _ItemSlots.Count; i++)
        {
            // 需先確認該ItemSlot是否存在
            if (_ItemSlots[i].gameObject.activeSelf)
            {
                // ItemSlot在ScrollPanel中的位置和滑鼠位置的相減
                Vector3 pointOffset
                    = _ItemSlots[i].transform.position - mousePoint;
                // 若兩向量相減的值，小於0.64誤差
                if (pointOffset.magnitude < 0.64f)
                {
                    // 判斷該物件的UID不為0 (空的物件Slot UIN為0)
                    if (_ItemSlots[i].UID != 0)
                    {
                        //啟動點擊事件
                        if (onItemClick != null)
                        {
                            onItemClick(_ItemSlots[i].iUnit);
                        }

                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Only arms the long press. The slot lookup happens in Update once 0.1 s has passed.
    /// </summary>
    public void ItemPress()
    {
        //啟動預備按下動作
        PressStart = true;
        PressStartTimer = 0;
    }

    // 放開道具按鈕
    public void ItemRelease()
    {
        // Cancels a press that has not resolved yet, so a quick tap never reaches the long-press
        // check.
        PressStart = false;
        // 啟動放開事件
        if (onItemRelease != null)
        {
            // TempIU can be null here if no long press resolved on an occupied slot. It is cleared
            // only when a release callback is set.
            onItemRelease(TempIU);
            TempIU = null;
        }
    }

    /// <summary>選取道具後出現物件放置到parent底下</summary>
    public void SetChooseLight(Transform parent)
    {
        // The marker ends up active at the new parent's local origin, so it follows the parent
        // when the parent moves or scrolls.
        _ChooseLight.gameObject.SetActive(false);
        _ChooseLight.parent = parent;
        _ChooseLight.localPosition = Vector3.zero;
        _ChooseLight.gameObject.SetActive(true);
    }

    /// <summary>
    /// Initialize itempack, create new scroll bar if pack > itempack
    /// </summary>
    /// <param name="pack"></param>
    private void PackInitialize(Dictionary<uint, ItemUnit> pack)
    {
        // The grid's child count first follows GameMain's limit, then grows further if the pack is
        // larger. Example: limit 40 with 30 children adds 10; limit 40 with 50 children destroys
        // the first 10 slots; a pack of 45 then adds 5 more.
        gameObject.SetActive(true);
        _Item.SetActive(true);
        // 格數只能增加 不能新創立
        int scrollViewChildCount = _ItemGrid.transform.childCount;

        // increase case
        if (GameMain.Inst.GetItemPeckLimit() > scrollViewChildCount)
        {
            for (int i = 0; i < GameMain.Inst.GetItemPeckLimit() - scrollViewChildCount; i++)
            {
                GameObject tempObj = (NGUITools.AddChild(_ItemGrid.gameObject, _ItemInstCopy));
                _ItemSlots.Add(tempObj.GetComponent<ItemSlot>());
            }
        }
        // decrease case
        else
        {
            var decreaseChildNumber = scrollViewChildCount - GameMain.Inst.GetItemPeckLimit();
            for (int i = 0; i < decreaseChildNumber; ++i)
            {
                // DestroyImmediate removes the child at once, so the childCount read again below
                // already reflects the removal. Unity's deferred Destroy would leave the old count
                // until the end of the frame.
                DestroyImmediate(_ItemSlots[0].gameObject);
                _ItemSlots.RemoveAt(0);
            }
        }


        scrollViewChildCount = _ItemGrid.transform.childCount;
        // packes are firstly full case
        if (pack.Count > scrollViewChildCount)
        {
            int addChildCount = pack.Count - scrollViewChildCount;
            for (int i = 0; i < addChildCount; i++)
            {
                GameObject tempObj = (NGUITools.AddChild(_ItemGrid.gameObject, _ItemInstCopy));
                _ItemSlots.Add(tempObj.GetComponent<ItemSlot>());
            }
        }
        // Lays out the new and the remaining children in the grid after the pool has changed.
        _ItemGrid.Reposition();
    }

    /// <summary>顯示道具包包</summary>
    /// <param name="pack">道具包</param>
    public void ShowItem(Dictionary<uint, ItemUnit> pack, SortItem sort, bool IsReverse = false)
    {
        // initialize
        PackInitialize(pack);

        // Each branch rebuilds the pack as a new dictionary taken from the ascending order of one
        // field. A sort value that matches no branch keeps the incoming order.
        if (sort == SortItem.UR)
        {
            pack = pack.OrderBy(data => data.Value.Rare).ToDictionary(keyvalue => keyvalue.Key, keyvalue => keyvalue.Value);
        }
        else if (sort == SortItem.Attribute)
        {
            pack = pack.OrderBy(data => data.Value.Attribute).ToDictionary(keyvalue => keyvalue.Key, keyvalue => keyvalue.Value);
        }
        else if (sort == SortItem.EatPoint)
        {
            pack = pack.OrderBy(data => data.Value.MutationRate).ToDictionary(keyvalue => keyvalue.Key, keyvalue => keyvalue.Value);
        }
        else if (sort == SortItem.ID)
        {
            pack = pack.OrderBy(data => data.Value.IData.ID).ToDictionary(keyvalue => keyvalue.Key, keyvalue => keyvalue.Value);
        }

        if (IsReverse)
        {
            // Reverses the current order, which gives descending order after a sort.
            pack = pack.Reverse().ToDictionary(keyvalue => keyvalue.Key, keyvalue => keyvalue.Value);
        }
        int j = 0;

        foreach (ItemUnit value in pack.Values)
        {
            // An item with no slot left for it is only logged and is not shown.
            if (j > _ItemSlots.Count - 1)
            {
                print("超出包包上限");
            }
            else
            {
                _ItemSlots[j].Init(value, ItemSlot.ItemSlotType.Normal);
            }
            ++j;
        }
        // Every slot after the last filled one is passed to UnUse.
        for (; j < _ItemSlots.Count; ++j)
        {
            _ItemSlots[j].UnUse();
        }
    }

    /// <summary>
    /// used in part exchange
    /// </summary>
    /// <param name="pack"></param>
    /// <param name="pb"></param>
    public void ShowItem(Dictionary<uint, ItemUnit> pack, PlayerBaseUnit pb)
    {
        // initialize
        PackInitialize(pack);

        // Sizes the slot pool but fills no slots. It records the mode and the player unit for
        // RefreshCurrentPage.
        refreshRule = RefreshRule.byPart;
        tempPb = pb;
    }

    /// <summary>設定觸發道具物件Event呼叫的方法</summary>
    public void AddEventCallbacks(OnItemClick clickCallBack,
        OnItemPress pressCallBack, OnItemRelease releaseCallBack)
    {
        // Plain assignment, so earlier callbacks are replaced, not added to. Close sets all three
        // back to null.
        onItemClick = clickCallBack;
        onItemPress = pressCallBack;
        onItemRelease = releaseCallBack;
    }

    /// <summary>
    /// 以道具類型過濾道具包
    /// </summary>
    /// <param name="pack">道具包</param>
    public List<ItemUnit> FilterPack(Dictionary<int, ItemUnit> pack)
    {
        return null;
    }

    public void FliterPage(GameObject bt)
    {
    }

    public void PartButtonActive(bool value)
    {
    }

    /// <summary>
    /// 根據道具ID產生道具 顯示用 
    /// </summary>
    /// <param name="ID"></param>
    /// <returns></returns>
    public ItemUnit CreateItem(uint ID)
    {
        // The new unit comes from the data table entry and a freshly generated ability. It is not
        // added to ItemPack.
        ItemData iData = DataTableManager.GetItemData(ID);

        ItemAbility iAbility = ItemAbility.ItemAbilityGerarator(iData);

        ItemUnit itemUnit = new ItemUnit(iData, iAbility);
        return itemUnit;
    }

    /// <summary>
    /// 將道具加入道具包(可合併時先合併)
    /// </summary>
    /// <param name="IU">目標道具</param>
    public bool AddItem(ItemUnit IU)
    {
        // Combines IU into the first stack in ItemPack that accepts it. Whatever Combine returns
        // as a leftover becomes a new entry under IU's own Uid. If no stack accepts it, IU is
        // added whole.
        try
        {
            foreach (ItemUnit iu in GameMain.Inst.ItemPack.Values)
            {
                if (iu.CombineAble(IU))
                {
                    // Example: if Combine returns 3, IU.Amount becomes 3 and IU is stored as a
                    // separate entry. A return of 0 means all of it went into the existing stack.
                    byte remain = iu.Combine(IU.Amount);
                    if (remain != 0)
                    {
                        IU.Amount = remain;
                        GameMain.Inst.ItemPack.Add(IU.Uid, IU);
                    }
                    return true;
                }
            }
            GameMain.Inst.ItemPack.Add(IU.Uid, IU);
        }
        catch (Exception)
        {
            // Dictionary.Add throws when IU.Uid is already a key, which ends up here. The uid and
            // the names of the stored item and the incoming item are printed, and the method still
            // returns true.
            print(IU.Uid);
            print(DataTableManager.GetTableString(GameMain.Inst.ItemPack[IU.Uid].IData.NameID));
            print(DataTableManager.GetTableString(IU.IData.NameID));
        }
        return true;
    }

    /// <summary>
    /// 輸入道具uid取得目標道具物件
    /// </summary>
    /// <param name="Uid">目標道具uid</param>
    /// <returns>道具物件</returns>
    public ItemUnit GetItem(uint Uid)
    {
        ItemUnit iu;
        // TryGetValue avoids the exception an indexer would throw for an unknown uid. A miss is
        // logged and returns null.
        if (GameMain.Inst.ItemPack.TryGetValue(Uid, out iu))
        {
            return iu;
        }
        Debug.LogError("找不到道具 Uid : " + Uid);
        return null;
    }

    /// <summary>
    /// Fills slots in ItemPack's own enumeration order, with no sorting or reversing, after
    /// resizing the pool to at least ItemPack.Count.
    /// </summary>
    public void Refresh()
    {
        // initialize
        PackInitialize(GameMain.Inst.ItemPack);

        int j = 0;
        foreach (ItemUnit value in GameMain.Inst.ItemPack.Values)
        {
            _ItemSlots[j].Init(value, ItemSlot.ItemSlotType.Normal);
            ++j;
        }
        for (; j < _ItemSlots.Count; ++j)
        {
            _ItemSlots[j].UnUse();
        }
    }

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
    /// 關閉道具背包畫面
    /// </summary>
    public void Close()
    {
        // Per-session callbacks are dropped, so the next opener must register them again.
        // onHintClose is left as it is.
        onItemClick = null;
        onItemPress = null;
        onItemRelease = null;

        onEquip = null;
        onSell = null;
        onDisEquip = null;

        gameObject.SetActive(false);
        if (onItemClose != null)
        {
            // Cleared after it fires, so a later Close does not call the same close handler again.
            onItemClose();
            onItemClose = null;
        }
        _ChooseLight.parent = _Item.transform;
        // Moves the marker back under the item root and places it 999 world units to the right.
        _ChooseLight.position = Vector3.right * 999f;
    }

    /// <summary>
    /// 尋找目標道具ID的各項道具(近用)
    /// </summary>
    /// <param name="ID">目標道具ID</param>
    /// <returns>List(ItemUnit)</returns>
    public List<ItemUnit> FindItemsByID(ushort ID)
    {
        // Gathers every stack whose ID matches, then returns them sorted from the smallest amount
        // to the largest.
        List<ItemUnit> retlist = new List<ItemUnit>();

        foreach (ItemUnit iu in GameMain.Inst.ItemPack.Values)
        {
            if (iu.ID == ID)
            {
                retlist.Add(iu);
            }
        }
        return retlist.OrderBy(i => i.Amount).ToList();
    }

    /// <summary>
    /// 使用道具
    /// </summary>
    /// <param name="uid"></param>
    /// <returns></returns>
    public bool UseItem(uint uid, ref ItemUnit refItem)
    {
        // 確認Itempack裡有無ItemID的物件
        if (GameMain.Inst.ItemPack.ContainsKey(uid))
        {
            // Takes one from the stack. refItem still receives the unit after it drops to 0 and is
            // removed, so the caller sees it with an amount of 0.
            GameMain.Inst.ItemPack[uid].Amount -= 1;
            refItem = GameMain.Inst.ItemPack[uid];
            if (GameMain.Inst.ItemPack[uid].Amount <= 0)
            {
                GameMain.Inst.ItemPack.Remove(uid);
            }
            return true;
        }
        Debug.LogError("使用道具失敗 uid:" + uid);
        return false;
    }

    /// <summary>
    /// 移除道具 item uid
    /// </summary>
    /// <param name="uid">目標道具uid</param>
    public bool DeleteItem(uint uid, byte amount)
    {
        // 確認Itempack裡有無UID的物件
        if (GameMain.Inst.ItemPack.ContainsKey(uid))
        {
            // The uid only picks the item ID. The amount is taken from every stack with that ID,
            // smallest stack first. Example: stacks 2 and 5 with amount 4: the 2-stack is removed
            // and 2 is still owed, then the 5-stack drops to 3.
            byte remainAmt = amount;
            // Copy Itempack for foreach
            Dictionary<uint, ItemUnit> copyPack = new Dictionary<uint, ItemUnit>();
            // Stacks are removed from ItemPack while the loop below walks this copy, so the
            // removals never change the collection being enumerated.
            foreach (KeyValuePair<uint, ItemUnit> pair in GameMain.Inst.ItemPack)
            {
                if (pair.Value.ID == GameMain.Inst.ItemPack[uid].ID)
                {
                    copyPack.Add(pair.Key, pair.Value);
                }
            }

            // sorting copyPack
            var sortByAmount = copyPack.OrderBy(item => item.Value.Amount);

            foreach (KeyValuePair<uint, ItemUnit> pair in sortByAmount)
            {
                if (pair.Value.Amount > remainAmt)
                {
                    pair.Value.Amount -= remainAmt;
                    return true;
                }
                else if (pair.Value.Amount == remainAmt)
                {
                    GameMain.Inst.ItemPack.Remove(pair.Key);
                    return true;
                }
                else
                {
                    // This branch runs only when Amount is less than remainAmt, so the byte
                    // subtraction stays above zero.
                    remainAmt -= pair.Value.Amount;
                    GameMain.Inst.ItemPack.Remove(pair.Key);
                }
            }
            // Also reached when all stacks together held less than the requested amount. They have
            // all been removed and the result is still true.
            return true;
        }
        Debug.LogError("移除道具失敗 : uid" + uid);
        return false;
    }
    #endregion
    #region UI 相關
    /// <summary>
    /// 顯示道具注釋
    /// </summary>
    /// <param name="IU">目標道具</param>
    public void ShowItemHint(ItemUnit IU)
    {
        _ItemHint.gameObject.SetActive(true);
        // For UseClass 4, the "{#a}" placeholder in the description is replaced with the item's
        // SalePrice. Other classes show the description text as it is.
        if (IU.IData.UseClass == 4)
        {
            _ItemHint.Find("text").GetComponent<UILabel>().text = DataTableManager.GetTableString(IU.IData.FuncDescripts).Replace("{#a}", IU.IData.SalePrice.ToString());
        }
        else
        {
            _ItemHint.Find("text").GetComponent<UILabel>().text = DataTableManager.GetTableString(IU.IData.FuncDescripts);
        }
    }

    /// <summary>
    /// Produces NGUI color-tagged text. Example: -3 gives "[ff0000](-3)[-]", 5 gives
    /// "[00ff00](+5)[-]", and 0 gives a plain "(+0)".
    /// </summary>
    private string ParseDiffValue(int value)
    {
        if (value == 0)
        {
            return "(+0)";
        }
        else if (value < 0)
        {
            return "[ff0000](" + value + ")[-]";
        }
        else
        {
            return "[00ff00](+" + value + ")[-]";
        }
    }

    /// <summary>
    /// Hides the hint and runs the one-shot onHintClose, which is cleared so it fires only once.
    /// </summary>
    public void CloseItemHint()
    {
        _ItemHint.gameObject.SetActive(false);
        if (onHintClose != null)
        {
            onHintClose();
            onHintClose = null;
        }
    }

    public void CloseItemHilight(List<uint> Lists)
    {
        for (int i = 0; i < Lists.Count; i++)
        {
            // Find is used for its side effect: for each uid, the search stops at the first slot
            // whose unit matches. Slots holding no unit, or a unit with Uid 0, are skipped.
            _ItemSlots.Find(delegate (ItemSlot x)
            {
                if (x.iUnit != null && x.iUnit.Uid != 0 && Lists[i] == x.iUnit.Uid)
                {
                    x.CloseHilight();
                    return true;
                }
                return false;
            });
        }
    }

    /// <summary>
    /// 設定目標道具為Highlight狀態
    /// </summary>
    /// <param name="Lists">目標道具uid列表</param>
    public void HilightItems(List<uint> Lists)
    {
        for (int i = 0; i < Lists.Count; i++)
        {

            _ItemSlots.Find(delegate (ItemSlot x)
            {
                if (x.iUnit != null && x.iUnit.Uid != 0 && Lists[i] == x.iUnit.Uid)
                {
                    // The number shown is the uid's position in the list, counting from 1.
                    // Example: for the list [7, 9], the slot holding uid 9 shows 2.
                    x.SetNumber(i + 1);
                    return true;
                }
                return false;
            });
        }
    }

    /// <summary>
    /// 設定目標道具為Highlight狀態
    /// </summary>
    /// <param name="UID">目標道具uid</param>
    public void SetHilight(uint UID)
    {
        // Matches on the slot's own UID, not on its unit. A UID of 0 never matches, so empty slots
        // are never highlighted.
        _ItemSlots.Find(delegate (ItemSlot x)
        {
            if (x.UID != 0 && UID == x.UID)
            {
                x.SetHilight();
                return true;
            }
            return false;
        });
    }

    public void SetHilightDisable(uint UID)
    {
        // The reverse of SetHilight: the first slot with a nonzero UID equal to the argument has
        // its highlight closed.
        _ItemSlots.Find(delegate (ItemSlot x)
        {
            if (x.UID != 0 && UID == x.UID)
            {
                x.CloseHilight();
                return true;
            }
            return false;
        });
    }
    #endregion
}
#endregion
