/*
 * Shows a scrollable NGUI grid of NatureAbilityUnit slots and edits the NaturePack and ItemPack
 * dictionaries held by GameMain.Inst. Wake caches the child objects and the slot prefab. ShowItem
 * and Refresh size the grid through PackInitialize and fill the slots in pack order. Update,
 * ItemClick, ItemPress and ItemRelease turn pointer input into calls to the callbacks given to
 * AddEventCallbacks. A slot is hit when it is active, has a nonzero UID and lies within 0.64 world
 * units of the pointer. Close clears the callbacks, hides the panel and parks the highlight
 * marker.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
///     技能事項管理員
/// </summary>
public class NatureAbilityManager : MonoBehaviour
{
     public static NatureAbilityManager Inst;
    /// <summary>
    ///     單一的Unit
    /// </summary>
    private GameObject _Item;
    /// <summary>
    /// Prefab loaded from "UI/AbilityInst" in Wake; every grid slot is a copy of it.
    /// </summary>
    public GameObject _InstCopy;
    /// <summary>
    ///     Grid
    /// </summary>
    private UIGrid _ItemGrid;
    /// <summary>
    ///     物件數量
    /// </summary>
    private UILabel _ItemAmount;
    /// <summary>
    ///     標題
    /// </summary>
    private UILabel _Title;
    /// <summary>
    ///     錢錢數量
    /// </summary>
    private UILabel _Coin;
    public delegate void OnItemClick(NatureAbilityUnit unit);
    public delegate void OnItemPress(NatureAbilityUnit unit);
    public delegate void OnItemRelease(NatureAbilityUnit unit);
    public delegate void OnEquip();
    public delegate void OnSell();
    public delegate void OnDisEquip();
    public delegate void OnClose();
    public delegate void OnHintClose();
    private OnItemClick onItemClick;
    private OnItemPress onItemPress;
    private OnItemRelease onItemRelease;
    public OnEquip onEquip;
    public OnEquip onDisEquip;
    public OnSell onSell;
    public OnClose onItemClose;
    public OnHintClose onHintClose;
    /// <summary>
    ///     ChooseLight
    /// </summary>
    private Transform _ChooseLight;
    /// <summary>
    /// Slot components in creation order. Index i in this list is the slot that shows the i-th unit
    /// of the pack.
    /// </summary>
    private List<NatureAbilitySlot> _Slots = new List<NatureAbilitySlot>();

    /// <summary>
    ///     捲動拉桿
    /// </summary>
    private UIDragScrollView _DragAreaScrollView;
    /// <summary>
    /// Must run before the other methods, because they use the references it fills. It ends by
    /// hiding the panel, and PackInitialize shows it again.
    /// </summary>
    public void Wake()
    {
        Inst = this;
        _InstCopy = (GameObject)Resources.Load("UI/AbilityInst");
        _Item = transform.Find("Item").gameObject;
        _ItemGrid = transform.Find("Item/Scroll View/Grid").GetComponent<UIGrid>();
        transform.Find("Item/Scroll View").GetComponent<UIPanel>().onClipMove = DragPanelOnMove;
        _ChooseLight = transform.Find("ChooseLight");
        _DragAreaScrollView = transform.Find("Item/DragArea").GetComponent<UIDragScrollView>();
        gameObject.SetActive(false);
    }
    private bool PressStart;
    /// <summary>
    ///     視為長壓的時間
    /// </summary>
    float PressStartTimer;
    /// <summary>
    /// Unit picked by a long press, kept until ItemRelease hands it on.
    /// </summary>
    private NatureAbilityUnit TempIU;
    private Transform _ItemHint;
    private NatureAbilitySlot _HintItemSlot;
    private SalePanel salePanel;

    enum RefreshRule
    {
        byPart,
        byPage,
    }

    /// <summary>
    /// Starts as byPart; nothing in the shown methods changes it.
    /// </summary>
    RefreshRule refreshRule = RefreshRule.byPart;
    private void Update()
    {
        if (PressStart)
        {
            // Dragging the scroll view cancels the pending long press, so a scroll is not read as
            // a hold.
            if (_DragAreaScrollView.scrollView.isDragging)
            {
                PressStart = false;
            }


            PressStartTimer += Time.deltaTime;
            // The press counts as a long press once it has been held for 0.5 s. The first slot
            // that passes the hit test is stored and reported to onItemPress.
            if (PressStartTimer >= 0.5f)
            {
                Vector3 worldPos = UICamera.currentCamera.ScreenToWorldPoint(Input.mousePosition);
                for (int i = 0; i < _Slots.Count; i++)
                {
                    if (_Slots[i].gameObject.activeSelf)
                    {
                        if ((_Slots[i].transform.position - worldPos).magnitude < 0.64f && _Slots[i].UID != 0)
                        {
                            TempIU = _Slots[i].nUnit;
                            if (onItemPress != null)
                            {
                                onItemPress(_Slots[i].nUnit);
                            }
                            break;
                        }
                    }
                }

                // The timer and flag reset whether or not a slot was hit, so each ItemPress yields
                // at most one long-press check.
                PressStartTimer = 0;
                PressStart = false;
            }
        }
    }

    /// <summary>
    /// Set as the scroll panel's onClipMove in Wake. Slots whose world y is 2 or more from zero are
    /// deactivated, which also takes them out of the hit tests.
    /// </summary>
    public void DragPanelOnMove(UIPanel panel)
    {
        for (int i = 0; i < _Slots.Count; i++)
        {
            _Slots[i].gameObject.SetActive(Mathf.Abs(_Slots[i].transform.position.y) < 2);
        }
    }

    /// <summary>
    /// Reports the first slot under the pointer to onItemClick. A click on empty space or on a slot
    /// with UID 0 calls nothing.
    /// </summary>
    public void ItemClick()
    {
        Vector3 worldPos = UICamera.currentCamera.ScreenToWorldPoint(Input.mousePosition);
        for (int i = 0; i < _Slots.Count; i++)
        {
            if (_Slots[i].gameObject.activeSelf)
            {
                if ((_Slots[i].transform.position - worldPos).magnitude < 0.64f && _Slots[i].UID != 0)
                {
                    if (onItemClick != null)
                    {
                        onItemClick(_Slots[i].nUnit);
                    }
                    break;
                }
            }
        }
    }

    public void ItemPress()
    {
        PressStart = true;
        PressStartTimer = 0;
    }

    /// <summary>
    /// onItemRelease gets TempIU, which is null unless a long press in Update found a slot. TempIU
    /// is cleared only when a callback is set.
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
    /// The marker is hidden while it is reparented, then shown at the new parent's origin.
    /// </summary>
    public void SetChooseLight(Transform parent)
    {
        _ChooseLight.gameObject.SetActive(false);
        _ChooseLight.parent = parent;
        _ChooseLight.localPosition = Vector3.zero;
        _ChooseLight.gameObject.SetActive(true);
    }

    /// <summary>
    ///     初始化
    /// </summary>
    private void PackInitialize(Dictionary<uint, NatureAbilityUnit> pack)
    {
        // Shows the panel and item root, since Wake left the panel inactive.
        gameObject.SetActive(true);
        _Item.SetActive(true);
        int current = _ItemGrid.transform.childCount;
        //以滿格子為主，超出的刪除不足的補上
        if (200 > current)//格子數比原先少，重製，生出新的東西，若比原本多，則刪去
        {
            //生出新的物件
            for (int i = 0; i < 200 - current; i++)
            {
                GameObject copy = NGUITools.AddChild(_ItemGrid.gameObject, _InstCopy);
                _Slots.Add(copy.GetComponent<NatureAbilitySlot>());
            }
        }
        else
        {
            // Extra slots are removed from the front of _Slots. DestroyImmediate detaches them at
            // once, so the childCount read below already sees the trimmed grid.
            int cut = current - 200;
            for (int i = 0; i < cut; i++)
            {
                DestroyImmediate(_Slots[0].gameObject);
                _Slots.RemoveAt(0);
            }
        }

        // After this step the grid has 200 slots. It grows past 200 only when the pack is larger:
        // a pack of 250 adds 50 more.
        current = _ItemGrid.transform.childCount;
        if (pack.Count > current)
        {
            for (int i = 0; i < pack.Count - current; i++)
            {
                GameObject copy = NGUITools.AddChild(_ItemGrid.gameObject, _InstCopy);
                _Slots.Add(copy.GetComponent<NatureAbilitySlot>());
            }
        }
        _ItemGrid.Reposition();
    }
    /// <summary>
    /// Sort UR orders by Rare and ID orders by SData.SeriNumber, both ascending; other values keep
    /// the pack's order. IsReverse flips the result. Each step rebuilds the dictionary, and the
    /// slots are filled in its enumeration order.
    /// </summary>
    public void ShowItem(Dictionary<uint, NatureAbilityUnit> pack, SortItem sort, bool IsReverse = false)
    {
        PackInitialize(pack);
        if (sort == SortItem.UR)
        {
            pack = pack.OrderBy(data => data.Value.Rare).ToDictionary(keyvalue => keyvalue.Key, keyvalue => keyvalue.Value);
        }
        else if (sort == SortItem.ID)
        {
            pack = pack.OrderBy(data => data.Value.SData.SeriNumber).ToDictionary(keyvalue => keyvalue.Key, keyvalue => keyvalue.Value);
        }
        if (IsReverse)
        {
            pack = pack.Reverse().ToDictionary(keyvalue => keyvalue.Key, keyvalue => keyvalue.Value);
        }
        int i = 0;
        foreach (NatureAbilityUnit IU in pack.Values)
        {
            // Units past the last slot are not shown; each one prints a message instead.
            if (i > _Slots.Count - 1)
            {
                print("超出包包上限");
            }
            else
            {
                _Slots[i].Init(IU, NatureAbilitySlot.enumNatureAbSlotType.Normal);
            }
            i++;
        }
        // Slots left after the last unit are emptied with UnUse, so stale units from an earlier
        // call do not remain.
        for (int j = i; j < _Slots.Count; j++)
        {
            _Slots[j].UnUse();
        }
    }

    /// <summary>
    /// Replaces the three pointer callbacks; passing null for one turns that event off.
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
    {
        
    }

    public void PartButtonActive(bool value)
    {
        
    }
    /// <summary>
    ///     使用uid創出單一道具
    /// </summary>
    public NatureAbilityUnit CreateItem(UInt32 ID)
    {
        // Builds a new unit from the skill data for ID, with abilities produced by
        // ItemAbilityGerarator. The pack is not changed.
        var data = DataTableManager.GetSkillData(ID);
        NatureAbilityAB ab = NatureAbilityAB.ItemAbilityGerarator(data);
        NatureAbilityUnit IU = new NatureAbilityUnit(data, ab);
        return IU;
    }

    /// <summary>
    ///     增加道具
    /// </summary>
    public bool AddItem(NatureAbilityUnit IU)
    {
        // The first pack entry that accepts IU through CombineAble absorbs its amount. A nonzero
        // result from Combine is the leftover, which is added as a separate entry under IU.Uid.
        // IU.Uid must not already be a key, because Dictionary.Add throws on duplicates. The
        // method returns true on every path that does not throw.
        foreach (var i in GameMain.Inst.NaturePack.Values)
        {
            if (i.CombineAble(IU))
            {
                byte output = i.Combine(IU.Amount);
                if (output != 0)
                {
                    IU.Amount = output;
                    GameMain.Inst.NaturePack.Add(IU.Uid, IU);
                }
                return true;
            }
        }
        GameMain.Inst.NaturePack.Add(IU.Uid, IU);
        return true;
    }


    /// <summary>
    ///     更新整理整個Pack
    /// </summary>
    public void Refresh()
    {
        // PackInitialize has made at least as many slots as NaturePack holds, so indexing _Slots
        // by i stays in range.
        PackInitialize(GameMain.Inst.NaturePack);
        int i = 0;
        foreach (NatureAbilityUnit IU in GameMain.Inst.NaturePack.Values)
        {
            _Slots[i].Init(IU, NatureAbilitySlot.enumNatureAbSlotType.Normal);
            i++;
        }
        for (int j = i; j < _Slots.Count; j++)
        {
            _Slots[j].UnUse();
        }
    }

    /// <summary>
    ///     依照部位判斷更新部分Pack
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
    /// Clears every callback except onHintClose. onItemClose runs once, after the panel is hidden,
    /// and is then cleared.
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
        // Parks the marker at x = 999 in world space under _Item, out of view.
        _ChooseLight.position = Vector3.right * 999;
    }

    /// <summary>
    /// Returns every ItemPack entry whose ID matches, sorted by Amount from smallest to largest; an
    /// empty list when none match.
    /// </summary>
    public List<ItemUnit> FindItemsByID(ushort ID)
    {
        List<ItemUnit> list = new List<ItemUnit>();
        foreach (ItemUnit item in GameMain.Inst.ItemPack.Values)
        {
            if (item.ID == ID)
                list.Add(item);
        }
        return list.OrderBy(i => i.Amount).ToList();
    }

    /// <summary>
    /// Takes one from the stack and removes the entry when it reaches zero or less; the stack
    /// comes back through refItem.
    /// </summary>
    public bool UseItem(UInt32 uid, ref ItemUnit refItem)
    {
        if (GameMain.Inst.ItemPack.ContainsKey(uid))
        {
            GameMain.Inst.ItemPack[uid].Amount -= 1;
            // refItem is assigned before any removal, so a caller still gets the unit when its
            // Amount has reached 0. On an unknown uid refItem is left unchanged.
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
    /// Works on NaturePack. With a stack of 5, an amount of 2 leaves 3, and an amount of 5 or 7
    /// removes the entry. An unknown uid logs an error and returns false.
    /// </summary>
    public bool DeleteItem(UInt32 uid, byte amount)
    {
        if (GameMain.Inst.NaturePack.ContainsKey(uid))
        {
            if (amount >= GameMain.Inst.NaturePack[uid].Amount)
            {
                GameMain.Inst.NaturePack.Remove(uid);
            }
            else
            {
                GameMain.Inst.NaturePack[uid].Amount -= amount;
            }
            return true;
        }
        Debug.LogError("移除道具失敗 : uid" + uid);
        return false;
    }

    /// <summary>
    ///     展示名牌並使用，不關掉Item Panel
    /// </summary>
    public void ShowItemHint(NatureAbilityUnit Iu)
    {
        if (_ItemHint != null)
        {
            _ItemHint.gameObject.SetActive(true);
            _HintItemSlot.Init(Iu, NatureAbilitySlot.enumNatureAbSlotType.Normal);
        }
    }

    /// <summary>
    /// Builds an NGUI colour-tagged difference string: -3 becomes "[ff0000](-3)[-]", 5 becomes
    /// "[00ff00](+5)[-]", and 0 becomes the untinted "(+0)".
    /// </summary>
    private string ParseDiffValue(int value)
    {
        if (value == 0)
        {
            return "(+0)";
        }
        if (value < 0)
        {
           return "[ff0000](" + value + ")[-]";
        }
        return "[00ff00](+" + value + ")[-]";

    }

    /// <summary>
    ///     關閉物品名牌
    /// </summary>
    public void CloseItemHint()
    {
        // Does nothing when _ItemHint is null, and onHintClose then is neither called nor cleared.
        if (_ItemHint != null)
        {
            _ItemHint.gameObject.SetActive(false);
            _ChooseLight.parent = _Item.transform;
            _ChooseLight.position = Vector3.right * 999;
            if (onHintClose != null)
            {
                onHintClose();
                onHintClose = null;
            }
        }
    }

    /// <summary>
    /// List.Find is used only to reach one slot: for each uid the first slot holding it has its
    /// highlight closed. A uid no slot holds is skipped.
    /// </summary>
    public void CloseItemHilight(List<uint> Lists)
    {
        for (int i = 0; i < Lists.Count; i++)            
        {
            _Slots.Find(x =>
            {
                if (x.nUnit != null && x.nUnit.Uid != 0)
                {
                    if (Lists[i] == x.nUnit.Uid)   
                    {
                        x.CloseHilight();
                        return true;
                    }
                }
                return false;
            });
        }
    }

    /// <summary>
    /// Highlights only the first slot with a matching UID. A UID of 0 never matches.
    /// </summary>
    public void SetHilight(UInt32 UID)
    {
        _Slots.Find(x =>
        {
            if (x.UID != 0)
            {
                if (UID == x.UID)
                {
                    x.SetHilight();
                    return true;
                }
            }
            return false;
        });
    }

    /// <summary>
    /// Counterpart of SetHilight: closes the highlight on the first slot whose nonzero UID matches.
    /// </summary>
    public void SetHilightDisable(UInt32 UID)
    {
        _Slots.Find(x =>
        {
            if (x.UID != 0 )
            {
                if (UID == x.UID)
                {
                    x.CloseHilight();
                    return true;
                }
            }
            return false;
        });
    }
}
