/*
 * Holds one hexagonal map tile: it owns its overlay models (move, attack, skill, gray, select and
 * end masks, plus a placement arrow) and answers grid queries about the tile. Start loads the
 * overlays, lifts them for TallGround tiles, parents them under the tile and hides them. The Show
 * and Close methods only toggle those objects and start their tweens, so Start must have run
 * before any of them is called. Neighbour lookups search a list of cells passed in by the caller,
 * matching on axial X and Z. GetCellCharacter scans the stage's player and enemy lists for the
 * unit standing here.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// HexCell 类实现了 IGraphNode 接口，表示游戏中的一个 Hex 格子对象
public class HexCell : MonoBehaviour, IGraphNode {

    // 定义了格子类型的枚举
    public enum TileClass : byte
    {
        None,
        /// <summary>
        /// Value 1, and the only class this file tests, by comparing it with the byte stored in
        /// TData.TileClass.
        /// </summary>
        TallGround,
        Obstacle,
        Trap,
        Water,
        Magma,
        Monster,
        Treasure,
        Mission,
        Store,
        BOSS,
        TallObstacle,
        Empty,
        Chance,
        Glow,
        Teleport,
        AbilityTeach,
        Illustrater,
        SecretStore,
        TeleportMan,
        EmergencyMis,
        WorldBoss,
        WishItemNPC,
        WishItemPrefab,
        WishNSkillNPC,
        WishNSkillPrefab,
        Postbox
    }

    // 定义了格子遮罩类型的枚举
    public enum TileMaskOpenType
    {
        /// <summary>
        /// Names the Move, Atk, Skill and Gray overlays, which match the mask objects this class
        /// creates.
        /// </summary>
        None,
        Move,
        Atk,
        Skill,
        Gray
    }

    // 定义了格子可见性类型的枚举
    public enum TileVisibleType
    {
        // 格子是否可见的初始状态，枚举值 0 表示默认不可见
        DefaultDisable = 0,

        // 格子是否可见的枚举值，枚举值 1 表示可见
        Enable = 1,

    }

    /// <summary>
    /// Cube-coordinate offsets (x, y, z) to the six adjacent hexes. Each one sums to zero, and
    /// lookups read only its x and z parts, because Y is derived as -X-Z.
    /// </summary>
    protected static readonly Vector3[] _directions = {
        new Vector3(+1, -1, 0), new Vector3(+1, 0, -1), new Vector3(0, +1, -1),
        new Vector3(-1, +1, 0), new Vector3(-1, 0, +1), new Vector3(0, -1, +1)
    };

    // 双倍移动范围
    protected static readonly Vector3[] _directionsDouble = {
        new Vector3(+1, -1, 0), new Vector3(+1, 0, -1), new Vector3(0, +1, -1),
        new Vector3(-1, +1, 0), new Vector3(-1, 0, +1), new Vector3(0, -1, +1),
        new Vector3(+2, -2, 0), new Vector3(+2, 0, -2), new Vector3(0, +2, -2),
        new Vector3(-2, +2, 0), new Vector3(-2, 0, +2), new Vector3(0, -2, +2)
    };

    // 权重
    public int MovementCost = 1;

    // 数据对象
    public TileData TData;                          // 基础数据对象

    // 属性
    public HexCoordinates coordinates;					        // HexCell的坐标
    public TileMaskOpenType enumMaskType = TileMaskOpenType.None;

    // 移动范围遮罩
    public GameObject MoveTileMask;                         // 移动范围遮罩模型
    public TweenScale MoveTs;                               // 移动范围遮罩的缩放动画

    // 攻击范围遮罩
    public GameObject AtkTileMask;                          // 攻击范围遮罩模型
    public TweenScale AtkTs;                                // 攻击范围遮罩的缩放动画

    // 技能范围遮罩
    public GameObject SkillTileMask;                        // 技能范围遮罩模型
    public TweenScale SkillTs;                              // 技能范围遮罩的缩放动画

    // 灰色遮罩
    public GameObject NoneHexMask;                          // 灰色遮罩模型
    public TweenColor NonTc;                                // 灰色遮罩的颜色变化动画

    // 选择遮罩
    public GameObject SelectTileMask;                       // 选择遮罩模型
    public TweenScale SelectTs;                             // 选择遮罩的缩放动画

    // 结束遮罩
    public GameObject EndTileMask;                          // 结束遮罩模型
    public TweenScale EndTs;                                // 结束遮罩的缩放动画

    // 放置箭头
    public GameObject PlaceArrow;                           // 放置箭头模型

    // 格子是否被占用
    public bool IsTaken = false;                            // IsTaken 表示格子是否被占用

    // 格子是否可见，默认为可见
    public TileVisibleType IsVisible = TileVisibleType.Enable;

    // 格子是否正在移动
    public bool isMoveing { get; set; }

    // 在游戏开始时初始化格子所需的资源和动画
    // 方法名: Start
    public virtual void Start()
    {
        // 加载移动范围遮罩模型
        MoveTileMask = GameMain.Inst.GetModel("Models/Others", "MoveHexMask");

        // 加载攻击范围遮罩模型
        AtkTileMask = GameMain.Inst.GetModel("Models/Others", "AtkHexMask");

        // 加载技能范围遮罩模型
        SkillTileMask = GameMain.Inst.GetModel("Models/Others", "SkillHexMask");

        // 加载灰色遮罩模型
        NoneHexMask = GameMain.Inst.GetModel("Models/Others", "NoneHexMask");

        // 加载选择遮罩模型
        SelectTileMask = GameMain.Inst.GetModel("Models/Others", "SelectHexMask");

        // 加载结束遮罩模型
        EndTileMask = GameMain.Inst.GetModel("Models/Others", "EndHexMask");

        // 获取移动范围遮罩的 TweenScale 组件
        MoveTs = MoveTileMask.GetComponentInChildren<TweenScale>();

        // 获取攻击范围遮罩的 TweenScale 组件
        AtkTs = AtkTileMask.GetComponentInChildren<TweenScale>();

        // 获取技能范围遮罩的 TweenScale 组件
        SkillTs = SkillTileMask.GetComponentInChildren<TweenScale>();

        // 获取灰色遮罩的 TweenColor 组件
        NonTc = NoneHexMask.GetComponentInChildren<TweenColor>();

        // 加载放置箭头模型
        PlaceArrow = GameMain.Inst.GetModel("Models/Others", "arrow");

        // 如果格子数据对象不为空且格子类型为 1，则修改各个遮罩和箭头模型的位置
        if (TData != null)
        {
            // TallGround tiles stand higher, so each overlay is lifted by between 0.67 and 0.69
            // before parenting, which leaves the stacked masks at distinct heights.
            if (TData.TileClass == (byte)TileClass.TallGround)
            {
                // 修改各个遮罩和箭头模型的位置
                MoveTileMask.transform.localPosition = new Vector3(MoveTileMask.transform.localPosition.x,
                    MoveTileMask.transform.localPosition.y + 0.689f,
                    MoveTileMask.transform.localPosition.z);

                AtkTileMask.transform.localPosition = new Vector3(AtkTileMask.transform.localPosition.x,
                    AtkTileMask.transform.localPosition.y + 0.688f,
                    AtkTileMask.transform.localPosition.z);

                SkillTileMask.transform.localPosition = new Vector3(SkillTileMask.transform.localPosition.x,
                    SkillTileMask.transform.localPosition.y + 0.687f,
                    SkillTileMask.transform.localPosition.z);

                NoneHexMask.transform.localPosition = new Vector3(NoneHexMask.transform.localPosition.x,
                    NoneHexMask.transform.localPosition.y + 0.69f,
                    NoneHexMask.transform.localPosition.z);

                SelectTileMask.transform.localPosition = new Vector3(SelectTileMask.transform.localPosition.x,
                    SelectTileMask.transform.localPosition.y + 0.67f,
                    SelectTileMask.transform.localPosition.z);

                EndTileMask.transform.localPosition = new Vector3(EndTileMask.transform.localPosition.x,
                    EndTileMask.transform.localPosition.y + 0.69f,
                    EndTileMask.transform.localPosition.z);

                PlaceArrow.transform.localPosition = new Vector3(PlaceArrow.transform.localPosition.x,
                    PlaceArrow.transform.localPosition.y + 0.67f,
                    PlaceArrow.transform.localPosition.z);
            }
        }
            

        // 设置各个遮罩和箭头模型的父对象为当前对象
        MoveTileMask.transform.SetParent(transform, false);
        // Passing false keeps each overlay's local position, including any TallGround lift, as an
        // offset from this tile instead of preserving its world position.
        AtkTileMask.transform.SetParent(transform, false);
        SkillTileMask.transform.SetParent(transform, false);
        NoneHexMask.transform.SetParent(transform, false);
        SelectTileMask.transform.SetParent(transform, false);
        EndTileMask.transform.SetParent(transform, false);
        PlaceArrow.transform.SetParent(transform, false);

        // 禁用各个遮罩和箭头模型
        MoveTileMask.SetActive(false);
        // All overlays start hidden; in this class only the Show methods and OpenArrow make them
        // visible again.
        AtkTileMask.SetActive(false);
        SkillTileMask.SetActive(false);
        NoneHexMask.SetActive(false);
        SelectTileMask.SetActive(false);
        EndTileMask.SetActive(false);
        PlaceArrow.SetActive(false);
    }


    // 显示移动范围遮罩
    public virtual void ShowMoveMask()
    {
        MoveTileMask.SetActive(true);
        MoveTs.PlayForward();
        MoveTileMask.transform.localScale = new Vector3(1f, 1f, 1f);
    }

    // 显示攻击范围遮罩
    public virtual void ShowAtkMask()
    {
        AtkTileMask.SetActive(true);
        AtkTs.PlayForward();
        AtkTileMask.transform.localScale = new Vector3(1f, 1f, 1f);
    }

    // 显示技能范围遮罩
    public virtual void ShowSkillMask()
    {
        SkillTileMask.SetActive(true);
        SkillTs.PlayForward();
        SkillTileMask.transform.localScale = new Vector3(1f, 1f, 1f);
    }

    // 显示灰色格子
    public virtual void ShowNoneMask()
    {
        // Unlike the other Show methods, this starts the color tween before activating the mask,
        // and it does not reset the scale.
        NonTc.PlayForward();
        NoneHexMask.SetActive(true);
    }

    // 显示选择遮罩
    public virtual void ShowSelectMask()
    {
        // The select and end masks are only toggled; no tween is started for them.
        SelectTileMask.SetActive(true);
    }

    // 显示结束遮罩
    public virtual void ShowEndMask()
    {
        EndTileMask.SetActive(true);
    }

    // 关闭移动范围遮罩
    public virtual void CloseMoveMask()
    {
        MoveTileMask.SetActive(false);
    }

    // 关闭攻击范围遮罩
    public virtual void CloseAtkMask()
    {
        AtkTileMask.SetActive(false);
    }

    // 关闭技能范围遮罩
    public virtual void CloseSkillMask()
    {
        SkillTileMask.SetActive(false);
    }

    // 关闭灰色遮罩
    public virtual void CloseNoneMask()
    {
        NoneHexMask.SetActive(false);
    }

    // 关闭选择遮罩
    public virtual void CloseSelectMask()
    {
        SelectTileMask.SetActive(false);
    }

    // 关闭结束遮罩
    public virtual void CloseEndMask()
    {
        EndTileMask.SetActive(false);
    }

    // 打开箭头遮罩
    public void OpenArrow()
    {
        PlaceArrow.SetActive(true);
    }

    // 关闭箭头遮罩
    public void CloseArrow()
    {
        PlaceArrow.SetActive(false);
    }

    // 移动函数
    public void Move()
    {
        // Unity cannot start a coroutine on an inactive GameObject, so hidden cells skip the
        // sinking animation entirely.
        if (this.gameObject.activeSelf)
            StartCoroutine(MovementAnimation());
    }

    // 获取格子所在HexCell上面的角色
    // 返回类型: CharacterUnit
    // 方法名: GetCellCharacter
    public CharacterUnit GetCellCharacter()
    {
        // 创建一个列表 charulist，用来存储所有的角色（player 或 enemy）
        List<CharacterUnit> charulist = new List<CharacterUnit>();

        // 将 StageInfo.Inst.Players 中的所有角色添加到 charulist 中
        charulist.AddRange(StageInfo.Inst.Players);

        // 将 StageInfo.Inst.Enemys 中的所有角色添加到 charulist 中
        charulist.AddRange(StageInfo.Inst.Enemys);

        // 在 charulist 中查找符合条件的角色
        CharacterUnit c = charulist.Find(delegate (CharacterUnit x) {
            // 如果角色的 Cell 属性不为空，且角色所在 Cell 与当前 Cell 对象一致，且当前 Cell 对象已经被占用，则返回 true
            if (x.Cell != null && x.Cell.IsTaken && x.Cell == this)
            {
                // A unit matches only when its cell is this exact object and that cell is marked
                // IsTaken, so a unit on an untaken cell is not found. Players are searched before
                // Enemys, and Find returns null when nothing matches.
                return true;
            }

            // 否则返回 false
            return false;
        });

        // 返回查询结果
        return c;
    }

    // 方法名: MovementAnimation
    public IEnumerator MovementAnimation()
    {
        // isMoveing stays true for every frame the tile is sinking and is cleared once it reaches
        // the target height.
        isMoveing = true;
        // Moves toward y = 0.2 at 5 units per second. MoveTowards lands exactly on the target,
        // which lets this inequality end the loop; starting from y = 1.2, the move takes about 0.2
        // s.
        while (this.transform.position.y != 0.2f)
        {
            this.transform.position = Vector3.MoveTowards(this.transform.position, 
                new Vector3(this.transform.position.x, 0.2f, this.transform.position.z), Time.deltaTime * 5);
            yield return 0;
        }
        isMoveing = false;
    }

    // 取得两格范围内的所有格子
    // 参数1：列表
    // 返回类型: List<HexCell>
    public List<HexCell> GetNieghboursDouble(List<HexCell> cells)
    {
        // Collects the neighbours of each direct neighbour, without duplicates and without this
        // cell. The ring-one cells border one another, so they are included as well. The result is
        // every listed cell within two steps, provided it can be reached through a cell that is in
        // the list.
        List<HexCell> tempList = GetNeighbours(cells);
        List<HexCell> resultlist = new List<HexCell>();
        for (int i = 0; i < tempList.Count; i++)
        {
            List<HexCell> temp = tempList[i].GetNeighbours(cells);
            for (int j = 0; j < temp.Count; j++)
            {
                HexCell p = temp[j];
                // Contains is a linear scan, but the result holds at most 18 cells, because Find
                // always maps one coordinate to the same object.
                if (resultlist.Contains(p) || p == this) continue;
                resultlist.Add(p);
            }
        }
        return resultlist;
    }

    // 取得所有相邻格子
    // 参数1：列表
    // 返回类型: List<HexCell>
    // 方法名: GetNeighbours
    public virtual List<HexCell> GetNeighbours(List<HexCell> cells)
    {
        // 创建一个列表 temp，用来存储所有相邻的 HexCell 对象
        List<HexCell> temp = new List<HexCell>();

        // 遍历 _directions 数组中的 6 个方向向量
        for (int i = 0; i < _directions.Length; i++)
        {
            // 获取当前方向相对于当前 HexCell 对象坐标的偏移量，并将偏移量保存到一个新的 Vector3 对象中
            Vector3 direction = _directions[i];

            // 搜索符合条件的相邻 HexCell 对象
            HexCell hex = cells.Find(delegate (HexCell p)
            {
                // 计算相邻 HexCell 对象的坐标
                int x = coordinates.X + (int)direction.x;
                // Only X and Z are compared. For a cell at (2, 3), the first direction yields (3,
                // 3) and the second yields (3, 2).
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
                // Directions with no matching cell, such as those past the map edge, are skipped,
                // so fewer than six cells may come back, in _directions order.
                continue;
            }

            // 将找到的相邻 HexCell 对象添加到临时列表 temp 中
            temp.Add(hex);
        }

        // 返回查询结果
        return temp;
    }

    // 取得距离，固定返回 1
    public int GetDistance(IGraphNode other)
    {
        // Every step between nodes costs the same here; MovementCost is not consulted.
        return 1;
    }
}
