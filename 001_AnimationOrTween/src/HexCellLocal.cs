/*
 * A menu-map tile that replaces HexCell's Start with an explicit Init taking camp map data, and
 * that also manages one decoration object placed on the tile. Init must run before the overlay or
 * decoration methods, because the overridden Start loads nothing and SetDecorate reads CData. The
 * decoration is set, animated, hidden (with its talk and tip helpers removed) or destroyed through
 * the methods here. Neighbour lookup is overloaded to work on HexCellLocal lists.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Unity adds a Rigidbody automatically when this component is attached.
/// </summary>
[RequireComponent(typeof(Rigidbody))]
public class HexCellLocal : HexCell {

    /// <summary>
    /// Height added to the tile's world y for decorations on ordinary tiles; TallGround and
    /// TallObstacle tiles use 1.4 instead.
    /// </summary>
    private const float TileHeight = 0.70f;
    public CampMapData CData;

    // 装饰物 动态获取 挂载在地图上
	private GameObject Decorate;

    // 方法名: Start
    public override void Start()
    {
        //local不做初始化
    }

    //菜单地图自己初始化各个HexCell
    public void Init(CampMapData cData)
    {
        // Creates only the move, attack and skill masks and the arrow; the gray, select and end
        // masks from HexCell are not set up here.
        CData = cData;
        MoveTileMask = GameMain.Inst.GetModel("Models/Others", "MoveHexMask");
        AtkTileMask = GameMain.Inst.GetModel("Models/Others", "AtkHexMask");
        SkillTileMask = GameMain.Inst.GetModel("Models/Others", "SkillHexMask");
        MoveTs = MoveTileMask.GetComponentInChildren<TweenScale>();
        AtkTs = AtkTileMask.GetComponentInChildren<TweenScale>();
        SkillTs = SkillTileMask.GetComponentInChildren<TweenScale>();
        PlaceArrow = GameMain.Inst.GetModel("Models/Others", "arrow");
        if (CData != null)
        {
            // Applies the same TallGround lift as HexCell.Start, except that the arrow goes up
            // 0.75 rather than 0.67.
            if (CData.TileClass == (byte)TileClass.TallGround)
            {
                MoveTileMask.transform.localPosition = new Vector3(MoveTileMask.transform.localPosition.x,
                    MoveTileMask.transform.localPosition.y + 0.689f,
                    MoveTileMask.transform.localPosition.z);
                AtkTileMask.transform.localPosition = new Vector3(AtkTileMask.transform.localPosition.x,
                   AtkTileMask.transform.localPosition.y + 0.688f,
                   AtkTileMask.transform.localPosition.z);
                SkillTileMask.transform.localPosition = new Vector3(SkillTileMask.transform.localPosition.x,
                    SkillTileMask.transform.localPosition.y + 0.687f,
                    SkillTileMask.transform.localPosition.z);
                PlaceArrow.transform.localPosition = new Vector3(PlaceArrow.transform.localPosition.x,
                    PlaceArrow.transform.localPosition.y + 0.75f,
                    PlaceArrow.transform.localPosition.z);
            }
        }
        MoveTileMask.transform.SetParent(transform, false);
        AtkTileMask.transform.SetParent(transform, false);
        SkillTileMask.transform.SetParent(transform, false);
        PlaceArrow.transform.SetParent(transform, false);
        MoveTileMask.SetActive(false);
        AtkTileMask.SetActive(false);
        SkillTileMask.SetActive(false);
        PlaceArrow.SetActive(false);
    }

    // 打开宝箱
    // 参数1：宝箱质心的位置
    // 返回类型: void
    // 方法名: OpenTreasure
    public void OpenTreasure(Vector3 UpPos)
    {
        // 获取当前对象下的所有 Animator 组件
        Animator[] childs = GetComponentsInChildren<Animator>();
        // Skips any Animator whose object has the same name as this tile, including the tile
        // itself. Every other child with an Animator is moved to UpPos in world space and plays
        // its open state.
        for (int i = 0; i < childs.Length; i++)
        {
            // 判断当前 Animator 组件所在对象名称是否为当前对象本身，如果是则跳过该次循环
            if (childs[i].gameObject.name == this.gameObject.name)
                continue;

            // 如果 Animator 组件不为空
            if (childs[i] != null)
            {
                // 将 Animator 所在对象的位置设置为给定位置
                childs[i].transform.position = UpPos;

                // 播放 Animator 组件动画，名称为 "open"
                childs[i].Play("open");
            }
        }
    }

    // 方法名: GetDecorate
    public GameObject GetDecorate()
    {
        return Decorate;
    }
    // 设置当前对象的装饰物
    // 参数1：装饰物游戏对象
    // 返回类型: void
    // 方法名: SetDecorate
    public void SetDecorate(GameObject obj)
    {
        // A null argument is ignored and the current decoration is kept. CData must already be set
        // by Init, because the tile class decides the height.
        if (obj != null)
        {
            // 将给定装饰物对象保存到 Decorate 字段中
            Decorate = obj;

            // 将装饰物对象的父级设置为当前对象
            Decorate.transform.SetParent(transform, false);

            // 如果当前对象所在格子类型为 TallGround 或 TallObstacle，将装饰物对象的位置设置为当前对象质心上方 1.4f 的位置
            if (CData.TileClass == (byte)TileClass.TallGround ||
                CData.TileClass == (byte)TileClass.TallObstacle)
            {
                // The tile's world y is used as a local height. For a tile at world y 0.2, a tall
                // tile puts the decoration at local y 1.6 and an ordinary tile puts it at 0.9.
                Decorate.transform.localPosition = new Vector3(0, transform.position.y + 1.4f, 0);
            }
            // 否则，将装饰物对象的位置设置为当前对象质心上方 TileHeight 的位置
            else
            {
                Decorate.transform.localPosition = new Vector3(0, transform.position.y + TileHeight, 0);
            }
        }
    }

    // 禁用装饰物方法
    public void DisableDecorate()
    {
        // 如果装饰物不为空
        if (Decorate)
        {
            // 设置装饰物对象为不可见
            Decorate.gameObject.SetActive(false);

            // 获取 MonsterTalkSelf 组件，如果存在则移除其对话
            MonsterTalkSelf monsterTalkSelf = Decorate.GetComponent<MonsterTalkSelf>();
            // The decoration is only hidden and its speech and tip helpers detached; it remains
            // referenced by Decorate.
            if (monsterTalkSelf != null)
            {
                monsterTalkSelf.RemoveTalk();
            }

            // 获取 NPCTipHint 组件，用于判断该装饰物是否为 NPC
            NPCTipHint npcTipHint = Decorate.GetComponent<NPCTipHint>();
            if (npcTipHint != null)
            {
                npcTipHint.Remove();
            }
            NPCUnderTip npcUnTipHint = Decorate.GetComponent<NPCUnderTip>();
            if (npcUnTipHint != null)
            {
                npcUnTipHint.RemoveTalk();
            }
        }
        else
        {
            print("This decorate is null");
        }
    }

    // 播放装饰物的动画
    public void PlayDecorate()
    {
        // 获取装饰物的 Animator 组件
        Animator anim = Decorate.transform.GetComponent<Animator>();

        // 判断 Animator 组件是否为空
        if (anim)
        {
            // 播放名为 "once" 的动画
            anim.Play("once");
        }
        else
        {
            // Only an Animator on the decoration's root is used, and Decorate must already be set,
            // because its transform and name are read directly.
            print("This Anim is null from decorate " + Decorate.name);
        }
    }

    // 删除装饰物
    public void DeleteDecorate()
    {
        // 如果装饰物不为空
        if (Decorate)
        {
            // 立即销毁装饰物
            DestroyImmediate(Decorate);
        }
    }

    // 取得所有相邻格子
    // 参数1：列表
    // 返回类型: List<HexCellLocal>
    // 方法名: GetNeighbours
    public List<HexCellLocal> GetNeighbours(List<HexCellLocal> cells)
    {
        // 创建一个列表 temp，用来存储所有相邻的 HexCell 对象
        List<HexCellLocal> temp = new List<HexCellLocal>();

        // 遍历 directions 数组中的 6 个方向向量，并查找符合条件的相邻 HexCell 对象
        for (int i = 0; i < directions.Length; i++)
        {
            // 获取当前方向相对于当前 HexCell 对象坐标的偏移量，并将偏移量保存到一个新的 Vector3 对象中
            Vector3 direction = directions[i];

            // 搜索符合条件的相邻 HexCell 对象
            HexCellLocal hex = cells.Find(delegate (HexCellLocal p)
            {
                // 计算相邻 HexCell 对象的坐标
                int x = coordinates.X + (int)direction.x;
                // This overload takes HexCellLocal lists and does not override
                // HexCell.GetNeighbours, which takes List<HexCell>. It uses this class's own
                // directions array, which holds the same six offsets.
                int z = coordinates.Z + (int)direction.z;

                // 如果找到相邻 HexCell 对象的坐标与当前 HexCell 对象的坐标相匹配，则返回 true
                if (p.coordinates.X == x && p.coordinates.Z == z)
                {
                    return true;
                }

                // 否则返回 false
                return false;
            });

            // 如果相邻 HexCell 对象为空，则跳过该次循环
            if (hex == null)
            {
                // Missing directions are skipped, so up to six cells come back, in directions
                // order.
                continue;
            }

            // 将找到的相邻 HexCell 对象添加到临时列表 temp 中
            temp.Add(hex);
        }

        // 返回查询结果
        return temp;
    }

    // 方向数组
    protected static readonly Vector3[] directions = {
        new Vector3(+1, -1, 0), new Vector3(+1, 0, -1), new Vector3(0, +1, -1),
        new Vector3(-1, +1, 0), new Vector3(-1, 0, +1), new Vector3(0, -1, +1)
    };

}
