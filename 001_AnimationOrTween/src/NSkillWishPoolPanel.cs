/*
 * Shows a scrollable grid of ability slots for the wish pool and turns clicks and half-second
 * presses on those slots into caller-supplied callbacks. Wake caches the child objects that every
 * later method uses, so it must run first. ShowItem and Refresh size the slot pool through
 * PackInitialize, then fill slots in dictionary order. Update, ItemClick and ItemRelease share the
 * press flag, the timer and TempIU, and find the slot under the pointer by world distance. Other
 * methods edit GameMain's NaturePack and ItemPack in place and toggle slot highlights.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

public class NSkillWishPoolPanel : MonoBehaviour {
    public static NSkillWishPoolPanel Inst;

    private GameObject _Item;
    /// <summary>
    /// Slot prefab loaded in Wake; PackInitialize clones it once per slot that must be added.
    /// </summary>
    public GameObject _InstCopy;
    private UIGrid _ItemGrid;
    private UILabel _ItemAmount, _Title, _Coin;

    #region "Callback"
    private OnItemClick onItemClick;
    private OnItemPress onItemPress;
    private OnItemRelease onItemRelease;
    public OnEquip onEquip;
    public OnEquip onDisEquip;
    public OnSell onSell;
    public OnClose onItemClose;
    public OnHintClose onHintClose;

    public delegate void OnItemClick(NatureAbilityUnit unit);
    public delegate void OnItemPress(NatureAbilityUnit unit);
    public delegate void OnItemRelease(NatureAbilityUnit unit);
    public delegate void OnEquip();
    public delegate void OnDisEquip();
    public delegate void OnSell();
    public delegate void OnClose();
    public delegate void OnHintClose();
    #endregion

    #region "Item Hint"
    private Transform _ChooseLight;
    private UIDragScrollView _DragAreaScrollView;
    /// <summary>
    /// Set by ItemPress and read by Update; cleared when the press fires, is released, or the
    /// scroll view starts dragging.
    /// </summary>
    private bool PressStart = false;
    private float PressStartTimer = 0;
    /// <summary>
    /// Unit found by the last long press, held until ItemRelease passes it on; it stays null if the
    /// press never reached the time limit.
    /// </summary>
    private NatureAbilityUnit TempIU;

    private Transform _ItemHint;

    private ItemSlot _HintItemSlot;
    private float ItemHintYOffset = 0.15f;
    #endregion

    /// <summary>
    /// Kept in step with the grid's children, so index 0 is the first child; PackInitialize adds
    /// and removes entries together with the objects.
    /// </summary>
    private List<NatureAbilitySlot> _Slots = new List<NatureAbilitySlot>();
    private SalePanel salePanel;

    private RefreshRule refreshRule;
    private enum RefreshRule { byPart, byPage };

    private PlayerBaseUnit tempPb;

    public void Wake() {
        Inst = this;
        _InstCopy = (GameObject)Resources.Load("UI/AbilityInst");
        _Item = transform.Find("Item").gameObject;
        _ItemGrid = transform.Find("Item/Scroll View/Grid").GetComponent<UIGrid>();
        // Re-runs the visibility cull on every clip move of the scroll panel.
        transform.Find("Item/Scroll View").GetComponent<UIPanel>().onClipMove = DragPanelOnMove;

        _ChooseLight = transform.Find("ChooseLight");
        _DragAreaScrollView = transform.Find("Item/DragArea").GetComponent<UIDragScrollView>();
        _ItemHint = transform.Find("Tip");
        // The panel starts hidden; PackInitialize shows it again.
        gameObject.SetActive(false);
    }

    void Update() {
        if (PressStart == true) {
            // A drag cancels the long press.
            if (_DragAreaScrollView.scrollView.isDragging) {
                PressStart = false;
            }
            PressStartTimer += Time.deltaTime;
            // A long press fires after 0.5 s of accumulated frame time.
            if (PressStartTimer >= 0.5f) {
                Vector3 MPos = UICamera.currentCamera.ScreenToWorldPoint(Input.mousePosition);
                for (int i = 0; i < _Slots.Count; i++) {
                    if (_Slots[i].gameObject.activeSelf) {
                        // Hit test: the first active slot whose centre lies within 0.64 world
                        // units of the pointer.
                        if ((_Slots[i].transform.position - MPos).magnitude < 0.64f) {
                            if (_Slots[i].UID != 0) {
                                TempIU = _Slots[i].nUnit;
                                if (onItemPress != null) {
                                    onItemPress(_Slots[i].nUnit);
                                }
                                // Setting i to the count ends the loop, so only one slot reports
                                // the press.
                                i = _Slots.Count;
                            }
                        }
                    }
                }
                PressStartTimer = 0;
                PressStart = false;
            }
        }
    }

    public void DragPanelOnMove(UIPanel panel) {
        for (int i = 0; i < _Slots.Count; i++) {
            // Slots more than 2 world units above or below the origin are deactivated, which also
            // removes them from the activeSelf hit tests.
            _Slots[i].gameObject.SetActive(Mathf.Abs(_Slots[i].transform.position.y) < 2);
        }
    }

    /// <summary>
    /// Uses the same hit test as Update but fires onItemClick at once; empty slots (UID 0) are
    /// ignored.
    /// </summary>
    public void ItemClick() {
        Vector3 MPos = UICamera.currentCamera.ScreenToWorldPoint(Input.mousePosition);
        for (int i = 0; i < _Slots.Count; i++) {
            if (_Slots[i].gameObject.activeSelf) {
                if ((_Slots[i].transform.position - MPos).magnitude < 0.64f) {
                    if (_Slots[i].UID != 0) {
                        if (onItemClick != null) {
                            onItemClick(_Slots[i].nUnit);
                        }
                        i = _Slots.Count;
                    }
                }
            }
        }
    }

    public void ItemPress() {
        PressStart = true;
        PressStartTimer = 0;
    }

    public void ItemRelease() {
        PressStart = false;
        if (onItemRelease != null) {
            // The unit is null if no long press landed on a slot. TempIU is cleared only when a
            // release callback exists.
            onItemRelease(TempIU);
            TempIU = null;
        }
    }

    public void SetChooseLight(Transform parent) {
        // Toggling the object off and on around the reparent resets it under the new slot's
        // origin.
        _ChooseLight.gameObject.SetActive(false);
        _ChooseLight.parent = parent;
        _ChooseLight.localPosition = Vector3.zero;
        _ChooseLight.gameObject.SetActive(true);
    }

    void PackInitialize(Dictionary<uint, NatureAbilityUnit> pack) {
        gameObject.SetActive(true);
        _Item.SetActive(true);

        int childCount = _ItemGrid.transform.childCount;
        // Brings the pool to a base of 200 slots. For example, with 150 children it adds 50, and
        // with 230 it destroys the first 30.
        if (200 > childCount) {
            for (int i = 0; i < 200 - childCount; i++) {
                GameObject obj = NGUITools.AddChild(_ItemGrid.gameObject, _InstCopy);
                _Slots.Add(obj.GetComponent<NatureAbilitySlot>());
            }
        }
        else {
            int reduce = childCount - 200;
            for (int i = 0; i < reduce; i++) {
                // DestroyImmediate is used so that childCount, read again below, already leaves
                // out the removed slots.
                DestroyImmediate(_Slots[0].gameObject);
                _Slots.RemoveAt(0);
            }
        }

        childCount = _ItemGrid.transform.childCount;
        // Grows beyond 200 when the pack is larger. For example, 150 children and 230 units give
        // 50 new slots, then 30 more.
        if (pack.Count > childCount) {
            int reduce = pack.Count - childCount;
            for (int i = 0; i < reduce; i++) {
                GameObject obj = NGUITools.AddChild(_ItemGrid.gameObject, _InstCopy);
                _Slots.Add(obj.GetComponent<NatureAbilitySlot>());
            }
        }
        _ItemGrid.Reposition();
    }

    #region "Item"
    public void ShowItem(Dictionary<uint, NatureAbilityUnit> pack, SortItem sort, bool IsReverse = false) {
        PackInitialize(pack);

        if (sort == SortItem.UR) {
            // The slots follow the order in which the rebuilt dictionary enumerates; any other
            // sort value keeps the pack's own order.
            pack = pack.OrderBy(data => data.Value.Rare).ToDictionary(keyvalue => keyvalue.Key, keyvalue => keyvalue.Value);
        }
        else if (sort == SortItem.ID) {
            pack = pack.OrderBy(data => data.Value.SData.SeriNumber).ToDictionary(keyvalue => keyvalue.Key, keyvalue => keyvalue.Value);
        }

        if (IsReverse) {
            pack = pack.Reverse().ToDictionary(keyvalue => keyvalue.Key, keyvalue => keyvalue.Value);
        }

        int Index = 0;
        foreach (NatureAbilityUnit IU in pack.Values) {
            // PackInitialize has already grown the pool to the pack size, so this branch only
            // logs.
            if (Index > _Slots.Count - 1) { print("超出包包上限"); }
            else _Slots[Index].Init(IU, NatureAbilitySlot.enumNatureAbSlotType.WishPool);
            Index++;
        }

        // Slots past the last unit are cleared so that no earlier contents stay visible.
        for (int i = Index; i < _Slots.Count; i++) {
            _Slots[i].UnUse();
        }
    }
    #endregion

    /// <summary>
    /// 添加物品類型的點擊回調，按壓回調
    /// </summary>
    public void AddEventCallbacks(OnItemClick clickCallBack, OnItemPress pressCallBack, OnItemRelease releaseCallBack) {
        // Each call replaces the earlier callbacks; Close sets all three back to null.
        onItemClick = clickCallBack;
        onItemPress = pressCallBack;
        onItemRelease = releaseCallBack;
    }

    /// <summary>
    /// 創建物品(道具或裝備)
    /// </summary>
    public NatureAbilityUnit CreateItem(uint ID) {
        SkillData ISD = DataTableManager.GetSkillData(ID);
        NatureAbilityAB IAU = NatureAbilityAB.ItemAbilityGerarator(ISD);
        NatureAbilityUnit IU = new NatureAbilityUnit(ISD, IAU);
        return IU;
    }

    /// <summary>
    /// 取得物品(自動搬運那種，沒有UID，疊加就是疊加)
    /// </summary>
    public bool AddItem(NatureAbilityUnit IU) {
        // Merges into the first stack that accepts the unit. Combine returns the amount it could
        // not take.
        foreach (NatureAbilityUnit NU in GameMain.Inst.NaturePack.Values) {
            if (NU.CombineAble(IU)) {
                byte rAmount = NU.Combine(IU.Amount);
                if (rAmount != 0) {
                    // The leftover becomes a new entry keyed by the incoming unit's Uid. Returning
                    // right after Add ends the enumeration before the modified dictionary is read
                    // again.
                    IU.Amount = rAmount;
                    GameMain.Inst.NaturePack.Add(IU.Uid, IU);
                }
                return true;
            }
        }
        // No compatible stack was found, so the unit is stored whole. Dictionary.Add throws if the
        // Uid is already a key.
        GameMain.Inst.NaturePack.Add(IU.Uid, IU);
        return true;
    }

    /// <summary>
    /// 重載實例
    /// </summary>
    public void Refresh() {
        // Same fill as ShowItem, without sorting, straight from NaturePack.
        PackInitialize(GameMain.Inst.NaturePack);

        int Index = 0;
        foreach (NatureAbilityUnit IU in GameMain.Inst.NaturePack.Values) {
            _Slots[Index].Init(IU, NatureAbilitySlot.enumNatureAbSlotType.WishPool);
            Index++;
        }

        for (int i = Index; i < _Slots.Count; i++) {
            _Slots[i].UnUse();
        }
    }

    public void Close() {
        onItemClick = null;
        onItemPress = null;
        onItemRelease = null;
        onEquip = null;
        onSell = null;
        onDisEquip = null;
        gameObject.SetActive(false);
        // The close callback fires once and is then dropped.
        if (onItemClose != null) {
            onItemClose();
            onItemClose = null;
        }
        _ChooseLight.parent = _Item.transform;
        // Parks the selection light under _Item, 999 units to the right, rather than disabling it.
        _ChooseLight.position = Vector3.right * 999;
    }

    /// <summary>
    /// Searches ItemPack, not NaturePack. Stacks come back smallest Amount first.
    /// </summary>
    public List<ItemUnit> FindItemsByID(ushort ID) {
        List<ItemUnit> AlikeItem = new List<ItemUnit>();
        foreach (ItemUnit IU in GameMain.Inst.ItemPack.Values) {
            if (IU.ID == ID) {
                AlikeItem.Add(IU);
            }
        }
        return AlikeItem.OrderBy(i => i.Amount).ToList();
    }

    /// <summary>
    /// The used stack comes back to the caller through refItem.
    /// </summary>
    public bool UseItem(uint uid, ref ItemUnit refItem) {
        if (GameMain.Inst.ItemPack.ContainsKey(uid)) {
            GameMain.Inst.ItemPack[uid].Amount -= 1;
            // The reference is taken before a possible removal, so the caller still gets the
            // emptied stack.
            refItem = GameMain.Inst.ItemPack[uid];
            if (GameMain.Inst.ItemPack[uid].Amount <= 0) {
                GameMain.Inst.ItemPack.Remove(uid);
            }
            return true;
        }
        else {
            Debug.LogError("使用道具失敗 uid:" + uid);
            return false;
        }
    }

    public bool DeleteItem(uint uid, byte amount) {
        if (GameMain.Inst.NaturePack.ContainsKey(uid)) {
            // An amount at or above the stack removes the entry. For example, on a stack of 5, an
            // amount of 2 leaves 3, and an amount of 7 removes the entry.
            if (amount >= GameMain.Inst.NaturePack[uid].Amount) {
                GameMain.Inst.NaturePack.Remove(uid);
            }
            else {
                GameMain.Inst.NaturePack[uid].Amount -= amount;
            }
            return true;
        }
        else {
            Debug.LogError("移除道具失敗 : uid" + uid);
            return false;
        }
    }

    public void ShowItemHint(ItemUnit IU) {
        _ItemHint.gameObject.SetActive(true);
        if (IU.IData.UseClass == (byte)enumUseClass.Sell) {
            // For items of the Sell class, the {#a} placeholder in the description is filled with
            // the sale price.
            _ItemHint.Find("text").GetComponent<UILabel>().text = DataTableManager.GetTableString(IU.IData.FuncDescripts).Replace("{#a}", IU.IData.SalePrice.ToString());
        }
        else {
            _ItemHint.Find("text").GetComponent<UILabel>().text = DataTableManager.GetTableString(IU.IData.FuncDescripts);
        }
    }

    /// <summary>
    /// 處理數值差別
    /// </summary>
    string ParseDiffValue(int value) {
        // Returns an NGUI colour-tagged string. -3 gives "[ff0000](-3)[-]" and 4 gives
        // "[00ff00](+4)[-]"; the [-] closes the tag.
        if (value == 0) return "(+0)";
        if (value < 0)
            return "[ff0000](" + value + ")[-]";
        else
            return "[00ff00](+" + value + ")[-]";
    }

    public void CloseItemHint() {
        _ItemHint.gameObject.SetActive(false);
        if (onHintClose != null) {
            // Like onItemClose, this fires once and is then cleared.
            onHintClose();
            onHintClose = null;
        }
    }

    /// <summary>
    /// 取消高亮
    /// </summary>
    public void CloseItemHilight(List<uint> Lists) {
        for (int i = 0; i < Lists.Count; i++) {
            // List.Find stops at the first match, so each UID clears at most one slot. Slots with
            // no unit or with Uid 0 are skipped.
            _Slots.Find(x => {
                if (x.nUnit != null && x.nUnit.Uid != 0 && Lists[i] == x.nUnit.Uid) { x.CloseHilight(); return true; }
                else return false;
            });
        }
    }

    public void SetHilight(uint UID) {
        // Matches on the slot's own UID, not nUnit.Uid; only the first matching slot is
        // highlighted.
        _Slots.Find(x => {
            if (x.UID != 0 && UID == x.UID) { x.SetHilight(); return true; }
            else return false;
        });
    }

    public void SetHilightDisable(uint UID) {
        _Slots.Find(x => {
            if (x.UID != 0 && UID == x.UID) { x.CloseHilight(); return true; }
            else return false;
        });
    }
}
