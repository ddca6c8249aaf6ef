/*
 * Shows a pool of monster slots in an NGUI scrolling grid and turns pointer input on them into
 * click, long-press and release callbacks. Wake must run first: it sets the static instance,
 * caches child objects and hides the panel. ShowItem then sizes the slot pool through
 * PackInitialize, sorts the pack and fills the slots in order. ItemPress, Update and ItemRelease
 * share the press flag, the timer and TempIU to detect a half-second hold. Close clears the
 * callbacks, and the UseItem and DeleteItem helpers edit the global item pack directly.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

/// <summary>
/// 管理隊伍顯示的腳本
/// </summary>
public class MonItemManager : MonoBehaviour
{
    public const ushort PACKSIZE = 200;
    /// <summary>
    /// Null until Wake runs, since Wake is the only place in the shown code that assigns it.
    /// </summary>
    public static MonItemManager Inst;

    #region public Field
    /// <summary>
    /// Kept in step with the grid's children. PackInitialize adds an entry for each child it
    /// creates and removes the entry whenever it destroys a slot.
    /// </summary>
    public List<MonItemSlot> _MonItemSlots = new List<MonItemSlot>();
    public GameObject _ItemInstCopy;

    private GameObject _Item;
    private UIGrid _ItemGrid;
    private UILabel _Coin;
        
    private OnItemClick onItemClick;
    private OnItemPress onItemPress;
    private OnItemRelease onItemRelease;
    public OnClose onItemClose;
    #endregion

    private Transform _ChooseLight;
    private UIDragScrollView _DragAreaScrollView;

    private bool PressStart = false;
    // 判斷進入長按模式的計時
    private float PressStartTimer = 0;
    /// <summary>
    /// Set when a long press lands on a slot and passed to the release callback. It is cleared only
    /// if that callback exists.
    /// </summary>
    private PlayerBaseUnit TempIU; // 準備做明細的 unit
    private Transform _ItemHint;


    ItemSlot _HintItemSlot;

    /// <summary>
    /// 判斷排序要用哪一種 (page 還是 part)
    /// </summary>
    enum RefreshRule
    {
        byPart,
        byPage,
    }
    /// <summary>
    /// The sorting ShowItem overload sets byPage, and the overload that takes a unit sets byPart.
    /// </summary>
    RefreshRule refreshRule = RefreshRule.byPage;
    private PlayerBaseUnit tempPb;

    /// <summary>
    /// Unity calls Awake, not Wake, so some other code must call this before any other member is
    /// used.
    /// </summary>
    public void Wake()
    {
        Inst = this;

        _ItemInstCopy = (GameObject)Resources.Load("UI/MonItemInst");
        _Item = transform.Find("Item").gameObject;
        _ItemGrid = transform.Find("Item/Scroll View/Grid").GetComponent<UIGrid>();
        //Drag panel 位置調整slot啟動與否
        transform.Find("Item/Scroll View").GetComponent<UIPanel>().onClipMove = DragPanelOnMove;
        _ChooseLight = transform.Find("ChooseLight");
        _DragAreaScrollView = transform.Find("Item/DragArea").GetComponent<UIDragScrollView>();
        // The panel stays hidden until PackInitialize activates it.
        gameObject.SetActive(false);
    }

    void Update()
    {
        if (PressStart == true)
        {
            // Dragging the scroll view ends the press, so scrolling over a slot does not count as
            // a long press.
            if (_DragAreaScrollView.scrollView.isDragging == true)
                PressStart = false;

            PressStartTimer += Time.deltaTime;
            // The hold fires once 0.5 seconds have built up since ItemPress reset the timer.
            if (PressStartTimer >= 0.5f)
            {
                Vector3 UIPos = UICamera.currentCamera.ScreenToWorldPoint(Input.mousePosition);
                for (int i = 0; i < _MonItemSlots.Count; i++)
                {
                    if (_MonItemSlots[i].gameObject.activeSelf == false)
                        continue;
                    // A slot is hit when its world position is within 0.64 units of the pointer,
                    // for example an offset of (0.3, 0.4) gives a distance of 0.5. A UID of 0
                    // marks an empty slot, which is never picked.
                    if ((_MonItemSlots[i].transform.position - UIPos).magnitude < 0.64f && _MonItemSlots[i].UID != 0)
                    {
                        TempIU = _MonItemSlots[i].mUnit;
                        if (onItemPress != null)
                            onItemPress(_MonItemSlots[i].mUnit);
                        break;
                    }
                }
                // The timer and flag are reset after one check whether or not a slot was hit, so
                // one hold fires at most once.
                PressStartTimer = 0.0f;
                PressStart = false;
            }
        }
    }

    public void HilightItems(List<uint> TeamMembers)
    {
        for (int i = 0; i < TeamMembers.Count; i++)
        {
            // Find is used only for its side effect and its result is discarded. Only the first
            // slot with a matching ID is numbered. For team [7, 3], slot ID 7 shows 1 and slot ID
            // 3 shows 2. Slots with ID 0 are skipped.
            _MonItemSlots.Find(x =>
                {
                    if (x.ID != 0
                        && TeamMembers[i] == x.ID)
                    {
                        x.SetNumber(i + 1);
                        return true;
                    }
                    return false;
                });
        }
    }

    public void HilightInTeam(List<uint> TeamMembers)
    {
        for (int i = 0; i < TeamMembers.Count; i++)
        {
            // Matches on ID like HilightItems, but marks the slot as in the team instead of
            // numbering it.
            _MonItemSlots.Find(x =>
                {
                    if (x.ID != 0
                        && TeamMembers[i] == x.ID)
                    {
                        x.SetTeamFg();
                        return true;
                    }
                    return false;
                });
        }
    }

    public void HilightInSearch(List<uint> TeamMembers)
    {
        for (int i = 0; i < TeamMembers.Count; i++)
        {
            _MonItemSlots.Find(x =>
                {
                    if (x.ID != 0
                        && TeamMembers[i] == x.ID)
                    {
                        x.SetSearchFg();
                        return true;
                    }
                    return false;
                });
        }
    }

    public void CloseTeamHilight(List<uint> TeamMembers)
    {
        for (int i = 0; i < TeamMembers.Count; i++)
        {
            // Clears the highlight on the first slot matching each ID. It undoes HilightItems,
            // HilightInTeam and HilightInSearch.
            _MonItemSlots.Find(x =>
                {
                    if (x.ID != 0
                        && TeamMembers[i] == x.ID)
                    {
                        x.CloseHilight();
                        return true;
                    }
                    return false;
                });
        }
    }

    public void SetHilightDisable(uint UID)
    {
        // Unlike the team methods, this matches on the unit's UID, not its ID.
        _MonItemSlots.Find(x => {
            if (x.UID != 0
                && UID == x.UID)
            {
                x.CloseHilight();
                return true;
            }
            return false;
        });
    }

    public void SetHilight(uint UID)
    {
        _MonItemSlots.Find(x =>
        {
            if (x.UID != 0
                && UID == x.UID)
            {
                x.SetHilight();
                return true;
            }
            return false;
        });
    }

    public void DragPanelOnMove(UIPanel panel)
    {
        for (int i = 0; i < _MonItemSlots.Count; i++)
        {
            // Only slots whose world y is within 2 units of the origin stay active. The hit tests
            // in Update and ItemClick skip inactive slots, so scrolled-away slots cannot be
            // picked.
            _MonItemSlots[i].gameObject.SetActive(Mathf.Abs(_MonItemSlots[i].transform.position.y) < 2);
        }
    }

    public void ItemClick()
    {
        Vector3 UIPos = UICamera.currentCamera.ScreenToWorldPoint(Input.mousePosition);
        for (int i = 0; i < _MonItemSlots.Count; i++)
        {
            if (_MonItemSlots[i].gameObject.activeSelf == false)
                continue;
            // Uses the same 0.64-unit hit test as the long press in Update. Only the first match
            // fires onItemClick.
            if ((_MonItemSlots[i].transform.position - UIPos).magnitude < 0.64f && _MonItemSlots[i].UID != 0)
            {
                if (onItemClick != null)
                    onItemClick(_MonItemSlots[i].mUnit);
                break;
            }
        }
    }

    public void ItemPress()
    {
        PressStart = true;
        PressStartTimer = 0.0f;
    }

    public void ItemRelease()
    {
        PressStart = false;

        if (onItemRelease != null)
        {
            onItemRelease(TempIU);
            TempIU = null;
        }
    }

    public delegate void OnClose();
    public delegate void OnItemClick(PlayerBaseUnit unit);
    public delegate void OnItemPress(PlayerBaseUnit unit);
    public delegate void OnItemRelease(PlayerBaseUnit unit);

    public void SetChooseLight(Transform parent)
    {
        // The light is turned off while it is moved under the new parent and set to its local
        // origin, then turned back on.
        _ChooseLight.gameObject.SetActive(false);
        _ChooseLight.parent = parent;
        _ChooseLight.localPosition = Vector3.zero;
        _ChooseLight.gameObject.SetActive(true);
    }

    #region Pack Show Function
    void PackInitialize(Dictionary<uint, PlayerBaseUnit> pack)
    {
        gameObject.SetActive(true);
        _Item.SetActive(true);

        //Instantiate slot
        int childcount = _ItemGrid.transform.childCount;
        // Grows the pool up to the capture limit. For example, a limit of 50 with 40 children adds
        // 10 slots.
        if (GameMain.Inst.GetCatchMonsterPeckLimit() > childcount)
        {
            for (int i = 0; i < GameMain.Inst.GetCatchMonsterPeckLimit() - childcount; i++)
            {
                GameObject ItemInst;
                ItemInst = NGUITools.AddChild(_ItemGrid.gameObject, _ItemInstCopy);
                _MonItemSlots.Add(ItemInst.GetComponent<MonItemSlot>());
            }
        }
        else //關卡中有可能會縮小欄位
        {
            int DestroyCount = childcount - GameMain.Inst.GetCatchMonsterPeckLimit();
            for (int i = 0; i < DestroyCount; i++)
            {
                // The oldest slots come off the front of the list. DestroyImmediate removes them
                // from the hierarchy right away, so the childCount read below already leaves them
                // out.
                DestroyImmediate(_MonItemSlots[0].gameObject);
                _MonItemSlots.RemoveAt(0);
            }
        }

        childcount = _ItemGrid.transform.childCount;
        // If the pack is bigger than the pool, more slots are added. With a limit of 30, 40
        // children and 35 units, 10 slots are destroyed and then 5 are added.
        if (pack.Count > childcount)
        {
            for (int i = 0; i < pack.Count - childcount; i++)
            {
                GameObject ItemInst;
                ItemInst = NGUITools.AddChild(_ItemGrid.gameObject, _ItemInstCopy);
                _MonItemSlots.Add(ItemInst.GetComponent<MonItemSlot>());
            }
        }
        //Drag area 設定
        _ItemGrid.Reposition();
    }

    /// <summary>
    /// After PackInitialize there are at least pack.Count slots, so indexing slots by position in
    /// the pack stays in range.
    /// </summary>
    public void ShowItem(Dictionary<uint, PlayerBaseUnit> pack, SortItem sort, bool IsReverse = false, MonItemSlotType Type = MonItemSlotType.Normal)
    {
        PackInitialize(pack);
        if (sort == SortItem.Lv)
        {
            // Each sort builds a new dictionary in ascending key order. A sort value with no
            // branch here keeps the pack's own order.
            pack = pack.OrderBy(data => data.Value.Lv).ToDictionary(keyvalue => keyvalue.Key, keyvalue => keyvalue.Value);
        }
        else if (sort == SortItem.UR)
        {
            pack = pack.OrderBy(data => data.Value.MData.Rare).ToDictionary(keyvalue => keyvalue.Key, keyvalue => keyvalue.Value);
        }
        else if (sort == SortItem.Attribute)
        {
            pack = pack.OrderBy(data => data.Value.MData.Attribute).ToDictionary(keyvalue => keyvalue.Key, keyvalue => keyvalue.Value);
        }
        else if (sort == SortItem.PlusValue)
        {
            pack = pack.OrderBy(data => data.Value.Ability.EvoCount).ToDictionary(keyvalue => keyvalue.Key, keyvalue => keyvalue.Value);
        }
        else if (sort == SortItem.ID)
        {
            pack = pack.OrderBy(data => data.Value.MData.ID).ToDictionary(keyvalue => keyvalue.Key, keyvalue => keyvalue.Value);
        }

        if (IsReverse)
            pack = pack.Reverse().ToDictionary(keyvalue => keyvalue.Key, keyvalue => keyvalue.Value);

        int i = 0;
        foreach (PlayerBaseUnit unit in pack.Values)
        {
            _MonItemSlots[i].Init(unit, Type);
            i++;
        }

        // Slots beyond the pack's units are set to UnUse so they show nothing from an earlier
        // fill.
        for (int j = i; j < _MonItemSlots.Count; j++)
        {
            _MonItemSlots[j].UnUse();
        }

        refreshRule = RefreshRule.byPage;
    }

    /// <summary>
    /// Only sizes the pool and stores the unit. This overload does not fill or clear any slot.
    /// </summary>
    public void ShowItem(Dictionary<uint, PlayerBaseUnit> pack, PlayerBaseUnit pb)
    {
        PackInitialize(pack);
        refreshRule = RefreshRule.byPart;
        tempPb = pb;
    }
    #endregion

    /// <summary>
    /// Replaces all three callbacks at once. Passing null turns that event off.
    /// </summary>
    public void AddEventCallbacks(OnItemClick clickCallBack, OnItemPress pressCallBack, OnItemRelease releaseCallBack)
    {
        this.onItemClick = clickCallBack;
        this.onItemPress = pressCallBack;
        this.onItemRelease = releaseCallBack;
    }

    public void Close()
    {
        // The callbacks are cleared before the panel hides, so no stray input reaches the previous
        // caller.
        onItemClick = null;
        onItemPress = null;
        onItemRelease = null;

        gameObject.SetActive(false);

        // The close callback fires at most once per registration because it is cleared right after
        // it is called.
        if (onItemClose != null)
        {
            onItemClose();
            onItemClose = null;
        }
        _ChooseLight.parent = _Item.transform;
        // The choose light goes back under _Item and is moved far off to the right instead of
        // being turned off.
        _ChooseLight.position = Vector3.right * 999;
    }

    public List<ItemUnit> FindItemsByID(ushort ID)
    {
        List<ItemUnit> items = new List<ItemUnit>();
        foreach (ItemUnit item in GameMain.Inst.ItemPack.Values)
        { if (item.ID == ID) items.Add(item); }

        // Matches are sorted by ascending Amount.
        return items.OrderBy(i => i.Amount).ToList();
    }

    public bool UseItem(uint uid, ref ItemUnit refItem)
    {
        if (GameMain.Inst.ItemPack.ContainsKey(uid))
        {
            // The amount is reduced by one before refItem is set, so the caller sees the new
            // count. The entry is still handed back even when it leaves the pack.
            GameMain.Inst.ItemPack[uid].Amount -= 1;
            refItem = GameMain.Inst.ItemPack[uid];
            if (GameMain.Inst.ItemPack[uid].Amount <= 0)
            {
                GameMain.Inst.ItemPack.Remove(uid);
            }
            return true;
        }
        else
        {
            Debug.LogError("使用道具失敗 uid:" + uid);
            return false;
        }
    }

    public bool DeleteItem(uint uid, byte amount)
    {
        if (GameMain.Inst.ItemPack.ContainsKey(uid))
        {
            // Removing at least the held amount drops the whole entry. With 5 held, removing 2
            // leaves 3 and removing 5 removes the entry.
            if (amount >= GameMain.Inst.ItemPack[uid].Amount)
            {
                GameMain.Inst.ItemPack.Remove(uid);
            }
            else
            {
                GameMain.Inst.ItemPack[uid].Amount -= amount;
            }
            return true;
        }
        else
        {
            Debug.LogError("移除道具失敗 : uid" + uid);
            return false;
        }
    }

    string ParseDiffValue(int value)
    {
        // Returns NGUI colour markup: -3 gives "[ff0000](-3)[-]" in red, 4 gives "[00ff00](+4)[-]"
        // in green, and 0 gives "(+0)" with no colour.
        if (value == 0)
            return "(+0)";
        if (value < 0)
            return "[ff0000]" + "(" + value + ")" + "[-]";
        else
            return "[00ff00](+" + value + ")[-]";
    }

    public void CloseItemHint()
    {
        _ItemHint.gameObject.SetActive(false);
        // Parks the choose light off-screen the same way Close does.
        _ChooseLight.parent = _Item.transform;
        _ChooseLight.position = Vector3.right * 999;
    }

    /// <summary>
    /// 取得 monItems
    /// </summary>
    /// <returns></returns>
    public List<MonItemSlot> GetMonItemSlots()
    {
        // Returns the live list, so callers see and can change the pool this manager uses.
        return _MonItemSlots;
    }
}
