/*
 * Runs one battle unit on a hex map: its stats, buffs, movement, skill timing, incoming damage,
 * death and floating HP gauge. Init loads table data and applies item bonuses. Movement goes from
 * Move to the MovementAnimation coroutine, which passes each waypoint to FixedUpdate through the
 * IsStartMove and IsMoveGoal flags. A skill runs OnSkillShot, then SkillAnimation, then ExcuSkill,
 * which starts one DmgUnit per target. Each unit's end event calls DmgEnd, and when the shared
 * SkillDelCount reaches zero, SkillFinished runs and invokes the caller's SkillEndEvent. Targets
 * react through OnHit, OnBuff, RecoverHp and related methods, and getters such as GetAtk and
 * GetMaxHP recompute on every call from buffs, same-race allies in StageInfo and terrain.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CharacterUnit : MonoBehaviour
{
    /// <summary>
    /// Warning text logged by the base stubs AddMp, ReBirth, HitTrans, GetSpeed, SetSpeed and
    /// RegistSkillInfo, which do nothing else in this class.
    /// </summary>
    private const string ee = "未複寫的Function";

    /// <summary>
    /// Each value is a Y-axis rotation in degrees, applied by casting it to int and passing it to
    /// SetCharacterForward; forward here is -60, 180 degrees from the player enum's forward of 120.
    /// </summary>
    public enum EnemyForward
    {
        forward = -60,
        back = 120,
        up = 30,
        down = -150,
        leftUp = 0,
        leftDown = -120,
        rightUp = 60,
        rightDown = 180,
    }

    /// <summary>
    /// Same angle scheme as EnemyForward with forward and back swapped, so the two factions'
    /// default facings are exactly opposite.
    /// </summary>
    public enum PlayerForward
    {
        forward = 120,
        back = -60,
        up = 30,
        down = -150,
        leftUp = 0,
        leftDown = -120,
        rightUp = 60,
        rightDown = 180,
    }

    //角色基本狀態(從模板表格中載入)
    public PlayerBaseUnit PBData;

    //是否為分身
    public bool IsShadow;
    //分身最大存活回合
    public byte ShadowLastRound;

    //角色的陣營
    public Faction CharacterFaction;

    //角色的方向
    public EnemyForward EnemyDirection = EnemyForward.forward;
    /// <summary>
    /// Turned, Init and SkillFinished update only the member that matches CharacterFaction; the
    /// other keeps whatever value it last had.
    /// </summary>
    public PlayerForward PlayerDirection = PlayerForward.forward;

    //角色身上buff
    public List<BuffInfo> BuffInfoList = new List<BuffInfo>();

    //角色先天能力
    public BuffInfo NatureBuff = new BuffInfo();

    //剩餘召喚次數
    public int LastSummonCount = 1;

    //角色Hp條
    public GameObject Hp_Inst;
    /// <summary>
    /// Set only for enemies in Init; each frame Update projects this child's world position into UI
    /// space to place the gauge.
    /// </summary>
    public GameObject Hp_OriginPos;
    public UISprite Hp_Bar;
    public UILabel Hp_Label;
    public UILabel Atk_Label;
    /// <summary>
    /// Shown or hidden by SetHpBarAim; Init starts it hidden.
    /// </summary>
    public UISprite Hp_Aim;

    //角色所在地形
    private HexCell cell;

    //角色在角色清單中的位置
    public int ListIndex;

    //角色技能Infomation
    public SkillInfo[] Skills;

    //角色當前施放的技能
    protected SkillData CurrentFireSkill = null;

    //角色當前施放的技能表像
    protected DisplayData CurrentDisplayData = null;

    //暫存技能的傷害對象
    protected DmgUnit dmg = null;

    //暫存攻擊技能傷害的清單
    protected List<CharacterUnit> AtkTargets;

    //暫存傷害技能訊息
    protected List<DmgUnit> dmgs;

    //設定技能動作結束後的Event
    public EventDelegate.Callback SkillEndEvent = null;
    //依照技能傷害數量算出的Del Count(用來判定是否所有技能動作都結束)
    public int SkillDelCount;

    //角色的怪物數據
    public MonsterData MData;

    //角色的 Aniamtor
    public Animator Anim;

    //角色的傷害
    public int TotalyAtk = 0;

    //角色的爆擊率
    public int CriRate;

    //角色的閃避率
    public int FleeRate;

    //角色受傷的比例
    public float CirHurtRate = 0;

    //角色的防禦力
    public int DefenceValue = 0;

    //角色的命中率
    public int HitRate = 100;

    //角色生命值
    public int Hp_cur;

    //角色生命值(最大)
    public int Hp_max;

    //角色生命值(原始)
    public int Hp_base;

    //角色生命值TEXT 的顯示間隔
    private float Hp_barCounter;
    /// <summary>
    /// Seconds between refreshes of the gauge's fill, HP text and attack text; Hp_barCounter
    /// accumulates Time.deltaTime up to this value.
    /// </summary>
    private float Hp_barDelay = 0.5f;
    /// <summary>
    /// Cached at each refresh; the low-HP colour test in Update reads these cached values, so the
    /// colour can lag the real HP by up to Hp_barDelay.
    /// </summary>
    private float Hp_barMaxHp;
    private float Hp_barHp;

    // 遊戲進行中是否移動過本回合
    public bool IsThisRoundMoved;

    // 遊戲進行中是否經攻擊過本回合
    public bool IsThisRoundAttacked;

    // 遊戲進行中是否施放過技能
    public bool IsThisGameSkilled;

    // the monster cost who summon
    public int SummonCost;

    // 動畫移動是否開始
    private bool IsStartMove = false;
    // 動畫移動是否到達
    private bool IsMoveGoal = false;
    // 動畫移動是否在高地
    private bool IsOnTallGround = false;
    // 動畫移動目標
    private Vector3 MoveTargetPos;

    // 動畫移動最大移動單位
    private float MaxMoveDis;

    /// <summary>
    /// The base map and target queries each return a new empty list, so a unit type that does not
    /// override them offers no cells or targets.
    /// </summary>
    public virtual List<HexCell> GetMoveHoles(List<HexCell> Maps)
    {
        return new List<HexCell>();
    }

    public virtual List<HexCell> GetCannotMoveHoles(List<HexCell> Maps)
    {
        return new List<HexCell>();
    }

    public virtual List<HexCell> GetPlaceHoles(List<HexCell> Maps)
    {
        return new List<HexCell>();
    }

    public virtual List<CharacterUnit> SearchCanAttackInRange()
    {
        return new List<CharacterUnit>();
    }

    public virtual List<HexCell> GetAttackHoles(List<HexCell> Maps)
    {
        return new List<HexCell>();
    }

    public virtual List<HexCell> GetCannotAttackHoles(List<HexCell> Maps)
    {
        return new List<HexCell>();
    }

    /// <summary>
    /// Plain accessor; it does not touch IsTaken, so callers such as Move, PutIntoStage and OnCopy
    /// mark cells themselves.
    /// </summary>
    public virtual HexCell Cell
    {
        get
        {
            return cell;
        }
        set
        {
            cell = value;
        }
    }

    /// <summary>
    /// Blocks movement when HP is zero or less, under Sleep, Paralysis, Freeze or Petrify, or after
    /// moving or attacking this round; debug skill mode bypasses every check. The setter discards
    /// assignments.
    /// </summary>
    public bool IsCanMove
    {
        get
        {
            if (DrameniaDebug.Inst.SkillDebug == true)
                return true;
            if (this.GetHP() <= 0)
                return false;
            if (this.GetBuffInBody(BuffType.Sleep) != null)
                return false;
            if (this.GetBuffInBody(BuffType.Paralysis) != null)
                return false;
            if (this.GetBuffInBody(BuffType.Freeze) != null)
                return false;
            if (this.GetBuffInBody(BuffType.Petrify) != null)
                return false;
            if (IsThisRoundMoved == true)
                return false;
            if (IsThisRoundAttacked == true)
                return false;
            return true;
        }
        set
        {
        }
    }

    /// <summary>
    /// Unlike IsCanMove, Paralysis and Freeze do not block attacking here, but Flinch does; debug
    /// mode is not consulted. Assignments are ignored.
    /// </summary>
    public bool IsCanAttack
    {
        get
        {
            if (IsThisRoundAttacked == true)
                return false;
            if (this.GetHP() <= 0)
                return false;
            if (this.GetBuffInBody(BuffType.Sleep) != null)
                return false;
            if (this.GetBuffInBody(BuffType.Flinch) != null)
                return false;
            if (this.GetBuffInBody(BuffType.Petrify) != null)
                return false;
            return true;
        }
        set
        {
        }
    }

    /// <summary>
    /// Allows the skill once per game (IsThisGameSkilled) and not after attacking this round; HP is
    /// not checked here.
    /// </summary>
    public bool IsSkillCanUse
    {
        get
        {
            if (IsThisGameSkilled == true)
                return false;
            if (IsThisRoundAttacked == true)
                return false;
            if (this.GetBuffInBody(BuffType.Sleep) != null)
                return false;
            if (this.GetBuffInBody(BuffType.Flinch) != null)
                return false;
            if (this.GetBuffInBody(BuffType.Petrify) != null)
                return false;
            return true;
        }
        set
        {
        }
    }

    /// <summary>
    /// True from the start of MovementAnimation until its last step; Move ignores new requests
    /// while set and PlayMove polls it to know when the walk ends.
    /// </summary>
    public bool isMoving
    {
        get;
        set;
    }

    // 要移動到的目的地座標
    public virtual void Move(HexCell destinationCell, List<HexCell> path)
    {
        // With no path the move is dropped before any cell flags change, so the unit stays where
        // it is.
        if (path == null)
        {
            Debug.LogError("移動路徑是空的");
            return;
        }

        // A second Move during an active walk is ignored entirely, including its cell flags.
        if (isMoving)
            return;

        // Occupancy switches before the animation starts, so other units' pathing already sees the
        // destination as taken while this unit is still walking.
        Cell.IsTaken = false;
        destinationCell.IsTaken = true;

        // StartCoroutine runs MovementAnimation up to its first yield at once, so isMoving is
        // already true when Move returns.
        StartCoroutine(MovementAnimation(path));
    }

    /// <summary>
    /// Per frame: pins each buff effect to an anchor child, places the enemy HP gauge in UI space,
    /// and refreshes its numbers on a timer.
    /// </summary>
    void Update()
    {
        // 每個角色身上的buff
        if (this.BuffInfoList.Count > 0)
        {
            int i;
            int n = this.BuffInfoList.Count;
            BuffInfo buff;

            for (i = 0; i < n; i++)
            {
                buff = this.BuffInfoList[i];
                // Entries without an effect object are skipped; the effect first snaps to the unit
                // root and is then moved to the anchor if one is found.
                if (buff != null && buff.fx)
                {
                    Transform transTarget = null;

                    buff.fx.transform.position = this.transform.position;

                    // ShowPosition 1–3 select children named buff_1 to buff_3; a missing child
                    // leaves the effect at the unit root, and any other value uses the root
                    // directly.
                    if (buff.effData.ShowPosition == 1)
                    {
                        transTarget = this.transform.Find("buff_1");
                    }
                    else if (buff.effData.ShowPosition == 2)
                    {
                        transTarget = this.transform.Find("buff_2");
                    }
                    else if (buff.effData.ShowPosition == 3)
                    {
                        transTarget = this.transform.Find("buff_3");
                    }
                    else
                    {
                        transTarget = this.transform;
                    }

                    if (transTarget != null)
                    {
                        buff.fx.transform.position = transTarget.position;
                    }
                }
            }
        }

        // 血條 3D轉換到 UI 端
        if (Hp_Inst != null)
        {
            // Hp_Inst exists only for units that registered a gauge (enemies in Init), so allies
            // skip all of the gauge work.
            Hp_Inst.transform.localPosition = GameMain.Inst.WorldPosTransUIPos(this.Hp_OriginPos.transform.position, BattleMain.Inst.MainCam);

            //show hp bar
            if (Hp_barCounter >= Hp_barDelay)
            {
                Hp_barMaxHp = GetMaxHP();
                Hp_barHp = GetHP();
                Hp_Bar.fillAmount = GetHpFillAmount();
                Hp_Label.text = Hp_barHp + "/" + Hp_barMaxHp;
                Atk_Label.text = GetAtk().ToString();
                Hp_barCounter = 0;
            }
            else
            {
                Hp_barCounter += Time.deltaTime;
            }

            //change hp color
            if (Hp_barMaxHp * .2f >= Hp_barHp)
            {
                Hp_Bar.color = new Color32(255, 0, 0, 255);
            }
            else
            {
                Hp_Bar.color = new Color32(255, 255, 255, 255);
            }
        }
    }

    /// <summary>
    /// Does nothing for units without a gauge; otherwise shows or hides the aim sprite.
    /// </summary>
    public virtual void SetHpBarAim(bool IsOpen)
    {
        if (Hp_Inst != null)
        {
            if (IsOpen == true)
            {
                Hp_Aim.gameObject.SetActive(true);
            }
            else
            {
                Hp_Aim.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Returns true when the source's Occupation beats this unit's in the cycle 1→2, 2→3, 3→5, 5→4,
    /// 4→1. OnHit adds 50% damage in that case. Any other pair, including equal occupations, gives
    /// false.
    /// </summary>
    public virtual bool CheckAimCanOpen(CharacterUnit source)
    {
        bool IsCanOpen = false;

        byte Defensor = this.MData.Occupation;
        byte Attacher = source.MData.Occupation;

        if (Attacher == 1 && Defensor == 2)
        {
            IsCanOpen = true;
        }
        else if (Attacher == 2 && Defensor == 3)
        {
            IsCanOpen = true;
        }
        else if (Attacher == 3 && Defensor == 5)
        {
            IsCanOpen = true;
        }
        else if (Attacher == 5 && Defensor == 4)
        {
            IsCanOpen = true;
        }
        else if (Attacher == 4 && Defensor == 1)
        {
            IsCanOpen = true;
        }

        if (IsCanOpen == true)
        {
            return IsCanOpen;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Moves the unit toward MoveTargetPos on the physics tick while the coroutine has set
    /// IsStartMove, and raises IsMoveGoal on arrival.
    /// </summary>
    void FixedUpdate()
    {
        if (IsStartMove == true)
        {
            float NowRealFPS = 0;
            // Inside FixedUpdate, Time.deltaTime reports the fixed step; a rate above 60 is capped
            // at 60 before the integer division below.
            float TimeDivider = 1f / Time.deltaTime;
            if (TimeDivider > 60)
            {
                NowRealFPS = 60;
            }
            else
            {
                NowRealFPS = TimeDivider;
            }

            if (IsOnTallGround == true)
            {
                // Step is MaxMoveDis times (60 / fps) in integer arithmetic: at 50 fps 60/50 gives
                // 1, at 25 fps it gives 2, and at 60 fps it gives 1. Height 1.4 matches
                // MoveTargetPos for tall ground.
                this.transform.position = Vector3.MoveTowards(this.transform.position, new Vector3(MoveTargetPos.x, 1.4f, MoveTargetPos.z), MaxMoveDis * (60 / (int)NowRealFPS));
            }
            else
            {
                this.transform.position = Vector3.MoveTowards(this.transform.position, new Vector3(MoveTargetPos.x, 0.7f, MoveTargetPos.z), MaxMoveDis * (60 / (int)NowRealFPS));
            }

            // Exact arrival works because the MoveTowards target and MoveTargetPos share the same
            // x, z and height; Unity's Vector3 equality is approximate.
            if (this.transform.position == MoveTargetPos)
            {
                IsMoveGoal = true;
            }
        }
    }

    /// <summary>
    /// Walks the path one cell at a time, turning toward each cell, handing its position to
    /// FixedUpdate and waiting for arrival before updating Cell.
    /// </summary>
    protected virtual IEnumerator MovementAnimation(List<HexCell> path)
    {
        isMoving = true;
        // Reverses the caller's list in place. FindPath keeps only paths whose first element is
        // the destination, so after reversal the destination comes last.
        path.Reverse();

        Anim.SetBool("ToMove", true);
        PlayAnim("move");

        yield return new WaitForSeconds(0.01f); //移動動畫延遲 防止播移動動畫前 向量誰算

        // Speed is set so that a distance of 1.732051 is covered in one play of the move clip:
        // with a 1 s clip and a 0.02 s fixed step, each tick moves about 0.0346.
        float dis = 1.732051f;
        float AniTime = GetAnimClipTime("move");
        MaxMoveDis = (dis / AniTime) * Time.fixedDeltaTime;

        // Turned compares the next cell with the current Cell, which is why Cell is updated only
        // after each arrival.
        foreach (HexCell cell in path)
        {
            this.Turned(cell);
            if (cell.TData.TileClass == 1)
            {
                IsOnTallGround = true;
                MoveTargetPos = new Vector3(cell.transform.position.x, 1.4f, cell.transform.position.z);
            }
            else
            {
                IsOnTallGround = false;
                MoveTargetPos = new Vector3(cell.transform.position.x, 0.7f, cell.transform.position.z);
            }

            IsStartMove = true;
            // Waits frame by frame until FixedUpdate sets IsMoveGoal; both flags are then cleared
            // so the next waypoint starts fresh.
            while (!IsMoveGoal)
            {
                yield return null;
            }
            this.Cell = cell;
            IsMoveGoal = false;
            IsStartMove = false;
        }

        Anim.SetBool("ToMove", false);

        // After the walk the unit always faces PlayerForward.forward, whatever its faction.
        this.PlayerDirection = CharacterUnit.PlayerForward.forward;
        SetCharacterForward(new Vector3(0, (int)this.PlayerDirection, 0));
        Anim.SetBool("ToMove", false);
        PlayAnim("idle");

        isMoving = false;
    }

    /// <summary>
    /// Replaces the whole rotation, so any tilt or earlier LookAt is discarded.
    /// </summary>
    public void SetCharacterForward(Vector3 rotateEuler)
    {
        transform.rotation = Quaternion.Euler(rotateEuler);
    }

    // 是否可以移動到目標位置
    public virtual bool IsCellTraversable(HexCell cell)
    {
        // Disabled or occupied cells are never traversable. Tile class 2 needs MoveType 1 or a
        // Number31 buff; tile class 4 also admits Attribute 3.
        if (cell.IsVisible == HexCell.TileVisibleType.DefaultDisable)
            return false;
        if (cell.IsTaken == true)
            return false;
        if (cell.TData.TileClass == 2)
        {
            if (this.MData.MoveType == 1 || this.GetBuffInBody(BuffType.Number31) != null)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        if (cell.TData.TileClass == 4)
        {
            if (this.MData.MoveType == 1 || this.GetBuffInBody(BuffType.Number31) != null)
            {
                return true;
            }
            else if (this.MData.Attribute == 3)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        // IsTaken was already rejected above, so any remaining tile class returns true here.
        return !cell.IsTaken;
    }

    /// <summary>
    /// Returns true for disabled cells, tile class 2, or a cell holding a Player-faction unit,
    /// whatever this unit's own faction is.
    /// </summary>
    public virtual bool IsCellCannotAtk(HexCell cell)
    {
        if (cell.IsVisible == HexCell.TileVisibleType.DefaultDisable)
            return true;
        if (cell.TData.TileClass == 2)
            return true;
        // GetCellCharacter is reached only when the cell is taken.
        if (cell.IsTaken && cell.GetCellCharacter().CharacterFaction == Faction.Player)
            return true;

        return false;
    }

    /// <summary>
    /// Like IsCellTraversable, except tile class 2 is always refused, and a qualifying unit gets
    /// true on tile class 4 without checking IsTaken.
    /// </summary>
    public virtual bool IsCellCanGoto(HexCell cell)
    {
        if (cell.IsVisible == HexCell.TileVisibleType.DefaultDisable)
            return false;
        if (cell.TData.TileClass == 2)
            return false;
        if (cell.TData.TileClass == 4)
        {
            if (this.MData.MoveType == 1 || this.GetBuffInBody(BuffType.Number31) != null)
            {
                return true;
            }
            else if (this.MData.Attribute == 3)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        return !cell.IsTaken;
    }

    /// <summary>
    /// Null cell, missing tile data or missing unit data log a message and return false before any
    /// map rule is tested.
    /// </summary>
    public virtual bool IsCellCanPut(HexCell cell)
    {
        if (cell == null)
        {
            print("IsCellPut 的 cell is null");
            return false;
        }
        if (cell.TData == null)
        {
            print("IsCellPut 的 cell.TData is null");
            return false;
        }
        if (this.PBData == null || this.PBData.MData == null)
        {
            print("IsCellPut 的 PBData ||MData is null");
            return false;
        }
        if (cell.IsVisible == HexCell.TileVisibleType.DefaultDisable)
            return false;
        if (cell.TData.TileClass == 2)
            return false;

        // On tile class 4, a unit with MoveType 1, Number31 or Attribute 3 may be placed only if
        // the cell is free.
        if (cell.TData.TileClass == 4)
        {
            if (((this.MData.MoveType == 1) && cell.IsTaken == false) || ((this.GetBuffInBody(BuffType.Number31) != null) && cell.IsTaken == false))
            {
                return true;
            }
            else if (this.MData.Attribute == 3 && cell.IsTaken == false)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        return !cell.IsTaken;
    }

    /// <summary>
    /// Mostly the inverse of IsCellCanPut, but null input, missing data and disabled cells return
    /// false in both methods, so neither one reports those cells.
    /// </summary>
    public virtual bool IsCellCannotPut(HexCell cell)
    {
        if (cell == null)
        {
            print("IsCellCannotPut 的 cell is null");
            return false;
        }
        if (cell.TData == null)
        {
            print("IsCellCannotPut 的 cell.TData is null");
            return false;
        }
        if (this.PBData == null || this.PBData.MData == null)
        {
            print("IsCellCannotPut 的 PBData ||MData is null");
            return false;
        }
        if (cell.IsVisible == HexCell.TileVisibleType.DefaultDisable)
            return false;
        if (cell.TData.TileClass == 2)
            return true;
        //有些角色能站到這樣的 '地板' 上
        if (cell.TData.TileClass == 4)
        {
            if (((this.MData.MoveType == 1) && cell.IsTaken == false) || ((this.GetBuffInBody(BuffType.Number31) != null) && cell.IsTaken == false))
            {
                return false;
            }
            else if (this.MData.Attribute == 3 && cell.IsTaken == false)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        return cell.IsTaken;
    }

    /// <summary>
    /// CharacterFaction must be set before this call, because it chooses the enemy gauge and the
    /// player item bonus. Cell must also be set beforehand if the unit is to be positioned here.
    /// </summary>
    public virtual void Init(PlayerBaseUnit data)
    {
        this.PBData = data;
        this.MData = data.MData;

        // 設定生命值
        this.Hp_base = data.GetHp();
        // Current and max both start at the base value; item bonuses below may raise all three
        // together.
        this.Hp_cur = this.Hp_base;
        this.Hp_max = this.Hp_base;

        this.TotalyAtk = data.GetAtk();

        // Set to 100 on each Init; this class does not read it elsewhere.
        CirHurtRate = 100;

        // Takes the first Animator in the children; all animation helpers and GetAnimClipTime
        // depend on it.
        this.Anim = gameObject.transform.GetComponentInChildren<Animator>();
        // Enemies get a pooled gauge, and its child parts are found by name, so the gauge prefab
        // must have children named Hp, HpText, AtkLabel and Aim.
        if (CharacterFaction == Faction.Enemy)
        {
            Hp_Inst = UI003_Battle.Inst.RegisterHpGauge(HpGaugeStyle.style1, this);
            Hp_OriginPos = this.transform.Find("Hp_offset").gameObject;
            Hp_Bar = Hp_Inst.transform.Find("Hp").GetComponent<UISprite>();
            Hp_Label = Hp_Inst.transform.Find("HpText").GetComponent<UILabel>();
            Atk_Label = Hp_Inst.transform.Find("AtkLabel").GetComponent<UILabel>();
            Hp_Aim = Hp_Inst.transform.Find("Aim").GetComponent<UISprite>();
            Hp_Aim.gameObject.SetActive(false);
            Hp_Inst.SetActive(true);
        }

        // Player units get a percentage bonus from the saved item when UseItemID is non-zero.
        // UseClass 9 scales attack, 10 scales HP, and 7 or 8 scale attack only when Attribute or
        // Race equals ParamA.
        if ((CharacterFaction == Faction.Player) && (GameMain.saveData.UseItemID != 0))
        {
            ItemData iData = DataTableManager.GetItemData(GameMain.saveData.UseItemID);
            if (iData.UseClass == 9)
            {
                // Truncated percentage: attack 200 with ParamA 15 gives 200 + (int)30 = 230.
                TotalyAtk = TotalyAtk + (int)(TotalyAtk * ((float)iData.ParamA / 100.0f));
            }
            else if (iData.UseClass == 10)
            {
                Hp_base = Hp_base + (int)(Hp_base * ((float)iData.ParamA / 100.0f));
                Hp_cur = Hp_base;
                Hp_max = Hp_base;
            }
            else if (iData.UseClass == 7)
            {
                // For classes 7 and 8 the match value is ParamA and the percentage is ParamB.
                if (MData.Attribute == iData.ParamA)
                {
                    TotalyAtk = TotalyAtk + (int)(TotalyAtk * ((float)iData.ParamB / 100.0f));
                }
            }
            else if (iData.UseClass == 8)
            {
                if (MData.Race == iData.ParamA)
                {
                    TotalyAtk = TotalyAtk + (int)(TotalyAtk * ((float)iData.ParamB / 100.0f));
                }
            }
        }

        // Uses Unity's implicit bool for the cell; height 1.4 for tile class 1 and 0.7 otherwise,
        // the same heights used by movement and SetCharacterToHole.
        if (Cell)
        {
            Cell.IsTaken = true;
            if (Cell.TData.TileClass == 1)
            {
                transform.position = new Vector3(Cell.transform.position.x, 1.4f, Cell.transform.position.z);
                gameObject.SetActive(true);
            }
            else
            {
                transform.position = new Vector3(Cell.transform.position.x, 0.7f, Cell.transform.position.z);
                gameObject.SetActive(true);
            }
        }

        //初始化技能數值
        Skills = new SkillInfo[3];
        // Fixed three slots: index 0 is NormalAtk, 1 is Skill1 (which ExcuSkill treats as the
        // once-per-game skill), and 2 is Skill4.
        Skills[0] = new SkillInfo(DataTableManager.GetSkillData(MData.NormalAtk));
        Skills[1] = new SkillInfo(DataTableManager.GetSkillData(MData.Skill1));
        Skills[2] = new SkillInfo(DataTableManager.GetSkillData(MData.Skill4));

        //初始化角色先天能力
        this.NatureBuff = new BuffInfo(DataTableManager.GetSkillData(data.Ability.NartualSkill).Status);
        // The innate buff's owner must be set before Start; GetBuffInBody falls back to this buff
        // when no listed buff matches.
        NatureBuff.Owner = this;
        NatureBuff.Start();

        // 將朝向面向主角
        if (this.CharacterFaction == Faction.Player)
        {
            // Resets facing to the faction's forward angle, so a reused unit does not keep an old
            // rotation.
            this.PlayerDirection = CharacterUnit.PlayerForward.forward;
            SetCharacterForward(new Vector3(0, (int)this.PlayerDirection, 0));
        }
        else if (this.CharacterFaction == Faction.Enemy)
        {
            this.EnemyDirection = CharacterUnit.EnemyForward.forward;
            SetCharacterForward(new Vector3(0, (int)this.EnemyDirection, 0));
        }
    }

    private void OnStart()
    {
    }

    /// <summary>
    /// Needs Hp_Inst, which only enemies get in Init; it also sets the occupation icon, which the
    /// Update refresh never touches.
    /// </summary>
    public void OpenHpUI()
    {
        Hp_Inst.transform.Find("Occupation").GetComponent<UISprite>().spriteName = this.MData.GetOccuIcon();
        Hp_Inst.transform.Find("Hp").GetComponent<UISprite>().fillAmount = this.GetHpFillAmount();
        Hp_Inst.transform.Find("HpText").GetComponent<UILabel>().text = this.GetHP().ToString() + "/" + this.GetMaxHP().ToString();
        Hp_Inst.transform.Find("AtkLabel").GetComponent<UILabel>().text = this.GetAtk().ToString();
        Hp_Inst.SetActive(true);
    }

    /// <summary>
    /// 找路徑
    /// </summary>
    /// <param name="cells"></param>
    /// <param name="destination"></param>
    /// <returns></returns>
    public List<HexCell> FindPath(List<HexCell> cells, HexCell destination)
    {
        // Returns null when no candidate path ends at the destination; callers such as Move log
        // and refuse a null path.
        List<HexCell> PathBack = new List<HexCell>();

        // to store path
        List<List<HexCell>> TempPath = new List<List<HexCell>>();

        // 遍歷地圖上所有可以移動的位置
        List<HexCell> TempFindAll = cells.FindAll(delegate(HexCell c) { return !c.IsTaken; });

        // The graph holds only cells this unit may pass through, plus its own occupied cell so A*
        // has a start node.
        List<HexCell> CellTemp = cells.FindAll(c => this.IsCellTraversable(c));

        List<HexCell> newCells = new List<HexCell>(CellTemp);
        newCells.Add(this.Cell);

        // Runs A* from the current cell to every free, enabled cell, and keeps a result only if
        // the destination is its first element; the cost therefore grows with the number of free
        // cells.
        foreach (HexCell cell in TempFindAll)
        {
            if (cell.IsVisible == HexCell.TileVisibleType.DefaultDisable)
            {
                continue;
            }
            // 暫存路徑
            List<HexCell> nearPath = _FindPath(newCells, cell);
            if (nearPath.Contains(destination) && nearPath[0] == destination)
            {
                TempPath.Add(nearPath);
            }
        }

        {
            // 將找到的路徑按成本，排序。
            MyAStarCostComparer cc = new MyAStarCostComparer();
            // Sorts the kept paths by total MovementCost so index 0 is the cheapest; ties keep no
            // guaranteed order.
            TempPath.Sort(cc);
            // 如果找到路徑
            if (TempPath.Count >= 1)
            {
                PathBack = TempPath[0];
            }
            else
            {
                return null;
            }
        }

        return PathBack;
    }

    /// <summary>
    /// Returns null and logs if the destination or the unit's own Cell is null; otherwise delegates
    /// to the shared A* instance with the graph built from cells.
    /// </summary>
    public List<HexCell> _FindPath(List<HexCell> cells, HexCell destination)
    {
        if (destination == null)
        {
            print("巡路的目的地是 NULL ");
            return null;
        }
        if (this.Cell == null)
        {
            print("巡路的出發地是 NULL");
            return null;
        }
        return _pathfinder.FindPath(GetGraphEdges(cells), this.Cell, destination);
    }

    /// <summary>
    /// Orders paths by the sum of MovementCost over all their cells: costs [1,2,1] total 4 and come
    /// before [3,3], which total 6.
    /// </summary>
    private class MyAStarCostComparer : IComparer<List<HexCell>>
    {
        public MyAStarCostComparer()
        {

        }

        public int Compare(List<HexCell> x, List<HexCell> y)
        {
            int xResult = 0;
            int yResult = 0;
            for (int i = 0; i < x.Count; i++)
            {
                xResult += x[i].MovementCost;
            }
            for (int i = 0; i < y.Count; i++)
            {
                yResult += y[i].MovementCost;
            }
            if (xResult > yResult)
            {
                return 1;
            }
            else if (xResult < yResult)
            {
                return -1;
            }
            return 0;
        }
    }

    /// <summary>
    /// A single static instance shared by every unit.
    /// </summary>
    static IPathfinding _pathfinder = new AStarPathfinding();

    /// <summary>
    /// Builds an adjacency map: each traversable cell (plus the unit's own cell) maps to its
    /// traversable neighbours within cells, each weighted by that neighbour's MovementCost.
    /// </summary>
    protected virtual Dictionary<HexCell, Dictionary<HexCell, int>> GetGraphEdges(List<HexCell> cells)
    {
        Dictionary<HexCell, Dictionary<HexCell, int>> graphEdges =
            new Dictionary<HexCell, Dictionary<HexCell, int>>();
        // 遍歷所有threats的格子cells
        foreach (HexCell cell in cells)
        {
            // The own cell is admitted explicitly because IsTaken makes it fail IsCellTraversable.
            if (IsCellTraversable(cell) || cell.Equals(this.Cell))
            {
                graphEdges[cell] = new Dictionary<HexCell, int>();
                foreach (HexCell neighbour in cell.GetNeighbours(cells).FindAll(n => IsCellTraversable(n)))
                {
                    graphEdges[cell][neighbour] = neighbour.MovementCost;
                }
            }
        }

        return graphEdges;
    }

    /// <summary>
    /// Restarts the named state on layer 0 from normalized time 0, even when it is already playing.
    /// </summary>
    public void PlayAnim(string clipName)
    {
        Anim.Play(clipName, 0, 0f);
    }

    /// <summary>
    /// old but work
    /// </summary>
    /// <param name="clipName"></param>
    public void CrossAnim(string clipName)
    {
        // Blends into the state over 0.1 of normalized time instead of cutting to it.
        Anim.CrossFade(clipName, 0.1f);
    }

    /// <summary>
    /// 取最大hp, 受buff 加成時的上限值
    /// </summary>
    /// <returns></returns>
    public virtual int GetMaxHP()
    {
        // Max HP is Hp_base scaled by 100% plus each Number21 and Number23 ParmB found on
        // same-race players: base 200 with one +20 gives 240. Hp_max does not affect the result,
        // and enemies always get Hp_base.
        int hpPercent = 100;
        int maxHp = Hp_max;
        if (CharacterFaction == Faction.Player)
        {
            // The loop covers every unit in StageInfo.Players, this one included, and adds each
            // qualifying buff once per carrier.
            for (int i = 0; i < StageInfo.Inst.Players.Count; i++)
            {
                if (StageInfo.Inst.Players[i].GetBuffInBody(BuffType.Number21) != null)
                {
                    if (this.MData.Race == StageInfo.Inst.Players[i].MData.Race)
                    {
                        hpPercent += (int)StageInfo.Inst.Players[i].GetBuffInBody(BuffType.Number21).effData.ParmB;
                    }
                }

                if (StageInfo.Inst.Players[i].GetBuffInBody(BuffType.Number23) != null)
                {
                    if (this.MData.Race == StageInfo.Inst.Players[i].MData.Race)
                    {
                        hpPercent += (int)StageInfo.Inst.Players[i].GetBuffInBody(BuffType.Number23).effData.ParmB;
                    }
                }
            }
        }
        maxHp = (int)(((float)hpPercent / 100.0f) * this.Hp_base);

        return maxHp;
    }

    /// <summary>
    /// set max hp
    /// </summary>
    /// <param name="value"></param>
    public virtual void SetMaxHP(int value)
    {
        // GetMaxHP does not read Hp_max; the value is used by SetBuffHpMax as the previous cap and
        // by OnCopy and ResetData.
        Hp_max = value;
    }

    /// <summary>
    /// 回傳目前生命值。
    /// </summary>
    /// <returns></returns>
    public virtual int GetHP()
    {
        // Caps the reported value at the live maximum without changing Hp_cur, so a lowered cap
        // hides extra HP until it is recomputed.
        if (Hp_cur > this.GetMaxHP())
        {
            return this.GetMaxHP();
        }
        else
        {
            return Hp_cur;
        }
    }

    /// <summary>
    /// Recomputes Hp_max from the same race-buff percentages as GetMaxHP, then moves Hp_cur by the
    /// change in the cap and refreshes the faction's info panel.
    /// </summary>
    public virtual void SetBuffHpMax()
    {
        int hpPercent = 100;
        int maxHp = Hp_max;
        if (CharacterFaction == Faction.Player)
        {
            for (int i = 0; i < StageInfo.Inst.Players.Count; i++)
            {
                if (StageInfo.Inst.Players[i].GetBuffInBody(BuffType.Number21) != null)
                {
                    if (this.MData.Race == StageInfo.Inst.Players[i].MData.Race)
                    {
                        hpPercent += (int)StageInfo.Inst.Players[i].GetBuffInBody(BuffType.Number21).effData.ParmB;
                    }
                }

                if (StageInfo.Inst.Players[i].GetBuffInBody(BuffType.Number23) != null)
                {
                    if (this.MData.Race == StageInfo.Inst.Players[i].MData.Race)
                    {
                        hpPercent += (int)StageInfo.Inst.Players[i].GetBuffInBody(BuffType.Number23).effData.ParmB;
                    }
                }
            }
        }
        Hp_max = (int)(((float)hpPercent / 100.0f) * this.Hp_base);

        // maxHp now holds the cap's change. From 200 to 240 with Hp_cur 150 gives 190; from 240 to
        // 200, Hp_cur 230 drops to 200 while 180 stays.
        maxHp = Hp_max - maxHp;

        //目前血量增加增減，血上限變少，但血量大於等於上限值時，血量為血上限
        if (maxHp >= 0)
        {
            if (Hp_cur + maxHp >= Hp_max)
            {
                Hp_cur = Hp_max;
            }
            else
            {
                Hp_cur = Hp_cur + maxHp;
            }
        }
        else if ((maxHp < 0) && (Hp_cur >= Hp_max))
        {
            Hp_cur = Hp_max;
        }
        if (CharacterFaction == Faction.Player)
        {
            UI003_Battle.Inst.SetCharacterInfo(this);
        }
        else if (CharacterFaction == Faction.Enemy)
        {
            UI003_Battle.Inst.SetEnemyInfo(this);
        }
    }

    // called to recover hp. 
    public virtual void RecoverHp(DmgUnit dmg)
    {
        // Heals by dmg.value up to GetMaxHP, then shows the amount in the ColorG style and
        // refreshes the faction panel.
        if (GetHP() + dmg.value >= GetMaxHP())
        {
            Hp_cur = GetMaxHP();
        }
        else
        {
            Hp_cur = Hp_cur + dmg.value;
        }
        UI003_Battle.Inst.damagePool.ShowDamageUI(transform, dmg.value, DamageUIPool.DmgUIStyle.ColorG);

        if (CharacterFaction == Faction.Player)
        {
            UI003_Battle.Inst.SetCharacterInfo(this);
        }
        else if (CharacterFaction == Faction.Enemy)
        {
            UI003_Battle.Inst.SetEnemyInfo(this);
        }

        // The end event fires one second later, so the caster's SkillDelCount drops only after the
        // heal is shown.
        if (dmg.DmgEndEvent != null)
        {
            float DelTime = 1.0f;
            CorutineInstance.Inst.TimeWaitEventStart(null, DelTime, dmg.DmgEndEvent);
        }

        //取得技能的表像
        if (dmg.displayData != null && dmg.displayData.HitPar != 0)
        {
            FXMotion fx;
            fx = ParticlePool.Inst.LoadParticle(dmg.displayData.HitPar);

            if (fx)
            {
                fx.transform.position = this.transform.position;
                fx.gameObject.SetActive(true);
                fx.GetComponent<DestroySelf>().SetSwitch(DestroySelf.SwitchSelf.PlayOnce);
            }
        }
        // Needs dmg.skillData; the target plays that skill's hit animation with a crossfade.
        CrossAnim(dmg.skillData.HitAnim);
    }

    public virtual void AddMp(int value)
    {
        Debug.LogWarning(ee);
    }

    /// <summary>
    /// 角色施放技能，角色不會動，只有掉腳本 HitEvent 發射出粒子
    /// </summary>
    /// <param name="targets">要處理的玩家清單</param>
    /// <param name="skill">當前角色要施放的技能資訊</param>
    /// <param name="evn"></param>
    public virtual void OnSkillShot(List<CharacterUnit> targets, SkillData skill, EventDelegate.Callback evn)
    {
        // Tutorial step: while lesson 1_5_1 is active and action points are used up, lesson 1_6
        // opens.
        if (UI030_NewLession.Inst != null
            && UI030_NewLession.Inst.CurrentLession == "1_5_1"
            && StageInfo.Inst.APPoint_Cur <= 0)
        {
            UI030_NewLession.Inst.Open("1_6");
        }

        // With no targets the method returns before storing evn, so the supplied end callback
        // never runs.
        if (targets.Count <= 0)
        {
            print("沒有施放對象");
            return;
        }

        // in some case , will fire again
        AtkTargets = new List<CharacterUnit>();
        // Copied so that later changes to the caller's list do not affect the flying projectile's
        // target in SkillAnimation.
        AtkTargets.AddRange(targets);

        // to excu delegate
        SkillEndEvent = evn;
        // Both must be set before SkillAnimation, because SkillFinished and ExcuSkill read them
        // later.
        this.CurrentFireSkill = skill;

        // Faces the first target; the aim is undone by SkillFinished, which restores the faction's
        // forward angle.
        transform.LookAt(AtkTargets[0].transform);

        // One count per target; each DmgUnit calls DmgEnd when it ends, and the count reaching 0
        // triggers SkillFinished.
        SkillDelCount = 0;
        dmgs = new List<DmgUnit>();

        // Visual data is looked up through the monster's display mapping for this skill's ID.
        CurrentDisplayData = DataTableManager.GetDisplayData(MData.GetDisplayID(CurrentFireSkill.ID));

        // Debug skill mode overrides the table data with the debug panel's fire type, hit time and
        // particle IDs, and writes the hit time into MData itself.
        if (DrameniaDebug.Inst.SkillDebug == true)
        {
            CurrentDisplayData.FireType = (byte)DrameniaDebug.Inst.FireType;
            MData.HitPointTime = DrameniaDebug.Inst.HitTime;
        }
        if (DrameniaDebug.Inst.SkillDebug == true)
        {
            CurrentDisplayData.StartPar = DrameniaDebug.Inst.AttackEffectID;
            CurrentDisplayData.HitPar = DrameniaDebug.Inst.HurtEffectID;
            CurrentDisplayData.FlyPar = DrameniaDebug.Inst.FlyEffectID;

        }

        // 傷害
        for (int i = 0; i < targets.Count; i++)
        {
            // The dmg field ends up holding the last unit created; ExcuSkill and ShowSuccessCatch
            // read it later.
            dmg = new DmgUnit(CurrentFireSkill, CurrentDisplayData);
            dmg.AtkTarget = targets[i];
            dmg.OriTarget = this;
            SkillDelCount++;
            dmg.DmgEndEvent = null;
            dmg.DmgEndEvent = DmgEnd;

            dmgs.Add(dmg);
        }

        // 播放音效
        if (skill.ID == 70064)
        {
            // Skill 70064 uses a fixed sound path; any other skill uses its display ID, and
            // display ID 0 plays nothing.
            SoundManager.Inst.PlayAudio("Sound/Audio/Skill/70064");
        }
        else if(CurrentDisplayData.ID != 0)
        {
            SoundManager.Inst.PlayAudio("Sound/Audio/Skill/" + CurrentDisplayData.ID);
        }

        // The coroutine gets the original list, while AtkTargets keeps the copy used for
        // projectile aiming.
        StartCoroutine(SkillAnimation(targets));
    }

    /// <summary>
    /// Times hit reactions against the caster's strike. Lead times are in milliseconds and are
    /// divided by 1000 for WaitForSeconds.
    /// </summary>
    private IEnumerator SkillAnimation(List<CharacterUnit> targets)
    {
        List<CharacterUnit> PreHitTarget = new List<CharacterUnit>();
        List<CharacterUnit> LaterHitTarget = new List<CharacterUnit>();

        List<int> PreHitTimeList = new List<int>();
        List<int> LaterHitTimeList = new List<int>();

        int LaterDelLastCount = 0;
        int HitPreTime = 0;
        int HitLaterTime = 0;
        int LastWaitTime = 0;
        int TimeStamp = 0;
        float WaitTime = 0;
        FXMotion fx;

        // A target whose lead (PreAnimTime, plus 200 for FireType 2) exceeds the caster's
        // HitPointTime must start reacting before the caster swings. With HitPointTime 300, a lead
        // of 500 is pre-hit and 250 is later.
        for (int i = 0; i < targets.Count; i++)
        {
            CharacterUnit HitTarget = targets[i];
            ushort HitAnimTime = HitTarget.MData.PreAnimTime;
            if (CurrentDisplayData.FireType == 2)
            {
                HitAnimTime = (ushort)(HitAnimTime + 200);
            }
            int TimeDel = (int)HitAnimTime - (int)this.MData.HitPointTime;

            if (TimeDel > 0)
            {
                PreHitTarget.Add(HitTarget);
            }
            else
            {
                LaterHitTarget.Add(HitTarget);
            }
        }

        // Orders targets by PreAnimTime ascending; this comparer returns -1 for equal values.
        PreHitTarget.Sort(delegate (CharacterUnit x, CharacterUnit y) { if (x.MData.PreAnimTime <= y.MData.PreAnimTime) return -1; else return 1; });
        for (int i = 0; i < PreHitTarget.Count; i++)
        {
            PreHitTarget[i].PlayAnim(this.CurrentFireSkill.HitAnim);
            if (i == PreHitTarget.Count - 1)
            {
                // After the last pre-hit target, the caster waits its lead minus HitPointTime (500
                // − 300 = 200 ms) before playing its own attack, so that target's reaction lines
                // up with the strike.
                LaterDelLastCount = PreHitTarget[i].MData.PreAnimTime - this.MData.HitPointTime;
            }
            // With more than two pre-hit targets, it yields (current lead − next lead)/1000
            // seconds between consecutive targets.
            if (PreHitTarget.Count > 2)
            {
                if (i + 1 < PreHitTarget.Count)
                {
                    HitPreTime = PreHitTarget[i].MData.PreAnimTime - this.MData.HitPointTime;
                    HitLaterTime = PreHitTarget[i + 1].MData.PreAnimTime - this.MData.HitPointTime;
                    WaitTime = ((float)HitPreTime - (float)HitLaterTime) / 1000;
                    yield return new WaitForSeconds(WaitTime);
                    continue;
                }
            }
        }
        yield return new WaitForSeconds((float)LaterDelLastCount / 1000);

        // 施放者攻擊動畫與起手粒子
        PlayAnim(this.CurrentFireSkill.AtkAnim);
        // The start particle is placed at the caster and aimed at the first target; a pooled
        // effect without DestroySelf gets one added, otherwise it is switched to play once.
        fx = ParticlePool.Inst.LoadParticle(this.CurrentDisplayData.StartPar);
        if (fx)
        {
            fx.gameObject.SetActive(true);
            fx.transform.position = this.transform.position;
            fx.transform.LookAt(targets[0].transform);
            if (fx.GetComponent<DestroySelf>() == null)
            {
                fx.gameObject.AddComponent<DestroySelf>();
            }
            else
            {
                fx.GetComponent<DestroySelf>().SetSwitch(DestroySelf.SwitchSelf.PlayOnce);
            }
        }

        LaterHitTarget.Sort(delegate (CharacterUnit x, CharacterUnit y) { if (x.MData.PreAnimTime <= y.MData.PreAnimTime) return -1; else return 1; });
        LastWaitTime = 0;
        if (LaterHitTarget.Count > 0)
        {
            // Waits HitPointTime minus the smallest later-target lead: 300 − 100 = 200 ms before
            // the first later target reacts.
            LastWaitTime = this.MData.HitPointTime - LaterHitTarget[0].MData.PreAnimTime;
        }
        yield return new WaitForSeconds((float)LastWaitTime / 1000);

        for (int i = 0; i < LaterHitTarget.Count; i++)
        {
            LaterHitTarget[i].PlayAnim(this.CurrentFireSkill.HitAnim);
            if (i + 1 < LaterHitTarget.Count)
            {
                HitPreTime = LaterHitTarget[i].MData.PreAnimTime;
                HitLaterTime = LaterHitTarget[i + 1].MData.PreAnimTime;
                WaitTime = ((float)HitPreTime - (float)HitLaterTime) / 1000;
                yield return new WaitForSeconds(WaitTime);
                continue;
            }
        }
        // Time left until the strike: 300 − 200 = 100 ms, so fire type 1 waits 100 ms more and
        // then applies damage, exactly HitPointTime after the attack animation started.
        TimeStamp = this.MData.HitPointTime - LastWaitTime;
        // Fire type 1 applies damage directly. Type 2 launches a projectile whose 0.2 s flight is
        // subtracted from the wait. Any other type only logs, so no DmgUnit starts and
        // SkillEndEvent is never reached.
        if (this.CurrentDisplayData.FireType == 1)
        {
            if (TimeStamp > 0)
            {
                yield return new WaitForSeconds((float)(this.MData.HitPointTime - LastWaitTime) / 1000);
            }
            ExcuSkill();
        }
        else if (this.CurrentDisplayData.FireType == 2)
        {
            if (TimeStamp > 200)
            {
                yield return new WaitForSeconds((float)(TimeStamp - 200) / 1000);
            }
            if (this.CurrentDisplayData.FlyPar != 0)
            {
                FXMotion tip = ParticlePool.Inst.LoadParticle(this.CurrentDisplayData.FlyPar);
                if (tip != null)
                {
                    // MoveTime 0.2 matches the 200 ms subtracted from TimeStamp above; the
                    // projectile starts from the Atk_offset child, which must exist.
                    tip.MoveTime = 0.2f;
                    Transform trans = this.transform.Find("Atk_offset");
                    tip.transform.position = trans.position;
                    tip.gameObject.SetActive(true);
                    tip.GetComponent<DestroySelf>().SetSwitch(DestroySelf.SwitchSelf.PlayOnce);
                    // ExcuSkill is handed to PlayLine as its callback; with no FlyPar, or a failed
                    // pool load, damage is applied immediately instead.
                    tip.PlayLine(tip.transform, this.AtkTargets[0].transform, ExcuSkill);
                }
                else
                {
                    ExcuSkill();
                }
            }
            else
            {
                ExcuSkill();
            }
        }
        else
        {
            // No damage and no end event on this path, so SkillDelCount stays above zero.
            print("The firetype is " + this.CurrentDisplayData.FireType);
        }
    }


    public virtual void ExcuSkill()
    {
        // dmg is the last DmgUnit made in OnSkillShot, whose OriTarget is this unit, so the lock
        // lands on the caster.
        if (this.CurrentFireSkill.ID == MData.Skill1)
        {
            // 當主技能被施放時候，將角色的使用技能鎖上
            dmg.OriTarget.IsThisGameSkilled = true;
        }

        // do dmg
        for (int i = 0; i < dmgs.Count; i++)
        {
            //迷惑狀態分流，等傷害結束觸發
            if (this.GetBuffInBody(BuffType.Confused) != null && this.CurrentFireSkill.Kind == 1)
            {
                // For a Kind 1 skill cast while Confused, the buff rolls once per damage unit;
                // IsBuffsuccess holds the result.
                this.GetBuffInBody(BuffType.Confused).Excute(BuffInfo.EffectExcuMovement.OnAttacting);
                if (GetBuffInBody(BuffType.Confused).IsBuffsuccess == true)
                {
                    SkillData sData = DataTableManager.GetSkillData(GetBuffInBody(BuffType.Confused).effData.ParmC);
                    DmgUnit dmg = new DmgUnit(sData);
                    dmg.AtkTarget = this;
                    dmg.OriTarget = this;
                    dmg.value = dmg.OriTarget.GetAtk();
                    dmg.DmgEndEvent = DmgEnd;
                    dmg.ExcuteEffects(sData.Effect1, dmg.AtkTarget);
                }
                else
                {
                    dmgs[i].DmgUnitStart();
                }
            }
            else if (this.GetBuffInBody(BuffType.Number26) != null && this.CurrentFireSkill.Kind == 1)
            {
                // Number26 triggers its attack effect and then lets the normal damage proceed;
                // OnHit adds the ParmC bonus later.
                this.GetBuffInBody(BuffType.Number26).Excute(BuffInfo.EffectExcuMovement.OnAttacting);
                dmgs[i].DmgUnitStart();
            }
            else
            {
                dmgs[i].DmgUnitStart();
            }
        }

    }

    /// <summary>
    /// Restores the faction's default facing and idle pose, then invokes the caller's callback once
    /// per skill, when SkillDelCount reaches zero.
    /// </summary>
    public virtual void SkillFinished()
    {
        if (CharacterFaction == Faction.Player)
        {
            this.PlayerDirection = CharacterUnit.PlayerForward.forward;
            SetCharacterForward(new Vector3(0, (int)this.PlayerDirection, 0));
        }
        else if (this.CharacterFaction == Faction.Enemy)
        {
            this.EnemyDirection = CharacterUnit.EnemyForward.forward;
            SetCharacterForward(new Vector3(0, (int)this.EnemyDirection, 0));
        }
        PlayAnim("idle");

        if (SkillEndEvent != null)
        {
            SkillEndEvent();
        }
    }

    /// <summary>
    /// Called by each DmgUnit's end event. The counter is shared with BuffEnd, so buffs applied by
    /// this unit also count toward finishing the skill.
    /// </summary>
    public void DmgEnd()
    {
        SkillDelCount--;
        if (SkillDelCount == 0)
        {
            SkillFinished();
        }
    }

    /// <summary>
    /// Registered as BuffStartEndEvent on buffs this unit applies in OnBuff; decrements the same
    /// SkillDelCount as DmgEnd.
    /// </summary>
    public void BuffEnd()
    {
        SkillDelCount--;
        if (SkillDelCount == 0)
        {
            SkillFinished();
        }
    }

    /// <summary>
    /// Material of the first SkinnedMeshRenderer, saved when the unit is petrified.
    /// </summary>
    private Material PreMaterial;

    // 化成石頭
    public virtual void OnPetrify(bool IsToPetrify)
    {
        // Petrify freezes the idle pose by setting the animator speed to 0 and swaps every
        // material slot on every skinned renderer for a loaded stone material.
        if (IsToPetrify == true)
        {
            Anim.Play("idle", 0);
            Anim.speed = 0;

            // Only the first renderer's material is saved, and reading .material gives that
            // renderer its own instance.
            PreMaterial = base.GetComponentInChildren<SkinnedMeshRenderer>().material;
            Material LoadMaterial = Resources.Load("ParticleResource/Release/Materials/P4007", typeof(Material)) as Material;
            SkinnedMeshRenderer[] SkinnedMeshRen = this.gameObject.GetComponentsInChildren<SkinnedMeshRenderer>();
            for (int i = 0; i < SkinnedMeshRen.Length; i++)
            {
                Material[] mats = SkinnedMeshRen[i].materials;
                Material[] newMats = new Material[mats.Length];
                for (int n = 0; n < mats.Length; n++)
                {
                    newMats[n] = LoadMaterial;
                }
                SkinnedMeshRen[i].materials = newMats;
            }
        }
        else
        {
            Anim.speed = 1;
            Anim.Play("idle", 0);
            // Un-petrify writes that single saved material into every slot of every renderer.
            Material ToPreMaterial = PreMaterial;
            SkinnedMeshRenderer[] SkinnedMeshRen = this.gameObject.GetComponentsInChildren<SkinnedMeshRenderer>();
            for (int i = 0; i < SkinnedMeshRen.Length; i++)
            {
                Material[] mats = SkinnedMeshRen[i].materials;
                Material[] newMats = new Material[mats.Length];
                for (int n = 0; n < mats.Length; n++)
                {
                    newMats[n] = ToPreMaterial;
                }
                SkinnedMeshRen[i].materials = newMats;
            }
        }
    }

    //一些特別的狀態(直接出現在角色身上，UI上一律顯示狀態名稱)
    //史萊姆分身術
    public virtual void OnCopy(DmgUnit dmg, byte DelRound)
    {
        // Builds a player-faction shadow from this unit's model, with level, tier, evolution count
        // and unit class taken from dmg.AtkTarget.
        print("被複製 " + dmg.AtkTarget.MData.ID);
        // The model comes from this unit's MData, and a uniform material is written to the
        // sharedMaterials of its renderers.
        GameObject OriMonster = GameMain.Inst.GetModel("Models/Monster", this.MData.Model);
        Material LoadMaterial = Resources.Load("ParticleResource/Release/Materials/P9545", typeof(Material)) as Material;

        SkinnedMeshRenderer[] SkinnedMeshRen = OriMonster.GetComponentsInChildren<SkinnedMeshRenderer>();
        for (int i = 0; i < SkinnedMeshRen.Length; i++)
        {
            Material[] mats = SkinnedMeshRen[i].materials;
            Material[] newMats = new Material[mats.Length];
            for (int n = 0; n < mats.Length; n++)
            {
                newMats[n] = LoadMaterial;
            }
            SkinnedMeshRen[i].sharedMaterials = newMats;
        }

        // A fresh enemy-template unit for this monster ID, made for the copy.
        PlayerBaseUnit MonPUnit = PlayerBaseUnit.CreateEnemyPlayer(MData.ID);
        MonPUnit.Ability.Lv = dmg.AtkTarget.PBData.Lv;
        MonPUnit.Ability.Tier = dmg.AtkTarget.PBData.Ability.Tier;

        // Setting the natural skill to 0 means Init looks up skill 0 for the copy's NatureBuff.
        MonPUnit.Ability.NartualSkill = 0;
        MonPUnit.Ability.EvoCount = dmg.AtkTarget.PBData.Ability.EvoCount;
        CharacterUnit Crehter = null;
        // The copy's component type follows AtkTarget's Occupation: 1 WarriorUnit, 2 LancersUnit,
        // 4 ShieldUnit, 3 ArcharUnit, 5 MagicUnit.
        if (dmg.AtkTarget.MData.Occupation == 1)
        {
            Crehter = OriMonster.AddComponent<WarriorUnit>();
        }
        else if (dmg.AtkTarget.MData.Occupation == 2)
        {
            Crehter = OriMonster.AddComponent<LancersUnit>();
        }
        else if (dmg.AtkTarget.MData.Occupation == 4)
        {
            Crehter = OriMonster.AddComponent<ShieldUnit>();
        }
        else if (dmg.AtkTarget.MData.Occupation == 3)
        {
            Crehter = OriMonster.AddComponent<ArcharUnit>();
        }
        else if (dmg.AtkTarget.MData.Occupation == 5)
        {
            Crehter = OriMonster.AddComponent<MagicUnit>();
        }
        if (Crehter == null)
        {
            print("職業填寫有錯 : monster ID > " + Crehter.MData.ID + " , occu > " + dmg.AtkTarget.MData.Occupation);
        }
        Crehter.CharacterFaction = Faction.Player;
        // Fixed list index used for every copy.
        Crehter.ListIndex = 888;
        Crehter.PBData = MonPUnit;
        Crehter.MData = MonPUnit.MData;
        byte CellIndex = 0;
        // Takes the first placement hole that is free and passes IsCellCanPut; if none qualifies,
        // CellIndex stays 0 and Tiles[0] is used.
        for (int i = 0; i < StageInfo.Inst.PlayerMonsterPlaceHole.Length; i++)
        {
            if (StageInfo.Inst.Tiles[StageInfo.Inst.PlayerMonsterPlaceHole[i]].IsTaken == false)
            {
                if (Crehter.IsCellCanPut(StageInfo.Inst.Tiles[StageInfo.Inst.PlayerMonsterPlaceHole[i]]) == true)
                {
                    CellIndex = StageInfo.Inst.PlayerMonsterPlaceHole[i];
                    break;
                }
            }
        }
        // Cell is assigned before Init so Init marks it taken and positions the model. Init also
        // applies the saved item bonus, because the copy is Player faction.
        Crehter.Cell = StageInfo.Inst.Tiles[CellIndex];
        Crehter.Init(MonPUnit);
        //數值計算
        int level = UI017_Talent.Inst.GetSlimeSkillLevel(0);
        // Talent levels 1 to 5 scale attack and HP by 0.5 to 0.7. Any other level leaves both
        // factors at 0, so the values below become 0.
        float AtkLow = 0;
        float HpLow = 0;
        if (level == 1)
        {
            AtkLow = 0.5f;
            HpLow = 0.5f;
        }
        else if (level == 2)
        {
            AtkLow = 0.55f;
            HpLow = 0.55f;
        }
        else if (level == 3)
        {
            AtkLow = 0.6f;
            HpLow = 0.6f;
        }
        else if (level == 4)
        {
            AtkLow = 0.65f;
            HpLow = 0.65f;
        }
        else if (level == 5)
        {
            AtkLow = 0.7f;
            HpLow = 0.7f;
        }
        // Rounded after Init's bonuses: attack 150 at level 3 becomes RoundToInt(90) = 90, and
        // Hp_cur and Hp_max are reset to the scaled base.
        Crehter.TotalyAtk = Mathf.RoundToInt(Crehter.TotalyAtk * AtkLow);
        Crehter.Hp_base = Mathf.RoundToInt(Crehter.Hp_base * HpLow);
        Crehter.Hp_cur = Crehter.Hp_base;
        Crehter.Hp_max = Crehter.Hp_base;

        Crehter.cell.IsTaken = true;
        Crehter.SetCharacterToHole();
        Crehter.ShowParticle();
        Crehter.PlayAnim("attack");
        // The placement tween is added to the Animator's object, using the shared from, to,
        // duration and curve without the local offset that PutIntoStage adds.
        TweenPosition tPos = Crehter.transform.GetComponentInChildren<Animator>().gameObject.AddComponent<TweenPosition>();
        tPos.from = BattleMain.Inst.MonPlaceTween.from;
        tPos.to = BattleMain.Inst.MonPlaceTween.to;
        tPos.duration = BattleMain.Inst.MonPlaceTween.duration;
        tPos.animationCurve = BattleMain.Inst.MonPlaceTween.animationCurve;
        tPos.PlayForward();

        // Marks the copy as a shadow so DieProcess closes the slime copy UI; DelRound is stored as
        // its lifetime in rounds.
        Crehter.ShadowLastRound = DelRound;
        Crehter.IsShadow = true;
        StageInfo.Inst.Players.Add(Crehter);

        UI003_Battle.Inst.OpneSlimeCopyBuff();

        float DelayTime = GetAnimClipTime(dmg.skillData.HitAnim);
        // Mathf.Clamp(x, 1, x) returns 1 for x below 1 and x otherwise, so the end event waits at
        // least one second.
        DelayTime = Mathf.Clamp(DelayTime, 1, DelayTime);
        CorutineInstance.Inst.TimeWaitEventStart(null, DelayTime,
            dmg.DmgEndEvent);
    }

    /// <summary>
    /// IsGet selects the success or failure sequence; both hide the unit and fire dmg.DmgEndEvent
    /// after 2.3 s.
    /// </summary>
    public virtual void OnCatch(DmgUnit dmg, bool IsGet)
    {
        StartCoroutine(PlayCatch(dmg, IsGet));
    }

    private IEnumerator PlayCatch(DmgUnit dmg, bool IsGet)
    {
        if (IsGet == true)
        {
            FXMotion fx;
            fx = ParticlePool.Inst.LoadParticle((ushort)9545);
            if (fx)
            {
                fx.transform.position = this.transform.position;
                fx.gameObject.SetActive(true);
                fx.GetComponent<DestroySelf>().SetSwitch(DestroySelf.SwitchSelf.PlayOnce);
            }
            // The unit hides half a second after the particle starts.
            yield return new WaitForSeconds(0.5f);
            this.gameObject.SetActive(false);
            // Success records the catch and kills the unit through ShowSuccessCatch. Both timers
            // share the 2.3 s delay, so their order depends on the timer helper.
            CorutineInstance.Inst.TimeWaitEventStart(null, 2.3f, ShowSuccessCatch);
            CorutineInstance.Inst.TimeWaitEventStart(null, 2.3f, dmg.DmgEndEvent);
        }
        else
        {
            FXMotion fx;
            fx = ParticlePool.Inst.LoadParticle((ushort)9546);
            if (fx)
            {
                fx.transform.position = this.transform.position;
                fx.gameObject.SetActive(true);
                fx.GetComponent<DestroySelf>().SetSwitch(DestroySelf.SwitchSelf.PlayOnce);
            }
            yield return new WaitForSeconds(0.5f);
            // On failure the unit also hides, and ShowFaultCatch makes it visible again after 2.3
            // s.
            this.gameObject.SetActive(false);
            CorutineInstance.Inst.TimeWaitEventStart(null, 2.3f, dmg.DmgEndEvent);
            CorutineInstance.Inst.TimeWaitEventStart(null, 2.3f, ShowFaultCatch);
        }
    }

    /// <summary>
    /// 收服成功
    /// </summary>
    private void ShowSuccessCatch()
    {
        // Passes the dmg field (the last DmgUnit this unit cast) to OnKilled, not the catch's own
        // DmgUnit.
        BattleMain.Inst.CatchMonID = this.MData.ID;
        this.OnKilled(dmg);
        this.DieProcess();
    }

    /// <summary>
    /// 收服失敗
    /// </summary>
    private void ShowFaultCatch()
    {
        gameObject.SetActive(true);
    }

    /// <summary>
    /// dmg must be non-null; later lines read dmg.skillData unconditionally. Modifiers apply in
    /// order: attacker bonus, defensive percentages (unless IsIgnoreDeffence), occupation
    /// advantage, multi-hit, then flat DefenceValue per hit.
    /// </summary>
    public virtual void OnHit(DmgUnit dmg, bool IsIgnoreDeffence = false)
    {
        int value = dmg.value;

        //受反擊狀態的buff, 反擊
        if (dmg != null && dmg.OriTarget != null)
        {
            // A counter buff on the attacker triggers only when attacker and target are in
            // different factions.
            if (dmg.OriTarget.GetBuffInBody(BuffType.Number7) != null
            && dmg.OriTarget.CharacterFaction != this.CharacterFaction)
            {
                dmg.OriTarget.GetBuffInBody(BuffType.Number7).Excute(BuffInfo.EffectExcuMovement.OnGetAttacting);
            }
        }
        // 防禦狀態加成
        if (this.GetBuffInBody(BuffType.Rage) != null)
        {
            this.GetBuffInBody(BuffType.Rage).Excute(BuffInfo.EffectExcuMovement.OnGetAttacting);
        }
        // Attacker's Number26 adds ParmC percent, truncated: 100 with ParmC 30 gives 130.
        if (dmg != null && dmg.OriTarget != null && dmg.OriTarget.GetBuffInBody(BuffType.Number26) != null)
        {
            value = value + (int)(value * ((float)dmg.OriTarget.GetBuffInBody(BuffType.Number26).effData.ParmC / 100.0f));
            dmg.OriTarget.ToCheckAbilityTip(true);
        }
        if (this.GetBuffInBody(BuffType.Number18) != null)
        {
            this.GetBuffInBody(BuffType.Number18).Excute(BuffInfo.EffectExcuMovement.OnGetAttacting);
            ToCheckAbilityTip(true);
        }

        if (!IsIgnoreDeffence)
        {
            if (this.GetBuffInBody(BuffType.Shell) != null)
            {
                // Shell, Protect and Number29 each remove a rounded ParmB percent of the running
                // value, so they compound: 100 with Shell 20 and Protect 10 gives 80, then 72.
                value = value - (int)Mathf.RoundToInt(value * ((float)this.GetBuffInBody(BuffType.Shell).effData.ParmB / 100.0f));
            }

            if (this.GetBuffInBody(BuffType.Protect) != null)
            {
                value = value - (int)Mathf.RoundToInt(value * ((float)this.GetBuffInBody(BuffType.Protect).effData.ParmB / 100.0f));
            }
            if (this.GetBuffInBody(BuffType.Number29) != null)
            {
                value = value - (int)Mathf.RoundToInt(value * ((float)this.GetBuffInBody(BuffType.Number29).effData.ParmB / 100.0f));
            }
            // Number16 and Number28 add their percentages together before one truncated reduction:
            // 20 + 10 on 100 gives 70.
            if (this.GetBuffInBody(BuffType.Number16) != null)
            {
                int ReduceValue = (int)this.GetBuffInBody(BuffType.Number16).effData.ParmB;
                if (this.GetBuffInBody(BuffType.Number28) != null)
                {
                    ReduceValue = ReduceValue + (int)this.GetBuffInBody(BuffType.Number28).effData.ParmB;
                    value = value - (int)((float)value * ((float)ReduceValue / 100.0f));
                }
                else
                {
                    value = value - (int)((float)value * ((float)ReduceValue / 100.0f));
                }

            }
        }

        // Occupation advantage adds 50%, truncated: 72 becomes 108.
        if (dmg != null && dmg.OriTarget != null && CheckAimCanOpen(dmg.OriTarget) == true)
        {
            value = value + (int)(value * 0.5f);
        }

        // Effect kind 1052 sends ParmA percent of the current value back at the attacker using
        // skill ParmB.
        EffectsData effD = DataTableManager.GetEffectsData(dmg.skillData.Effect1);
        if (effD != null && effD.Kind == 1052)
        {
            SkillData sData = DataTableManager.GetSkillData(effD.ParmB);
            DmgUnit bonusDmg = new DmgUnit(sData);
            bonusDmg.value = Mathf.RoundToInt(value * ((float)effD.ParmA / 100.0f));
            bonusDmg.AtkTarget = dmg.OriTarget;
            bonusDmg.ExcuteEffects(sData.Effect1, dmg.OriTarget);
        }
        EffectsData effD2 = DataTableManager.GetEffectsData(dmg.skillData.Effect1);
        // Effect kind 1005 applies skill ParmB's buff to the attacker.
        if (effD2 != null && effD2.Kind == 1005)
        {
            SkillData sData = DataTableManager.GetSkillData(effD2.ParmB);
            DmgUnit buffDmg = new DmgUnit(sData);
            buffDmg.ExcuteBuff(dmg.OriTarget, dmg.OriTarget);
        }

        //先預設為1次。
        int blood = value;
        int Total = 0;
        // Default is one hit; the damage number for each extra hit appears 0.6 s after the
        // previous one.
        int HitCount = 1;

        EffectsData effD3 = DataTableManager.GetEffectsData(dmg.skillData.Effect1);
        if (effD3 != null && effD3.Kind == 1009)
        {
            // Random.Range(1, 100) with ints gives 1–99: 1–40 is one hit, 41–80 two hits, and
            // 81–99 three.
            int temp = UnityEngine.Random.Range(1, 100);
            if (temp <= 40)
            {
                HitCount = 1;
            }
            else if (temp > 40 && temp <= 80)
            {
                HitCount = 2;
            }
            else
            {
                HitCount = 3;
            }
        }

        if (dmg != null && dmg.OriTarget != null && dmg.OriTarget.GetBuffInBody(BuffType.Number24) != null)
        {
            BuffInfo effD4 = dmg.OriTarget.GetBuffInBody(BuffType.Number24);
            if (effD4 != null)
            {
                int temp = UnityEngine.Random.Range(1, 100);
                // Number24 on the attacker doubles the hit count when ParmB is at least the roll,
                // so ParmB 25 succeeds on rolls 1–25.
                if (effD4.effData.ParmB >= temp)
                {
                    dmg.OriTarget.ToCheckAbilityTip(true);
                    //2連擊
                    HitCount = (int)(HitCount * 2);
                }
            }
        }

        for (int i = 0; i < HitCount; i++)
        {
            blood = value;

            // Flat defence applies per hit with a floor of 1: value 108 with DefenceValue 8 gives
            // 100 per hit, so two hits total 200.
            blood = blood - DefenceValue;
            if (blood < 1)
                blood = 1;

            if (dmg.IsCri == true)
            {
                StartCoroutine(MutilBloodDamage(i * 0.6f, blood, true));
            }
            else
            {
                StartCoroutine(MutilBloodDamage(i * 0.6f, blood, false));
            }

            Total = Total + blood;
        }
        if (Total < 1)
            Total = 1;
        value = Total;

        // Debug skill mode shows numbers but never lowers HP.
        if (!DrameniaDebug.Inst.SkillDebug)
        {
            if (Hp_cur - value <= 0)
            {
                Hp_cur = 0;
            }
            else
            {
                Hp_cur = Hp_cur - value;
            }
        }

        if (CharacterFaction == Faction.Player)
        {
            // A player SlimeUnit updates its dedicated HP display; other allies refresh their info
            // panel.
            if (this is SlimeUnit)
            {
                UI003_Battle.Inst.SetSlimeHp(Hp_cur);
                UI003_Battle.Inst.OpenSlimeHpLabelAnim(false, "1");
            }
            else
            {
                UI003_Battle.Inst.SetCharacterInfo(this);
            }
        }
        else if (CharacterFaction == Faction.Enemy)
        {
            if (GameMain.Inst.BattleType == EnumState.enumBattleType.WorldBoss)
            {
                // World boss damage accumulates per hit. A kill sets the total to the boss battle
                // HP instead.
                if (Hp_cur == 0)
                {
                    BattleMain.Inst.WorldBossLossHp = GameMain.Inst.WorldBossData.bossBattleHp;
                }
                else
                {
                    BattleMain.Inst.WorldBossLossHp += value;
                }
            }
            UI003_Battle.Inst.SetEnemyInfo(this);
        }

        if (dmg.displayData != null && dmg.displayData.HitPar != 0)
        {
            FXMotion fx;
            fx = ParticlePool.Inst.LoadParticle(dmg.displayData.HitPar);

            if (fx)
            {
                fx.transform.position = this.transform.position;
                fx.gameObject.SetActive(true);
                fx.GetComponent<DestroySelf>().SetSwitch(DestroySelf.SwitchSelf.PlayOnce);
            }
        }
        // On death the end event fires after 0.1 s and the kill runs 0.01 s later, so the caster's
        // SkillDelCount drops before DieProcess.
        if (GetHP() <= 0)
        {
            float DelTime = 0.1f;
            CorutineInstance.Inst.TimeWaitEventStart(null, DelTime, dmg.DmgEndEvent);
            StartCoroutine(WaitForDead(DelTime + 0.01f, dmg));
        }
        else
        {
            // Number25 shows its ability tip once HP falls to ParmB percent or less: 30 of 100 HP
            // meets ParmB 30.
            if (this.GetBuffInBody(BuffType.Number25) != null)
            {
                BuffInfo buff = this.GetBuffInBody(BuffType.Number25);
                float current = (float)this.GetHP() / (float)this.GetMaxHP();
                if (current <= (float)buff.effData.ParmB / 100.0f)
                {
                    this.ToCheckAbilityTip(true);
                }
            }
            // A surviving target ends the damage after its hit clip's length; GetAnimClipTime
            // returns 0 for an unknown clip, which ends it at once.
            float AnimWaitTime = GetAnimClipTime(dmg.skillData.HitAnim);
            CorutineInstance.Inst.TimeWaitEventStart(null, AnimWaitTime,
                dmg.DmgEndEvent);
        }
    }

    /// <summary>
    /// Runs OnKilled before DieProcess, so the attacker's on-kill buffs trigger while this unit
    /// still has its buffs and cell.
    /// </summary>
    private IEnumerator WaitForDead(float WaitTime, DmgUnit _dmg)
    {
        yield return new WaitForSeconds(WaitTime);
        OnKilled(_dmg);
        DieProcess();
    }

    /// <summary>
    /// Shows one damage number after sec seconds, using style ColorB for a critical hit and ColorR
    /// otherwise.
    /// </summary>
    IEnumerator MutilBloodDamage(float sec, int blood, bool IsCri = false)
    {
        yield return new WaitForSeconds(sec);
        if (IsCri == true)
        {
            UI003_Battle.Inst.damagePool.ShowDamageUI(transform, blood, DamageUIPool.DmgUIStyle.ColorB);
        }
        else
        {
            UI003_Battle.Inst.damagePool.ShowDamageUI(transform, blood, DamageUIPool.DmgUIStyle.ColorR);
        }
    }

    /// <summary>
    /// Triggers the attacker's Number6 and Number19 buffs with the OnKilled movement; a null dmg or
    /// attacker is skipped.
    /// </summary>
    public virtual void OnKilled(DmgUnit dmg)
    {
        if (dmg != null && dmg.OriTarget != null)
        {
            if (dmg.OriTarget.GetBuffInBody(BuffType.Number6) != null)
            {
                dmg.OriTarget.GetBuffInBody(BuffType.Number6).Excute(BuffInfo.EffectExcuMovement.OnKilled);
            }
            if (dmg.OriTarget.GetBuffInBody(BuffType.Number19) != null)
            {
                dmg.OriTarget.GetBuffInBody(BuffType.Number19).Excute(BuffInfo.EffectExcuMovement.OnKilled);
            }
        }
    }

    /// <summary>
    /// Applies the buff from the skill's Status effect. Immunities end the damage unit at once;
    /// otherwise completion is left to the new buff's BuffStartEndEvent, which calls the source's
    /// BuffEnd.
    /// </summary>
    public virtual void OnBuff(CharacterUnit source, DmgUnit _dmg)
    {
        EffectsData eff = DataTableManager.GetEffectsData(_dmg.skillData.Status);

        // Number8 grants immunity only to the effect kind stored in NatureBuff's ParmB;
        // GetBuffInBody can return NatureBuff itself for this check.
        if (this.GetBuffInBody(BuffType.Number8) != null
            && this.NatureBuff.effData.ParmB == eff.Kind)
        {
            Debug.Log(" buff Kind : " + eff.Kind + " 免疫");
            this.ToCheckAbilityTip(true);

            // The end event is called directly, so it must be non-null here.
            _dmg.DmgEndEvent();
            return;
        }

        // inspect has no mass
        if (this.GetBuffInBody(BuffType.Number20) != null)
        {
            int pd = (int)this.GetBuffInBody(BuffType.Number20).effData.ParmB;
            // Number20 blocks every effect flagged ParmE 1.
            if (eff.ParmE == 1)
            {
                Debug.Log(" 免疫所有負面buff ");
                this.ToCheckAbilityTip(true);

                _dmg.DmgEndEvent();
                return;
            }
        }

        if (eff.ParmE == 1) // bad
        {
            // Only the first existing bad buff is ended before the new one is added.
            BuffInfo buff = GetBadBuff();
            if (buff != null)
            {
                buff.End();
            }

            BuffInfo info = new BuffInfo(_dmg.skillData.Status);
            // Linking the buff's end event to the source's BuffEnd ties it to the caster's
            // SkillDelCount.
            info.BuffStartEndEvent = source.BuffEnd;
            info.Owner = this;
            info.Source = source;

            info.Start();
            BuffInfoList.Add(info);
        }
        else if (eff.ParmE == 0) // good
        {
            // FindAll is used only for its side effect: every buff of the same kind is ended and
            // the returned empty list is discarded. Any ParmE other than 0 or 1 adds nothing.
            BuffInfoList.FindAll(
                delegate (BuffInfo x)
                {
                    if (x.effData.Kind == eff.Kind)
                    {
                        x.End();
                    }
                    return false;
                });

            BuffInfo info = new BuffInfo(_dmg.skillData.Status);
            info.BuffStartEndEvent = source.BuffEnd;
            info.Owner = this;
            info.Source = source;

            info.Start();
            BuffInfoList.Add(info);
        }

        // The hit particle appears at _dmg.AtkTarget rather than at this unit.
        if (_dmg.displayData != null)
        {
            FXMotion fx;
            fx = ParticlePool.Inst.LoadParticle(_dmg.displayData.HitPar);

            if (fx)
            {
                fx.transform.position = _dmg.AtkTarget.transform.position;
                fx.gameObject.SetActive(true);
                fx.GetComponent<DestroySelf>().SetSwitch(DestroySelf.SwitchSelf.PlayOnce);
            }
        }
        if (CharacterFaction == Faction.Enemy)
        {
            UI003_Battle.Inst.SetEnemyInfo(this);
        }
        else
        {
            UI003_Battle.Inst.SetCharacterInfo(this);
        }

    }

    /// <summary>
    /// Same rules as the DmgUnit overload, without an end event, particle or UI refresh.
    /// </summary>
    public virtual void OnBuff(CharacterUnit source, SkillData sData)
    {
        EffectsData eff = DataTableManager.GetEffectsData(sData.Status);

        if (this.GetBuffInBody(BuffType.Number8) != null
            && this.NatureBuff.effData.ParmB == eff.Kind)
        {
            Debug.Log(" buff Kind : " + eff.Kind + " 免疫");
            this.ToCheckAbilityTip(true);
            return;
        }

        // inspect has no mass
        if (this.GetBuffInBody(BuffType.Number20) != null)
        {
            int pd = (int)this.GetBuffInBody(BuffType.Number20).effData.ParmB;
            if (eff.ParmE == 1)
            {
                Debug.Log(" 免疫所有負面buff ");
                this.ToCheckAbilityTip(true);
                return;
            }
        }

        if (eff.ParmE == 1) // bad
        {
            BuffInfo buff = GetBadBuff();
            if (buff != null)
            {
                buff.End();
            }

            BuffInfo info = new BuffInfo(sData.Status);
            info.BuffStartEndEvent = source.BuffEnd;
            info.Owner = this;
            info.Source = source;

            info.Start();
            BuffInfoList.Add(info);
        }
        else if (eff.ParmE == 0) // good
        {
            BuffInfoList.FindAll(
                delegate (BuffInfo x)
                {
                    if (x.effData.Kind == eff.Kind)
                    {
                        x.End();
                    }
                    return false;
                });

            BuffInfo info = new BuffInfo(sData.Status);
            info.BuffStartEndEvent = source.BuffEnd;
            info.Owner = this;
            info.Source = source;

            info.Start();
            BuffInfoList.Add(info);
        }
    }

    // called on : last hp turn to death
    public virtual void DieProcess()
    {
        // Sets HP to 0 regardless of the earlier value.
        SoundManager.Inst.PlayAudio("Sound/Audio/Dead");
        Hp_cur = 0;

        // Number15 damages every adjacent enemy-faction unit for ParmB percent of this unit's
        // Hp_max, using skill ParmC: Hp_max 300 with ParmB 30 deals 90.
        if (this.GetBuffInBody(BuffType.Number15) != null
            && this.Cell != null)
        {
            // Neighbours are looked up in a fresh list copied from StageInfo's tiles.
            List<HexCell> nCell = this.Cell.GetNeighbours(new List<HexCell>(StageInfo.Inst.Tiles));
            BuffInfo buff = this.GetBuffInBody(BuffType.Number15);
            for (int i = 0; i < nCell.Count; i++)
            {
                if (nCell[i] != null && nCell[i].IsTaken == true)
                {
                    CharacterUnit tTarget = nCell[i].GetCellCharacter();
                    if (tTarget.CharacterFaction != this.CharacterFaction)
                    {
                        SkillData skData = DataTableManager.GetSkillData(buff.effData.ParmC);
                        DmgUnit nDmg = new DmgUnit(skData);
                        nDmg.AtkTarget = tTarget;
                        nDmg.OriTarget = this;
                        nDmg.value = (int)(this.Hp_max * ((float)buff.effData.ParmB / 100.0f));
                        nDmg.ExcuteEffects(skData.Effect1, nDmg.AtkTarget);
                        nDmg.PlayFX(1054);
                        ToCheckAbilityTip(true);
                    }
                }
            }
        }

        // A dying shadow copy closes the slime copy UI that OnCopy opened.
        if (IsShadow == true)
        {
            UI003_Battle.Inst.CoseSlimeCopyBuff();
        }

        //移除buff
        RemoveBuffs(this.BuffInfoList);

        //消化血條
        if (CharacterFaction == Faction.Player)
        {
            UI003_Battle.Inst.SetCharacterInfo(this);
        }
        else if (CharacterFaction == Faction.Enemy)
        {
            UI003_Battle.Inst.SetEnemyInfo(this);
        }

        //怪物careter從角色隊列消除
        if (CharacterFaction == Faction.Player)
        {
            // A player SlimeUnit stays in the player list after death; every other unit is removed
            // from its faction list.
            if (!(this is SlimeUnit))
            {
                StageInfo.Inst.RemovePlayer(this);
            }
        }
        else if (CharacterFaction == Faction.Enemy)
        {
            StageInfo.Inst.RemoveEnemy(this);
        }
        // The innate buff ends last, after the listed buffs are removed.
        NatureBuff.End();
    }

    public virtual void ReBirth(int value)
    {
        Debug.LogWarning(ee);
    }

    /// <summary>
    /// 移除Debuff 與 其表像
    /// </summary>
    /// <param name="dmg"></param>
    /// <param name="buffs"></param>
    public virtual void OnDeBuff(DmgUnit dmg, List<BuffInfo> buffs)
    {
        // Removes the given buffs, then ends the damage unit after the hit clip's length.
        if (dmg.displayData != null && dmg.displayData.HitPar != 0)
        {
            FXMotion fx;
            fx = ParticlePool.Inst.LoadParticle(dmg.displayData.HitPar);

            if (fx)
            {
                fx.transform.position = this.transform.position;
                fx.gameObject.SetActive(true);
                fx.GetComponent<DestroySelf>().SetSwitch(DestroySelf.SwitchSelf.PlayOnce);
            }
        }
        RemoveBuffs(buffs);

        PlayAnim(dmg.skillData.HitAnim);
        CorutineInstance.Inst.TimeWaitEventStart(null, GetAnimClipTime(dmg.skillData.HitAnim), dmg.DmgEndEvent);
    }

    /// <summary>
    /// 移除多個Debuff 與 其表像
    /// </summary>
    /// <param name="info"></param>
    public virtual void RemoveBuffs(List<BuffInfo> info)
    {
        // The count is read once, and the entry at index 0 is ended that many times. This works
        // only if each End takes that buff out of the list.
        if (info == null)
        {
            print("移除多個 buff 的 info is null !");
            return;
        }
        int total = info.Count;
        for (int i = 0; i < total; i++)
        {
            info[0].End();
        }
    }

    /// <summary>
    /// 移除單一Debuff 與 其表像
    /// </summary>
    /// <param name="info"></param>
    public virtual bool RemoveBuff(BuffInfo info)
    {
        // Returns false for null or for a buff not in the list; only enemies refresh their info
        // panel after a removal.
        if (info != null)
        {
            if (BuffInfoList.Contains(info))
            {
                bool IsRemove = BuffInfoList.Remove(info);
                if (IsRemove == true)
                {
                    if (CharacterFaction == Faction.Enemy)
                    {
                        UI003_Battle.Inst.SetEnemyInfo(this);
                    }
                }
                else
                {
                    Debug.Log("移除buff有錯 : " + IsRemove);
                }
                return IsRemove;
            }
            return false;
        }
        else
        {
            print(gameObject.name + " :  要移除的buff是null ");
            return false;
        }
    }

    /// <summary>
    /// 角色位移特效
    /// </summary>
    /// <param name="orgin"></param>
    /// <param name="value"></param>
    public virtual void HitTrans(Transform orgin, int value)
    {
        Debug.LogWarning(ee);
    }

    // 角色速度
    public virtual float GetSpeed()
    {
        Debug.LogWarning(ee);
        return 0;
    }

    public virtual void SetSpeed(int value)
    {
        Debug.LogWarning(ee);
    }

    // 角色命中率
    public virtual float GetHitRate()
    {
        // Miss lowers the base hit rate by ParmB with no floor, so the result can go negative.
        int Cost = this.HitRate;
        if (this.GetBuffInBody(BuffType.Miss) != null)
        {
            Cost -= (int)this.GetBuffInBody(BuffType.Miss).effData.ParmB;
        }
        return (float)Cost;
    }

    // 角色攻擊值
    public virtual int GetAtk()
    {
        // Order: same-race ally percentages on the base, flat buffs, compounding percentage buffs
        // rounded up, terrain, Bravery, then Freeze; the floor is 1. Example: 100 with +20% gives
        // 120, tile class 1 makes it 132, and Freeze 50 gives 66.
        int Cost = this.TotalyAtk;
        if (CharacterFaction == Faction.Player)
        {
            int atkPercent = 100;

            // Number22's ParmB and Number23's ParmC, from every same-race player including this
            // one, add to the percentage when the buff's ParmE is 0.
            for (int i = 0; i < StageInfo.Inst.Players.Count; i++)
            {
                BuffInfo tBuff = StageInfo.Inst.Players[i].GetBuffInBody(BuffType.Number22);
                if (tBuff != null)
                {
                    if (tBuff.effData.ParmE == 0) //second hand
                    {
                        if (this.MData.Race == StageInfo.Inst.Players[i].MData.Race)
                        {
                            atkPercent += (int)tBuff.effData.ParmB;
                        }
                    }
                }
            }
            for (int i = 0; i < StageInfo.Inst.Players.Count; i++)
            {
                BuffInfo tBuff = StageInfo.Inst.Players[i].GetBuffInBody(BuffType.Number23);
                if (tBuff != null)
                {
                    if (tBuff.effData.ParmE == 0) //black hand
                    {
                        if (this.MData.Race == StageInfo.Inst.Players[i].MData.Race)
                        {
                            atkPercent += (int)tBuff.effData.ParmC;
                        }
                    }
                }
            }

            Cost = (int)(((float)atkPercent / 100.0f) * Cost);
        }
        // Flat adjustments: Powerless subtracts ParmB; Number18, Number19, Rage and Faith add
        // their BonusValue.
        if (this.GetBuffInBody(BuffType.Powerless) != null)
        {
            Cost -= (int)this.GetBuffInBody(BuffType.Powerless).effData.ParmB;
        }
        if (GetBuffInBody(BuffType.Number18) != null)
        {
            Cost += GetBuffInBody(BuffType.Number18).BonusValue;
        }
        if (GetBuffInBody(BuffType.Number19) != null)
        {
            Cost = Cost + GetBuffInBody(BuffType.Number19).BonusValue;
        }
        if (GetBuffInBody(BuffType.Rage) != null)
        {
            Cost = Cost + GetBuffInBody(BuffType.Rage).BonusValue;
        }
        if (GetBuffInBody(BuffType.Faith) != null)
        {
            Cost = Cost + GetBuffInBody(BuffType.Faith).BonusValue;
        }
        // Number25 raises attack by ParmC percent, rounded up, while the HP ratio is at or below
        // ParmB percent.
        if (GetBuffInBody(BuffType.Number25) != null)
        {
            BuffInfo buff = GetBuffInBody(BuffType.Number25);
            float current = (float)this.GetHP() / (float)this.GetMaxHP();
            if (current <= (float)buff.effData.ParmB / 100.0f)
            {
                Cost = Cost + Mathf.CeilToInt(Cost * ((float)buff.effData.ParmC / 100.0f));
            }
        }
        if (GetBuffInBody(BuffType.Number30) != null)
        {
            Cost = Cost + Mathf.CeilToInt(Cost * ((float)GetBuffInBody(BuffType.Number30).effData.ParmB / 100.0f));
        }
        // Number0 works only on tile class 1 and Number1 only on tile class 3; tile class 1 also
        // gets the unconditional 10% below.
        if (GetBuffInBody(BuffType.Number0) != null && this.Cell != null
            && this.Cell.TData.TileClass == 1)
        {
            Cost = Cost + Mathf.CeilToInt(Cost * ((float)GetBuffInBody(BuffType.Number0).effData.ParmB / 100.0f));
        }
        if (GetBuffInBody(BuffType.Number1) != null && this.Cell != null
            && this.Cell.TData.TileClass == 3)
        {
            Cost = Cost + Mathf.CeilToInt(Cost * ((float)GetBuffInBody(BuffType.Number1).effData.ParmB / 100.0f));
        }
        // 當介質是高地時，傷害+10%
        if (this.Cell != null
            && this.Cell.TData.TileClass == 1)
        {
            Cost = Cost + Mathf.CeilToInt(Cost * 0.1f);
        }
        // 當介質是神聖時，傷害+10%
        if (this.Cell != null
            && this.Cell.TData.TileClass == 4
            && this.MData.Attribute == 3)
        {
            Cost = Cost + Mathf.CeilToInt(Cost * 0.1f);
        }
        // 當介質是火山時，傷害+10%
        if (this.Cell != null
            && this.Cell.TData.TileClass == 5
            && this.MData.Attribute == 4)
        {
            Cost = Cost + Mathf.CeilToInt(Cost * 0.1f);
        }
        // 攻擊力增益率
        if (this.GetBuffInBody(BuffType.Bravery) != null)
        {
            float value = ((float)this.GetBuffInBody(BuffType.Bravery).effData.ParmB / 100.0f);
            Cost = Cost + Mathf.RoundToInt(Cost * value);
        }

        // 冰凍減益率
        if (this.GetBuffInBody(BuffType.Freeze) != null)
        {
            // Freeze scales attack to ParmB percent rather than subtracting it: 132 with 50 gives
            // 66.
            Cost = Mathf.RoundToInt(Cost * ((float)this.GetBuffInBody(BuffType.Freeze).effData.ParmB / 100.0f));
        }

        // Zero or negative results become 1, so attack is never below 1.
        if (Cost <= 0)
            Cost = 1;
        return Cost;
    }

    public virtual void SetAtk(int value)
    {
    }

    public virtual float GetFleeRate()
    {
        // Number3 adds ParmB to the flee rate; no clamp is applied.
        float Cost = this.FleeRate;
        if (this.GetBuffInBody(BuffType.Number3) != null)
        {
            Cost += (int)this.GetBuffInBody(BuffType.Number3).effData.ParmB;
        }
        return Cost;
    }

    public virtual float GetCriRate()
    {
        // Focus and Number2 add their ParmB; a negative total is raised to 0.
        int Cost = this.CriRate;
        if (this.GetBuffInBody(BuffType.Focus) != null)
        {
            Cost += (int)this.GetBuffInBody(BuffType.Focus).effData.ParmB;
        }
        if (this.GetBuffInBody(BuffType.Number2) != null)
        {
            Cost += (int)this.GetBuffInBody(BuffType.Number2).effData.ParmB;
        }
        if (Cost <= 0)
            Cost = 0;
        return Cost;
    }

    public virtual void SpecBuff(SpecBuffType bType, bool active)
    {
    }

    /// <summary>
    /// Returns the first listed buff whose effect kind equals the enum value, and falls back to
    /// NatureBuff; listed buffs take precedence over the innate one.
    /// </summary>
    public virtual BuffInfo GetBuffInBody(BuffType buff)
    {
        if (this.BuffInfoList != null)
        {
            for (int i = 0; i < this.BuffInfoList.Count; i++)
            {
                if (this.BuffInfoList[i].effData.Kind == (int)buff)
                {
                    return this.BuffInfoList[i];
                }
            }
        }
        if (NatureBuff != null && NatureBuff.effData != null && NatureBuff.effData.Kind == (int)buff)
        {
            return NatureBuff;
        }
        return null;
    }

    public virtual void RegistSkillInfo(int index, SkillData sd)
    {
        Debug.LogWarning(ee);
    }

    /// <summary>
    /// Summons the unit onto a cell: marks it taken, uses up one summon, starts the innate buff,
    /// spends the monster's Cost in action points, then plays the placement effects.
    /// </summary>
    public virtual void PutIntoStage(HexCell cell)
    {
        this.Cell = cell;
        cell.IsTaken = true;

        this.LastSummonCount = this.LastSummonCount - 1;
        // 角色能力傷害加乘初始
        NatureBuff.Start();

        // 扣除契約者的點數
        StageInfo.Inst.APPoint_Cur -= this.MData.Cost;
        // The AP label animation is shown with the cost as text.
        UI003_Battle.Inst.OpenSlimeApLabelAnim(false, this.MData.Cost.ToString());
        if (UI030_NewLession.Inst != null
            && UI030_NewLession.Inst.CurrentLession == "1_5_1"
            && StageInfo.Inst.APPoint_Cur <= 0)
        {
            UI030_NewLession.Inst.Open("1_6");
        }

        SetCharacterToHole();
        ShowParticle();
        PlayAnim("attack");
        // The tween is offset by the model's local position so the drop ends where the model
        // normally sits.
        Vector3 temv = this.transform.GetComponentInChildren<Animator>().transform.localPosition;
        TweenPosition tPos = this.transform.GetComponentInChildren<Animator>().gameObject.AddComponent<TweenPosition>();
        tPos.from = BattleMain.Inst.MonPlaceTween.from + temv;
        tPos.to = BattleMain.Inst.MonPlaceTween.to + temv;
        tPos.duration = BattleMain.Inst.MonPlaceTween.duration;
        tPos.animationCurve = BattleMain.Inst.MonPlaceTween.animationCurve;
        tPos.PlayForward();
        // The summon sound is chosen by the monster's Race value.
        SoundManager.Inst.PlayAudio("Sound/Audio/Monster/" + this.MData.Race);

        // Only the first matching buff of Number31, Number30 and Number29 triggers the tip; all
        // three lead to the same call.
        if (GetBuffInBody(BuffType.Number31) != null)
        {
            ToCheckAbilityTip(true);
        }
        else if (GetBuffInBody(BuffType.Number30) != null)
        {
            ToCheckAbilityTip(true);
        }
        else if (GetBuffInBody(BuffType.Number29) != null)
        {
            ToCheckAbilityTip(true);
        }
    }

    public void ShowParticle()
    {
        // The particle ID is 9900 plus the Attribute, so Attribute 3 loads 9903; ushort addition
        // wraps past 65535.
        ushort paid = 9900;
        paid += this.MData.Attribute;
        FXMotion fx;
        fx = ParticlePool.Inst.LoadParticle(paid);

        if (fx)
        {
            fx.transform.position = this.transform.position;
            fx.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Places the unit on its cell at height 1.4 on tile class 1 and 0.7 otherwise, and activates
    /// it; with no Cell nothing happens.
    /// </summary>
    public virtual void SetCharacterToHole()
    {
        if (this.Cell)
        {
            if (this.Cell.TData.TileClass == 1)
            {
                this.transform.position = new Vector3(this.Cell.transform.position.x, 1.4f, this.Cell.transform.position.z);
                this.gameObject.SetActive(true);
            }
            else
            {
                this.transform.position = new Vector3(this.Cell.transform.position.x, 0.7f, this.Cell.transform.position.z);
                this.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Returns the first listed buff flagged ParmE 1, or null for a null or empty list.
    /// </summary>
    public virtual BuffInfo GetBadBuff()
    {
        if (BuffInfoList == null)
            return null;

        if (BuffInfoList.Count <= 0)
            return null;

        for (int i = 0; i < BuffInfoList.Count; i++)
        {
            if (BuffInfoList[i].effData.ParmE == 1) //black hand
            {
                return BuffInfoList[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Collects this unit's ParmE 0 buffs, plus for players at most one each of Number21, Number22
    /// and Number23 taken from the first same-race carrier.
    /// </summary>
    public virtual List<BuffInfo> GetGoodBuff()
    {
        List<BuffInfo> iBuffInfo = new List<BuffInfo>();
        if (BuffInfoList == null)
            return iBuffInfo;

        for (int i = 0; i < BuffInfoList.Count; i++)
        {
            if (BuffInfoList[i].effData.ParmE == 0) //good
            {
                iBuffInfo.Add(BuffInfoList[i]);
            }
        }
        if (CharacterFaction == Faction.Player)
        {
            for (int i = 0; i < StageInfo.Inst.Players.Count; i++)
            {
                BuffInfo tBuff = StageInfo.Inst.Players[i].GetBuffInBody(BuffType.Number21);
                if (tBuff != null)
                {
                    if (tBuff.effData.ParmE == 0) //first hand
                    {
                        if (this.MData.Race == StageInfo.Inst.Players[i].MData.Race)
                        {
                            iBuffInfo.Add(tBuff);
                            break;
                        }
                    }
                }
            }
            //發送二型buff清單
            for (int i = 0; i < StageInfo.Inst.Players.Count; i++)
            {
                BuffInfo tBuff = StageInfo.Inst.Players[i].GetBuffInBody(BuffType.Number22);
                if (tBuff != null)
                {
                    if (tBuff.effData.ParmE == 0) //second hand
                    {
                        if (this.MData.Race == StageInfo.Inst.Players[i].MData.Race)
                        {
                            iBuffInfo.Add(tBuff);
                            break;
                        }
                    }
                }
            }
            for (int i = 0; i < StageInfo.Inst.Players.Count; i++)
            {
                BuffInfo tBuff = StageInfo.Inst.Players[i].GetBuffInBody(BuffType.Number23);
                if (tBuff != null)
                {
                    if (tBuff.effData.ParmE == 0) //black hand
                    {
                        if (this.MData.Race == StageInfo.Inst.Players[i].MData.Race)
                        {
                            iBuffInfo.Add(tBuff);
                            break;
                        }
                    }
                }
            }
        }
        return iBuffInfo;
    }

    /// <summary>
    /// Kind 500 shows the tip on tile class 1 and 501 on tile class 3; Cell must be set for those
    /// kinds. ForceShowTip shows it regardless.
    /// </summary>
    public void ToCheckAbilityTip(bool ForceShowTip = false)
    {
        bool IsWork = false;
        if (NatureBuff != null)
        {
            if (NatureBuff.effData.Kind == 500)
            {
                if (this.Cell.TData.TileClass == 1)
                {
                    IsWork = true;
                }
            }
            else if (NatureBuff.effData.Kind == 501)
            {
                if (this.Cell.TData.TileClass == 3)
                {
                    IsWork = true;
                }
            }
        }

        if (ForceShowTip == true)
        {
            IsWork = true;
        }

        if (IsWork == true)
        {
            UI003_Battle.Inst.PlayerAbilityTipShow(this);
        }
    }

    /// <summary>
    /// Returns the length of the first controller clip whose name contains clipName, divided by the
    /// current layer-0 state speed: a 1.2 s clip at speed 2 gives 0.6.
    /// </summary>
    public float GetAnimClipTime(string clipName)
    {
        if (clipName == null)
        {
            return 0f;
        }

        AnimationClip[] tAnimClips = this.Anim.runtimeAnimatorController.animationClips;
        for (int i = 0; i < tAnimClips.Length; i++)
        {
            // Substring match, so a short name such as move also matches any longer clip name that
            // contains it.
            if (tAnimClips[i].name.Contains(clipName) == true)
            {
                float tCurAnimSpeed = 1 / this.Anim.GetCurrentAnimatorStateInfo(0).speed;
                return tAnimClips[i].length * tCurAnimSpeed;
            }
        }
        print("name : " + gameObject.name + " ,  沒有取到動畫 : " + clipName);
        return 0f;
    }

    /// <summary>
    /// Faces from Cell toward TargetCell by comparing hex coordinates, then applies the faction's
    /// angle.
    /// </summary>
    public void Turned(HexCell TargetCell)
    {
        float AtkX = TargetCell.coordinates.X;
        float AtkY = TargetCell.coordinates.Y;
        float AtkZ = TargetCell.coordinates.Z;

        // dx > 0, dz = 0 gives rightUp; dx > 0, dz < 0 gives rightDown; dx = 0, dz < 0 gives down;
        // dx < 0, dz = 0 gives leftDown; dx < 0, dz > 0 gives leftUp; dx = 0, dz > 0 gives up.
        if (CharacterFaction == Faction.Player)
        {
            // dz is 0 in this branch, so the test requiring X, Y and Z all to differ fails and
            // rightUp is chosen.
            if (AtkX - this.Cell.coordinates.X > 0 && AtkZ - this.Cell.coordinates.Z == 0)
            {
                if (AtkX != this.Cell.coordinates.X && AtkY != this.Cell.coordinates.Y && AtkZ != this.Cell.coordinates.Z)
                {
                    this.PlayerDirection = CharacterUnit.PlayerForward.forward;
                }
                else
                {
                    this.PlayerDirection = CharacterUnit.PlayerForward.rightUp;
                }
            }
            else if (AtkX - this.Cell.coordinates.X > 0 && AtkZ - this.Cell.coordinates.Z < 0)
            {
                // forward is chosen only when X, Y and Z all differ from the current cell;
                // otherwise rightDown.
                if (AtkX != this.Cell.coordinates.X && AtkY != this.Cell.coordinates.Y && AtkZ != this.Cell.coordinates.Z)
                {
                    this.PlayerDirection = CharacterUnit.PlayerForward.forward;
                }
                else
                {
                    this.PlayerDirection = CharacterUnit.PlayerForward.rightDown;
                }
            }
            else if (AtkX - this.Cell.coordinates.X == 0 && AtkZ - this.Cell.coordinates.Z < 0)
            {
                this.PlayerDirection = CharacterUnit.PlayerForward.down;
            }
            else if (AtkX - this.Cell.coordinates.X < 0 && AtkZ - this.Cell.coordinates.Z == 0)
            {
                this.PlayerDirection = CharacterUnit.PlayerForward.leftDown;
            }
            else if (AtkX - this.Cell.coordinates.X < 0 && AtkZ - this.Cell.coordinates.Z > 0)
            {
                this.PlayerDirection = CharacterUnit.PlayerForward.leftUp;
            }
            else if (AtkX - this.Cell.coordinates.X == 0 && AtkZ - this.Cell.coordinates.Z > 0)
            {
                this.PlayerDirection = CharacterUnit.PlayerForward.up;
            }
            // For players, a target that matches no branch keeps the previous direction.
            SetCharacterForward(new Vector3(0, (int)this.PlayerDirection, 0));
        }
        else if (CharacterFaction == Faction.Enemy)
        {
            if (AtkX - this.Cell.coordinates.X > 0 && AtkZ - this.Cell.coordinates.Z == 0)
            {
                if (AtkX != this.Cell.coordinates.X && AtkY != this.Cell.coordinates.Y && AtkZ != this.Cell.coordinates.Z)
                {
                    this.EnemyDirection = CharacterUnit.EnemyForward.forward;
                }
                else
                {
                    this.EnemyDirection = CharacterUnit.EnemyForward.rightUp;
                }
            }
            else if (AtkX - this.Cell.coordinates.X > 0 && AtkZ - this.Cell.coordinates.Z < 0)
            {
                if (AtkX != this.Cell.coordinates.X && AtkY != this.Cell.coordinates.Y && AtkZ != this.Cell.coordinates.Z)
                {
                    this.EnemyDirection = CharacterUnit.EnemyForward.forward;
                }
                else
                {
                    this.EnemyDirection = CharacterUnit.EnemyForward.rightDown;
                }
            }
            else if (AtkX - this.Cell.coordinates.X == 0 && AtkZ - this.Cell.coordinates.Z < 0)
            {
                this.EnemyDirection = CharacterUnit.EnemyForward.down;
            }
            else if (AtkX - this.Cell.coordinates.X < 0 && AtkZ - this.Cell.coordinates.Z == 0)
            {
                this.EnemyDirection = CharacterUnit.EnemyForward.leftDown;
            }
            else if (AtkX - this.Cell.coordinates.X < 0 && AtkZ - this.Cell.coordinates.Z > 0)
            {
                this.EnemyDirection = CharacterUnit.EnemyForward.leftUp;
            }
            else if (AtkX - this.Cell.coordinates.X == 0 && AtkZ - this.Cell.coordinates.Z > 0)
            {
                this.EnemyDirection = CharacterUnit.EnemyForward.up;
            }
            else
            {
                // Enemies log here and also keep their previous direction.
                print("敵人的方向怎樣都不對");
            }
            SetCharacterForward(new Vector3(0, (int)this.EnemyDirection, 0));
        }
    }

    /// <summary>
    /// 血量設定為初始
    /// </summary>
    public virtual void ResetData()
    {
        // Restores base HP as both cap and current value, then refreshes the player info panel
        // whatever the faction.
        Hp_max = Hp_base;
        Hp_cur = Hp_base;
        UI003_Battle.Inst.SetCharacterInfo(this);
    }

    /// <summary>
    /// Moves mo and invokes evn once the walk ends.
    /// </summary>
    public IEnumerator PlayMove(CharacterUnit mo, List<HexCell> path, HexCell destination, EventDelegate.Callback evn)
    {
        // If Move rejects the request because the path is null, isMoving stays false and evn runs
        // on the next check.
        mo.Move(destination, path);

        // Polls once per frame; StartCoroutine already set isMoving inside Move.
        while (mo.isMoving)
        {
            yield return 0;
        }
        // delegate method(skill monster)
        EventDelegate evnDelegate = new EventDelegate(evn);
        // The callback is wrapped in an EventDelegate and executed once.
        evnDelegate.Execute();
    }

    /// <summary>
    /// Ratio of reported HP to max, computed in double: 150 of 200 gives 0.75. A max of 0 yields
    /// NaN or infinity rather than an exception.
    /// </summary>
    public float GetHpFillAmount()
    {
        return (float)(System.Convert.ToDouble(GetHP()) / System.Convert.ToDouble(GetMaxHP()));
    }

    /// <summary>
    /// Formats current and max HP as current/max, for example 150/200.
    /// </summary>
    public string GetHpString()
    {
        return GetHP().ToString() + "/" + GetMaxHP().ToString();
    }
}
