/*
 * Runs one hexagonal battle board: it builds the tiles and the objects on them, spawns the enemy
 * units, turns each tile click into the next step of the player's turn, and hands the turn between
 * the player and the AI. ClickTile turns a click into a tile index, and ToStartPlayerAction acts
 * on that index according to playerAction. That state moves through none, selectedToAction,
 * skillToSelecting, skillToAction and action, and MoveEnd or AttackEnd brings it back to none.
 * SwitchTurn runs the end-of-side buff and trap coroutines one after the other, refills AP and
 * finishes through ResetRound, which checks for the end of the battle first. InitTile has to run
 * before InitEnemy, because enemy placement reads the cells and tile data in Tiles.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TileClass = HexCell.TileClass;

/// <summary>
/// Board controller reached through the static Inst; the class uses Inst for its own fields in a
/// few places too. Unit lists, AP, the click index and the tile masks are shared state that the
/// input branches, turn coroutines and spawn code all read and rewrite.
/// </summary>
public class StageInfo : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so if more than one StageInfo wakes, the last one to wake is the one
    /// every Inst reference reaches.
    /// </summary>
    public static StageInfo Inst;
    /// <summary>
    /// Board dimensions, read once in Awake to size Tiles. With the defaults the board has 25
    /// slots, and the fixed indices used elsewhere (tile 8, tile 15, the place-hole and spawn
    /// lists, and the disabled slots in InitTile) all fall inside 0 to 24.
    /// </summary>
    public int width = 5;
    public int height = 5;
    /// <summary>
    /// Every object InitCell sets on top of a tile. TrapUnit, WaterUnit and MagmaUnit instances are
    /// added here as well, so they must derive from ObstacleUnit. RoundEndOfTileTrap searches this
    /// list by parentCell to find what damages a unit.
    /// </summary>
    [HideInInspector]
    public List<ObstacleUnit> Obstacles = new List<ObstacleUnit>();
    /// <summary>
    /// Enemy units on the board, filled by InitEnemy or InitWorldBOSSEnemy and shrunk by
    /// RemoveEnemy. An empty list wins the battle in GameEndCheck.
    /// </summary>
    public List<CharacterUnit> Enemys = new List<CharacterUnit>();
    /// <summary>
    /// Read only by GameEndCheck. When no unit here has HP above zero the battle is lost, and an
    /// empty list counts the same way.
    /// </summary>
    public List<CharacterUnit> PlayersInPack = new List<CharacterUnit>();
    /// <summary>
    /// Player units on the board. Placement in ToStartPlayerAction adds to it and RemovePlayer
    /// removes from it. The SlimeUnit in this list decides defeat when its HP reaches zero.
    /// </summary>
    public List<CharacterUnit> Players = new List<CharacterUnit>();
    /// <summary>
    /// Ordered candidate tiles for enemies of occupations 1, 2 and 4, filled in Awake. InitEnemy
    /// takes the first usable entry and removes it, so no two enemies get the same slot from this
    /// list.
    /// </summary>
    public List<byte> WarPlaceTileNumber = new List<byte>();
    /// <summary>
    /// Same tiles as WarPlaceTileNumber in reverse order, used for occupations 3 and 5. The two
    /// lists are separate, so removing a tile from one leaves it in the other.
    /// </summary>
    public List<byte> ArcharPlaceTileNumber = new List<byte>();
    /// <summary>
    /// Tile indices where the player may place a unit. Manual placement, PlaceVectorArrow and the
    /// skills with IDs 20166 to 20171 all check against it.
    /// </summary>
    public byte[] PlayerMonsterPlaceHole = new byte[] { 5, 10, 11, 15, 16, 21, 22 };
    /// <summary>
    /// Replaced with a new empty list by HilightMoveHole each time a unit's move tiles are shown.
    /// </summary>
    private List<HexCell> CurrentMonsterMoveHole = new List<HexCell>();
    /// <summary>
    /// Tiles whose placement arrow PlaceVectorArrow opened. They are kept so ClearAllArrow can
    /// close exactly those tiles and then empty the list.
    /// </summary>
    public List<HexCell> Arrows = new List<HexCell>();
    /// <summary>
    /// Index into Tiles of the last clicked tile. ClickTile writes it and most branches of
    /// ToStartPlayerAction read it, so a call that comes without a new click, such as from MoveEnd
    /// or from placement, acts on the previous click.
    /// </summary>
    private int CurrentClickTileIndex = 99;
    /// <summary>
    /// Starts at 1 and is increased only at the end of the enemy side in SwitchTurn, so one round
    /// is a player turn plus an enemy turn. ResetRound displays it, and GameEndCheck loses the
    /// battle once it is above BattleMaxRound.
    /// </summary>
    public int RoundCounter = 1;

    /// <summary>
    /// Steps of the player's input. ClickTile and ToStartPlayerAction ignore input in action and
    /// roundEnding. Action is set just before a move or a skill starts, so clicks are dropped until
    /// MoveEnd, AttackEnd or StartRound sets none again.
    /// </summary>
    public enum enumPlayerAction
    {
        none,
        placeMonster,
        selectingPlayer,
        selectedToAction,
        skillToSelecting,
        skillToAction,
        action,
        roundEnding
    }

    /// <summary>
    /// Board cells, filled row by row by InitTile through InitCell and allocated in Awake. Every
    /// mask loop in this class walks the whole array, so a null slot left by a missing model would
    /// throw in those loops.
    /// </summary>
    [HideInInspector]
    public HexCell[] Tiles;
    /// <summary>
    /// Current step of the input state machine; which branch of ToStartPlayerAction handles the
    /// next click depends only on this value.
    /// </summary>
    public enumPlayerAction playerAction;
    /// <summary>
    /// Whose side is acting. GameEndingResult sets Ending, after which GameEndCheck returns early,
    /// AttackEnd skips its cleanup and ResetRound skips the round reset.
    /// </summary>
    public TurnEnum BattleTurn;
    /// <summary>
    /// AP cost of one move: 0 while the debug skill switch is on, otherwise 1. The setter is empty,
    /// so an assignment has no effect and the value always comes from the getter.
    /// </summary>
    public int MoveNeedAP
    {
        get
        {
            if (DrameniaDebug.Inst.SkillDebug)
            {
                return 0;
            }

            return 1;
        }
        private set { }
    }
    /// <summary>
    /// AP cost of a basic attack or a skill cast, with the same debug rule and the same empty
    /// setter as MoveNeedAP.
    /// </summary>
    public int AttackNeedAP
    {
        get
        {
            if (DrameniaDebug.Inst.SkillDebug)
            {
                return 0;
            }
            
            return 1;
        }
        private set { }
    }
    /// <summary>
    /// Player AP. Each move or attack spends from APPoint_Cur, SwitchTurn adds 3 per round up to
    /// APPoint_Max, and RemovePlayer adds 1 for each lost unit up to APPoint_Max.
    /// </summary>
    public int APPoint_Cur;
    public int APPoint_Max;

    /// <summary>
    /// Handshake flags between SwitchTurn and the two end-of-side coroutines. SwitchTurn sets a
    /// flag and polls it every frame, and the coroutine clears its own flag when it has finished.
    /// </summary>
    public bool IsRoundendBuffShow;
    public bool IsRoundendTileTrapShow;

    //Instants
    public UITexture GameBg;
    
    /// <summary>
    /// Registers the singleton, allocates the cell array from width and height, and fills the two
    /// enemy spawn lists in opposite orders. The array is only allocated here; InitTile still has
    /// to fill it before any click or spawn reads a cell.
    /// </summary>
    void Awake()
    {
        Inst = this;
        Tiles = new HexCell[height * width];
        WarPlaceTileNumber.Add((byte)13);
        WarPlaceTileNumber.Add((byte)7);
        WarPlaceTileNumber.Add((byte)18);
        WarPlaceTileNumber.Add((byte)2);
        WarPlaceTileNumber.Add((byte)8);
        WarPlaceTileNumber.Add((byte)3);
        WarPlaceTileNumber.Add((byte)14);

        ArcharPlaceTileNumber.Add((byte)14);
        ArcharPlaceTileNumber.Add((byte)3);
        ArcharPlaceTileNumber.Add((byte)8);
        ArcharPlaceTileNumber.Add((byte)2);
        ArcharPlaceTileNumber.Add((byte)18);
        ArcharPlaceTileNumber.Add((byte)7);
        ArcharPlaceTileNumber.Add((byte)13);
        GameBg = transform.Find("UI Root/BattleBg").GetComponent<UITexture>();
    }

    /// <summary>
    /// Refreshes the AP display once. Start runs after the scene's Awake calls, so Inst is already
    /// assigned by then.
    /// </summary>
    void Start()
    {
        UI003_Battle.Inst.ResetAPPoint();
    }

    /// <summary>
    /// Entry point for a board click. It converts the world hit point into a tile index, stores it
    /// and runs one step of the input state machine. Clicks during the enemy turn, while an action
    /// plays or at round end are dropped before the index is stored.
    /// </summary>
    public void ClickTile(Vector3 position)
    {
        if (BattleTurn != TurnEnum.Player || playerAction == enumPlayerAction.roundEnding || playerAction == enumPlayerAction.action)
        {
            return;
        }

        // InverseTransformPoint removes the board's own position, rotation and scale, so the hex
        // math works in the same local space that InitCell used to place the cells.
        position = transform.InverseTransformPoint(position);
        HexCoordinates coordinates = HexCoordinates.FromPosition(position);
        // Row-major index with half a row added back per two rows, using integer division. For X =
        // 1 and Z = 3 on a width of 5 that is 1 + 15 + 1 = 17.
        int index = coordinates.X + coordinates.Z * width + coordinates.Z / 2;
        CurrentClickTileIndex = index;
        
        ToStartPlayerAction();
    }

    /// <summary>
    /// Advances the player's input state machine by one step, using CurrentClickTileIndex as the
    /// clicked tile. The cell parameter is read only by the selectingPlayer branch; every other
    /// branch overwrites it or ignores it. The guard repeats the one in ClickTile because MoveEnd
    /// and placement call this method directly.
    /// </summary>
    public void ToStartPlayerAction(HexCell cell = null)
    {
        if (BattleTurn != TurnEnum.Player || playerAction == enumPlayerAction.roundEnding || playerAction == enumPlayerAction.action)
        {
            return;
        }
        
        // Nothing is selected yet. Only a click on one of the player's own units does anything; an
        // empty tile or an enemy leaves the state at none.
        if (playerAction == enumPlayerAction.none)
        {
            cell = Tiles[CurrentClickTileIndex];
            CharacterUnit u = Players.Find(x => x.Cell == cell);
            if (u != null)
            {
                // A SlimeUnit gets its skill panel but no move or attack highlight. Its select
                // mask goes on the fixed tile 15, not on the clicked tile.
                if (u is SlimeUnit)
                {
                    //新手教學
                    if (UI030_NewLession.Inst != null && UI030_NewLession.Inst.CurrentLession == "1_3")
                    {
                        return;
                    }
                    
                    // Old arrows and masks are cleared first so only the slime's selection stays
                    // visible.
                    ClearAllArrow();
                    ClearAllTips();
                    UI003_Battle.Inst.OpenMonsterSkills(u);
                    BattleMain.Inst.CurrentSelectMonsterUID = u.PBData.Ability.UID;
                    playerAction = enumPlayerAction.selectedToAction;
                    UI003_Battle.Inst.CloseUnderCharacterHint();
                    Tiles[15].ShowSelectMask();
                }
                else
                {
                    //可攻擊 不可移動
                    if (!u.IsCanMove && u.IsCanAttack)
                    {
                        // A unit that may attack but not move is still selected when no enemy is
                        // in its range. It only gets the alert, and the selection below goes
                        // ahead.
                        List<CharacterUnit> tgetCanAtkts = new List<CharacterUnit>();
                        tgetCanAtkts = u.SearchCanAttackInRange();
                        tgetCanAtkts = tgetCanAtkts.FindAll(x =>
                        {
                            if (x.CharacterFaction == Faction.Enemy)
                            {
                                return true;
                            }

                            return false;
                        });
                        
                        if (tgetCanAtkts.Count <= 0)
                        {
                            UI003_Battle.Inst.ShowAlertMessage(DataTableManager.GetTableString(50261));
                        }
                    }

                    // Highlights the move and attack tiles, opens the unit's skills, stores its
                    // UID as the current selection and moves the state to selectedToAction.
                    MoveAndAtkShow(u);
                    UI003_Battle.Inst.HilightSelectCharacterIcon(u);
                    UI003_Battle.Inst.OpenMonsterSkills(u);
                    BattleMain.Inst.CurrentSelectMonsterUID = u.PBData.Ability.UID;
                    playerAction = enumPlayerAction.selectedToAction;
                    UI003_Battle.Inst.CloseUnderCharacterHint();
                    
                    //新手教學
                    if (UI030_NewLession.Inst != null && UI030_NewLession.Inst.CurrentLession == "1_3_1")
                    {
                        // Reaching this selection during lesson step 1_3_1 closes that step and
                        // opens 1_4.
                        UI030_NewLession.Inst.NewLession1_3_1Close();
                        UI030_NewLession.Inst.Open("1_4");
                    }
                }
            }
        }
        else if (playerAction == enumPlayerAction.placeMonster)
        {
            // A roster unit is waiting to be placed. An occupied tile either cancels placement or
            // switches to the player unit standing there; a free tile tries to place the chosen
            // unit.
            cell = Tiles[CurrentClickTileIndex];
            if (cell.IsTaken)
            {
                CharacterUnit u = cell.GetCellCharacter();
                // IsTaken can be true while GetCellCharacter returns null. That click cancels
                // placement the same way as a click on an enemy.
                if (u == null || u.CharacterFaction == Faction.Enemy)
                {
                    playerAction = enumPlayerAction.none;
                    BattleMain.Inst.CurrentSelectMonsterUID = 0;
                    ClearAllArrow();
                    ClearAllTips();
                    UI003_Battle.Inst.OpenUnderCharacterHint();
                }
                else if (u.CharacterFaction == Faction.Player)
                {
                    // Clicking one of the player's own units instead selects it, with the same
                    // slime and non-slime split as the none branch.
                    if (u is SlimeUnit)
                    {
                        ClearAllArrow();
                        ClearAllTips();
                        UI003_Battle.Inst.OpenMonsterSkills(u);
                        BattleMain.Inst.CurrentSelectMonsterUID = u.PBData.Ability.UID;
                        playerAction = enumPlayerAction.selectedToAction;
                    }
                    else
                    {
                        
                        //可攻擊 不可移動
                        if (!u.IsCanMove && u.IsCanAttack)
                        {
                            List<CharacterUnit> tgetCanAtkts = new List<CharacterUnit>();
                            tgetCanAtkts = u.SearchCanAttackInRange();
                            tgetCanAtkts = tgetCanAtkts.FindAll(x =>
                            {
                                if (x.CharacterFaction == Faction.Enemy)
                                {
                                    return true;
                                }

                                return false;
                            });
                            if (tgetCanAtkts.Count <= 0)
                            {
                                UI003_Battle.Inst.ShowAlertMessage(DataTableManager.GetTableString(50261));
                            }
                        }
                        
                        MoveAndAtkShow(u);
                        UI003_Battle.Inst.HilightSelectCharacterIcon(u);
                        UI003_Battle.Inst.OpenMonsterSkills(u);
                        BattleMain.Inst.CurrentSelectMonsterUID = u.PBData.Ability.UID;
                        playerAction = enumPlayerAction.selectedToAction;    
                    }
                }
            }
            else
            {
                //體力不夠
                if (APPoint_Cur < BattleMain.Inst.CurrentSelectMon.MData.Cost)
                {
                    UI003_Battle.Inst.ShowAlertMessage(DataTableManager.GetTableString(50132));
                    return;
                }
                //cell 是否可放置
                if (!BattleMain.Inst.CurrentSelectMon.IsCellCanPut(cell))
                {
                    //新手教學
                    if (UI030_NewLession.Inst != null && UI030_NewLession.Inst.CurrentLession == "1_2")
                    {
                        return;
                    }
                    UI003_Battle.Inst.ShowAlertMessage(DataTableManager.GetTableString(50133));
                    return;
                }

                //cell是否為玩家可放置位置
                bool isCanPut = false;
                for (int i = 0; i < Tiles.Length; i++)
                {
                    if (Tiles[i] == cell)
                    {
                        for (int j = 0; j < PlayerMonsterPlaceHole.Length; j++)
                        {
                            if (PlayerMonsterPlaceHole[j] == i)
                            {
                                isCanPut = true;
                                break;
                            }
                        }
                    }

                    if (isCanPut)
                    {
                        break;
                    }
                }
                
                // Debug mode skips only the place-hole limit. The AP and IsCellCanPut checks above
                // still apply.
                if (DrameniaDebug.Inst.SkillDebug)
                {
                    isCanPut = true;
                }

                if (!isCanPut)
                {
                    //新手教學
                    if (UI030_NewLession.Inst != null && UI030_NewLession.Inst.CurrentLession == "1_2")
                    {
                        return;
                    }
                    
                    UI003_Battle.Inst.ShowAlertMessage(DataTableManager.GetTableString(50133));
                    return;
                }

                // The unit joins Players, then PutIntoStage sets it on the clicked cell. The UI
                // and tip refreshes and the cleared selection follow.
                Players.Add(BattleMain.Inst.CurrentSelectMon);
                //新手教學
                if (UI030_NewLession.Inst != null && UI030_NewLession.Inst.CurrentLession == "1_2")
                {
                    // In lesson step 1_2 the lesson keeps a reference to the placed unit before
                    // the step advances to 1_3 below.
                    UI030_NewLession.Inst.MonsterUnit = BattleMain.Inst.CurrentSelectMon;
                }

                BattleMain.Inst.CurrentSelectMon.PutIntoStage(cell);
                UI003_Battle.Inst.ResetAPPoint();
                UI003_Battle.Inst.SetCharacterInfo(BattleMain.Inst.CurrentSelectMon);
                UI003_Battle.Inst.CloseUnderCharacterHint();
                BattleMain.Inst.CurrentSelectMon.ToCheckAbilityTip(false);
                BattleMain.Inst.CurrentSelectMonsterUID = 0;
                ClearAllArrow();
                ClearAllTips();
                
                //新手教學
                if (UI030_NewLession.Inst != null && UI030_NewLession.Inst.CurrentLession == "1_2")
                {
                    UI030_NewLession.Inst.Open("1_3");
                    UI030_NewLession.Inst.CurrentLession = "1_3";
                }
                
                // Re-enters with the same click index while playerAction is still placeMonster.
                // The tile just used goes through this branch again, and the result depends on
                // what PutIntoStage left on that cell.
                ToStartPlayerAction();
            }
        }
        else if (playerAction == enumPlayerAction.selectingPlayer)
        {
            // A caller may pass the cell directly; the clicked tile is used only when the cell is
            // null.
            if (cell == null)
            {
                cell = Tiles[CurrentClickTileIndex];
            }

            //獲得單位
            List<CharacterUnit> characters = new List<CharacterUnit>();
            characters.AddRange(Players);
            characters.AddRange(Enemys);
            CharacterUnit u = characters.Find(x => x.Cell == cell);
            SelectPlayerAction(u);
        }
        else if (playerAction == enumPlayerAction.selectedToAction)
        {
            //移動 點擊到可移動位置 且不在攻擊-使用技能 狀態
            cell = Tiles[CurrentClickTileIndex];
            // On an occupied tile, the character there decides the outcome: no character cancels,
            // a player unit is reselected, and an enemy is attacked by the current selection.
            if (cell.IsTaken)
            {
                CharacterUnit TileMon = cell.GetCellCharacter();
                
                if (TileMon == null)
                {
                    playerAction = enumPlayerAction.none;
                    BattleMain.Inst.CurrentSelectMonsterUID = 0;
                    ClearAllArrow();
                    ClearAllTips();
                    UI003_Battle.Inst.OpenUnderCharacterHint();
                }
                //點的是玩家 改選玩家
                else if (TileMon.CharacterFaction == Faction.Player)
                {
                    // Reselecting a slime behaves as in the none branch and puts the select mask
                    // on tile 15.
                    if (TileMon is SlimeUnit)
                    {
                        ClearAllArrow();
                        ClearAllTips();
                        UI003_Battle.Inst.OpenMonsterSkills(TileMon);
                        BattleMain.Inst.CurrentSelectMonsterUID = TileMon.PBData.Ability.UID;
                        playerAction = enumPlayerAction.selectedToAction;
                        Tiles[15].ShowSelectMask();
                    }
                    else
                    {
                        //可攻擊 不可移動
                        if (!TileMon.IsCanMove && TileMon.IsCanAttack)
                        {
                            // Unlike the none branch, an immobile unit with no enemy in range
                            // returns right after the alert. The icon selection and the lesson
                            // step below are then skipped.
                            List<CharacterUnit> tgetCanAtkts = new List<CharacterUnit>();
                            tgetCanAtkts = TileMon.SearchCanAttackInRange();
                            tgetCanAtkts = tgetCanAtkts.FindAll(x =>
                            {
                                if (x.CharacterFaction == Faction.Enemy)
                                {
                                    return true;
                                }

                                return false;
                            });
                            if (tgetCanAtkts.Count <= 0)
                            {
                                MoveAndAtkShow(TileMon);
                                playerAction = enumPlayerAction.selectedToAction;
                                BattleMain.Inst.CurrentSelectMonsterUID = TileMon.PBData.Ability.UID;
                                UI003_Battle.Inst.ShowAlertMessage(DataTableManager.GetTableString(50261));
                                return;
                            }
                        }
                        
                        MoveAndAtkShow(TileMon);
                        playerAction = enumPlayerAction.selectedToAction;
                        // This path uses SelectCharacterIcon rather than
                        // HilightSelectCharacterIcon.
                        UI003_Battle.Inst.SelectCharacterIcon(TileMon);
                        
                        //新手教學
                        if (UI030_NewLession.Inst != null && UI030_NewLession.Inst.CurrentLession == "1_3_1")
                        {
                            UI030_NewLession.Inst.NewLession1_3_1Close();
                            UI030_NewLession.Inst.Open("1_4");
                        }
                    }
                }
                //點的是敵人
                else if (TileMon.CharacterFaction == Faction.Enemy)
                {
                    // An attack needs AttackNeedAP. When AP is short, the alert appears and the
                    // turn button effect opens, and nothing else changes.
                    if (APPoint_Cur < AttackNeedAP)
                    {
                        UI003_Battle.Inst.ShowAlertMessage(DataTableManager.GetTableString(50100));
                        UI003_Battle.Inst.OpenTurnBtnEffect();
                        return;
                    }
                    
                    // A selected SlimeUnit has no basic attack, so the click is ignored without a
                    // message.
                    if (BattleMain.Inst.CurrentSelectMon != null && BattleMain.Inst.CurrentSelectMon is SlimeUnit)
                    {
                        return;
                    }
                        
                    if (BattleMain.Inst.CurrentSelectMon != null && BattleMain.Inst.CurrentSelectMon.IsCanAttack)
                    {
                        List<CharacterUnit> tgetCanAtkts = BattleMain.Inst.CurrentSelectMon.SearchCanAttackInRange();
                        // The target must be among the units SearchCanAttackInRange returns. Find
                        // yields a Unity object, and the if tests that one was found.
                        if (tgetCanAtkts.Find(x => x.Cell == TileMon.Cell))
                        {
                            List<CharacterUnit> ckeckList = new List<CharacterUnit>();
                            ckeckList.Add(TileMon);

                            // The state becomes action before OnSkillShot, so clicks made during
                            // the attack are ignored. AttackEnd is handed to OnSkillShot, and it
                            // sets none again. The basic attack is the unit's first skill,
                            // Skills[0], and AP is deducted after the shot has started.
                            playerAction = enumPlayerAction.action;
                            BattleMain.Inst.CurrentSelectMon.OnSkillShot(ckeckList, BattleMain.Inst.CurrentSelectMon.Skills[0].skillData,AttackEnd);

                            ResetAllTileHole();
                            APPoint_Cur -= AttackNeedAP;
                            UI003_Battle.Inst.OpenSlimeApLabelAnim(false, AttackNeedAP.ToString());
                            UI003_Battle.Inst.ResetAPPoint();
                            UI003_Battle.Inst.OpenMonsterSkills(null);
                        }
                        else
                        {
                            print("準備攻擊 但目標有問題 : " + TileMon.Cell);
                        }
                    }
                }
            }
            else
            {
                // A free tile is a move target only if the selected unit can move and the tile is
                // among its move holes. Anything else cancels the selection.
                if (BattleMain.Inst.CurrentSelectMon != null && BattleMain.Inst.CurrentSelectMon.IsCanMove && CheckHoleCanMove(cell))
                {
                    //體力不夠
                    if (APPoint_Cur < MoveNeedAP)
                    {
                        UI003_Battle.Inst.ShowAlertMessage(DataTableManager.GetTableString(50100));
                        UI003_Battle.Inst.OpenTurnBtnEffect();
                        return;
                    }


                    // FindPath gets a new list holding the same cells, so changes it makes to the
                    // list do not touch the Tiles array. When it returns null, nothing is spent
                    // and the state stays selectedToAction.
                    List<HexCell> path = BattleMain.Inst.CurrentSelectMon.FindPath(new List<HexCell>(Tiles), cell);
                    if (path == null)
                    {
                        print("玩家 巡路失敗 ");
                    }
                    else
                    {
                        // The walk runs as a coroutine owned by this component, and MoveEnd is
                        // passed in to finish it. The state, AP and IsThisRoundMoved all change
                        // right away, not when the walk ends.
                        StartCoroutine(BattleMain.Inst.CurrentSelectMon.PlayMove(BattleMain.Inst.CurrentSelectMon, path, cell,MoveEnd));

                        playerAction = enumPlayerAction.action;
                        ClearAllArrow();
                        ClearAllTips();
                        UI003_Battle.Inst.OpenMonsterSkills(null);

                        ResetAllTileHole();
                        APPoint_Cur -= MoveNeedAP;
                        UI003_Battle.Inst.OpenSlimeApLabelAnim(false, AttackNeedAP.ToString());
                        UI003_Battle.Inst.ResetAPPoint();
                        BattleMain.Inst.CurrentSelectMon.IsThisRoundMoved = true;
                        //新手教學
                        if (UI030_NewLession.Inst != null && UI030_NewLession.Inst.CurrentLession == "1_5_1" && Inst.APPoint_Cur <= 0)
                        {
                            UI030_NewLession.Inst.Open("1_6");
                        }
                        UI003_Battle.Inst.CloseUnderCharacterHint();
                    }
                }
                //取消
                else
                {
                    // Clicking anywhere without a valid move or target clears the selection and
                    // its skill panel and restores the under-character hint.
                    playerAction = enumPlayerAction.none;
                    BattleMain.Inst.CurrentSelectMonsterUID = 0;
                    ClearAllArrow();
                    ClearAllTips();
                    UI003_Battle.Inst.OpenMonsterSkills(null);
                    UI003_Battle.Inst.OpenUnderCharacterHint();
                }
            }
        }
        else if (playerAction == enumPlayerAction.skillToSelecting)
        {
            //特殊的變態妖魔技能需分開處理
            SkillData skillInfo = DataTableManager.GetSkillData(BattleMain.Inst.CurrentSelectSkillID);

            //強制回復技能 規範起手攻擊
            if (BattleMain.Inst.CurrentSelectSkillID == 70064)
            {
                // Skill 70064 is cast on the caster alone, only when IsCanAttack is true, and
                // costs AttackNeedAP like an attack.
                if (BattleMain.Inst.CurrentSelectMon.IsCanAttack)
                {
                    if (APPoint_Cur < AttackNeedAP)
                    {
                        UI003_Battle.Inst.ShowAlertMessage(DataTableManager.GetTableString(50100));
                        UI003_Battle.Inst.OpenTurnBtnEffect();
                    }
                    else
                    {
                        ResetAllTileHole();
                        ClearAllArrow();
                        ClearAllTips();
                        List<CharacterUnit> skillList = new List<CharacterUnit>();
                        skillList.Add(BattleMain.Inst.CurrentSelectMon);
                        playerAction = enumPlayerAction.action;

                        // When the caster carries the Number28 buff, its ability tip is shown
                        // before the cast.
                        if (BattleMain.Inst.CurrentSelectMon.GetBuffInBody(BuffType.Number28) != null)
                        {
                            BattleMain.Inst.CurrentSelectMon.ToCheckAbilityTip(true);
                        }

                        BattleMain.Inst.CurrentSelectMon.OnSkillShot(skillList, skillInfo, AttackEnd);

                        APPoint_Cur -= AttackNeedAP;
                        UI003_Battle.Inst.OpenSlimeApLabelAnim(false, AttackNeedAP.ToString());
                        //新手教學
                        if (UI030_NewLession.Inst != null && UI030_NewLession.Inst.CurrentLession == "1_5_1" && Inst.APPoint_Cur <= 0)
                        {
                            UI030_NewLession.Inst.Open("1_6");
                        }

                        UI003_Battle.Inst.ResetAPPoint();
                        UI003_Battle.Inst.OpenMonsterSkills(null);
                        UI003_Battle.Inst.CloseUnderCharacterHint();
                    }
                }
                else
                {
                    UI003_Battle.Inst.ShowAlertMessage(DataTableManager.GetTableString(50263));
                }
            }
            //全域技能處理
            else if (skillInfo != null && skillInfo.TargetFor == 7)
            {
                if (APPoint_Cur < AttackNeedAP)
                {
                    UI003_Battle.Inst.ShowAlertMessage(DataTableManager.GetTableString(50100));
                    UI003_Battle.Inst.OpenTurnBtnEffect();
                }
                else
                {
                    ResetAllTileHole();
                    ClearAllArrow();
                    ClearAllTips();
                    List<CharacterUnit> skillList = new List<CharacterUnit>();
                    skillList.Add(BattleMain.Inst.CurrentSelectMon);
                    playerAction = enumPlayerAction.action;
                    (BattleMain.Inst.CurrentSelectMon as SlimeUnit).OnSkillShotWorld(skillInfo, AttackEnd);
                    APPoint_Cur -= AttackNeedAP;
                    UI003_Battle.Inst.OpenSlimeApLabelAnim(false, AttackNeedAP.ToString());
                    UI003_Battle.Inst.ResetAPPoint();
                    UI003_Battle.Inst.CloseUnderCharacterHint();
                }
            }
            //常規技能 第一技能維持可自由移動
            else if ((BattleMain.Inst.CurrentSelectSkillID == BattleMain.Inst.CurrentSelectMon.Skills[0].skillData.ID) && !(BattleMain.Inst.CurrentSelectMon is SlimeUnit))
            {
                // Re-runs SelectPlayerAction on the current unit, which redraws its move and
                // attack tiles and sets selectedToAction, so the first skill acts like the basic
                // attack.
                SelectPlayerAction(BattleMain.Inst.CurrentSelectMon);

            }
            else
            {
                //可找到攻擊目標
                if (CheckSkillHaveTarget(BattleMain.Inst.CurrentSelectMon, skillInfo))
                {
                    ResetAllTileHole();
                    ClearAllArrow();
                    ClearAllTips();
                    HilightSkillHole(BattleMain.Inst.CurrentSelectMon, skillInfo);
                    UI003_Battle.Inst.HilightSelectCharacterIcon(BattleMain.Inst.CurrentSelectMon);
                    playerAction = enumPlayerAction.skillToAction;
                    UI003_Battle.Inst.CloseUnderCharacterHint();
                }
                else
                {
                    playerAction = enumPlayerAction.selectedToAction;
                    UI003_Battle.Inst.ShowAlertMessage(DataTableManager.GetTableString(50262));
                    UI003_Battle.Inst.CloseUnderCharacterHint();
                }
            }
        }
        else if (playerAction == enumPlayerAction.skillToAction)
        {
            // Resolves the click after a skill's targets were highlighted, and returns early if
            // the unit or skill selection has been cleared.
            if (BattleMain.Inst.CurrentSelectMon == null || BattleMain.Inst.CurrentSelectSkillID == 0)
            {
                return;
            }
            //發現點到沒打到東西
            if (!Tiles[CurrentClickTileIndex].IsTaken)
            {
                playerAction = enumPlayerAction.none;
                BattleMain.Inst.CurrentSelectMonsterUID = 0;
                BattleMain.Inst.CurrentSelectSkillID = 0;
                UI003_Battle.Inst.OpenMonsterSkills(null);
                ClearAllArrow();
                ClearAllTips();
                UI003_Battle.Inst.OpenUnderCharacterHint();
            }
            else if (BattleMain.Inst.CurrentSelectSkillID == 70064)
            {
                UI003_Battle.Inst.CloseUnderCharacterHint();
            }
            else
            {
                //可攻擊的設定
                List<CharacterUnit> checkTargets = BattleMain.Inst.CurrentSelectMon.SearchCanAttackInRange();
                List<CharacterUnit> skillList = new List<CharacterUnit>();
                SkillData skillInfo = DataTableManager.GetSkillData(BattleMain.Inst.CurrentSelectSkillID);

                cell = Tiles[CurrentClickTileIndex];

                // Skill 70000 skips target building and the messages, so a click with it does
                // nothing here. CheckSkillHaveTarget and HilightSkillHole also return false for
                // it.
                if (skillInfo.ID != 70000)
                {
                    //對自己
                    if (skillInfo.TargetFor == 3)
                    {
                        // TargetFor 3 targets the caster alone, wherever the click landed on an
                        // occupied tile.
                        if (BattleMain.Inst.CurrentSelectMon)
                        {
                            skillList.Add(BattleMain.Inst.CurrentSelectMon);
                        }
                    }
                    //對敵人範圍
                    else if (skillInfo.TargetFor == 1)
                    {
                        // TargetFor 1 takes only the enemy standing on the clicked tile, and only
                        // when that enemy is in range.
                        CharacterUnit getMon = checkTargets.Find(x =>
                        {
                            if (x.Cell == cell && x.CharacterFaction == Faction.Enemy)
                            {
                                return true;
                            }

                            return false;
                        });
                        if (getMon)
                        {
                            skillList.Add(getMon);    
                        }
                    }
                    //對敵人全體
                    else if (skillInfo.TargetFor == 5)
                    {
                        // TargetFor 5: clicking any enemy, in range or not, selects every enemy;
                        // clicking anything else leaves byeMons empty. byeMons then refers to
                        // Enemys itself and is only read.
                        CharacterUnit getMon = cell.GetCellCharacter();
                        List<CharacterUnit> byeMons = new List<CharacterUnit>();
                        if (getMon != null && getMon.CharacterFaction == Faction.Enemy)
                        {
                            byeMons = Enemys;
                        }

                        for (int i = 0; i < byeMons.Count; i++)
                        {
                            if (byeMons[i] != null)
                            {
                                skillList.Add(byeMons[i]);
                            }
                        }
                    }
                    //對夥伴範圍
                    else if (skillInfo.TargetFor == 2)
                    {
                        // TargetFor 2: the caster is added to the in-range list so it can target
                        // itself; otherwise the clicked tile must hold a non-slime player unit in
                        // range.
                        checkTargets.Add(BattleMain.Inst.CurrentSelectMon);
                        CharacterUnit getMon = checkTargets.Find(x =>
                        {
                            if (x.Cell == cell && x.CharacterFaction == Faction.Player && !(x is SlimeUnit))
                            {
                                return true;
                            }

                            return false;
                        });
                        if (getMon)
                        {
                            skillList.Add(getMon);
                        }
                    }
                    //對夥伴全體
                    else if (skillInfo.TargetFor == 4)
                    {
                        CharacterUnit getMon = cell.GetCellCharacter();
                        List<CharacterUnit> byeMons = new List<CharacterUnit>();
                        // TargetFor 4: clicking a non-slime player unit selects every non-slime
                        // player on the board, regardless of range.
                        if (getMon != null && getMon.CharacterFaction == Faction.Player && !(getMon is SlimeUnit))
                        {
                            byeMons = Players.FindAll(x =>
                            {
                                return !(x is SlimeUnit);
                            });

                            for (int i = 0; i < byeMons.Count; i++)
                            {
                                if (byeMons[i] != null)
                                {
                                    skillList.Add(byeMons[i]);
                                }
                            }
                        }
                    }
                    //可攻擊範圍
                    else if (skillInfo.TargetFor == 6)
                    {
                        // TargetFor 6: clicking any character selects every unit in range, of
                        // either side.
                        CharacterUnit getMon = cell.GetCellCharacter();
                        if (getMon != null)
                        {
                            for (int i = 0; i < checkTargets.Count; i++)
                            {
                                if (checkTargets[i] != null)
                                {
                                    skillList.Add(checkTargets[i]);    
                                }
                            }
                        }
                    }
                    //對全域友方敵人全體
                    else if (skillInfo.TargetFor == 8)
                    {
                        // TargetFor 8 takes the unit on the clicked tile when it is in range, of
                        // the caster's own faction and not on the caster's cell.
                        CharacterUnit getMon = checkTargets.Find(x =>
                        {
                            if (x.Cell == cell && x.CharacterFaction == BattleMain.Inst.CurrentSelectMon.CharacterFaction && BattleMain.Inst.CurrentSelectMon.Cell != x.Cell)
                            {
                                return true;
                            }

                            return false;
                        });
                        if (getMon)
                        {
                            skillList.Add(getMon);    
                        }
                    }

                    if (skillList.Count > 0)
                    {
                        
                        // The AP check runs only after a target was found, so a click with no
                        // valid target never shows the AP alert.
                        if (APPoint_Cur < AttackNeedAP)
                        {
                            UI003_Battle.Inst.ShowAlertMessage(DataTableManager.GetTableString(50100));
                            UI003_Battle.Inst.OpenTurnBtnEffect();
                        }
                        else if(skillInfo.ID >= 20166 && skillInfo.ID <= 20171)
                        {
                            // Skills 20166 to 20171 also need a free place-hole tile where the
                            // first target could be put. If every listed hole is taken or refused
                            // by IsCellCanPut, the alert is shown and no AP is spent.
                            bool isCanPut = false;
                            for (int i = 0; i < PlayerMonsterPlaceHole.Length; i++)
                            {
                                if (Tiles[PlayerMonsterPlaceHole[i]].IsTaken)
                                {
                                    continue;
                                }

                                if (skillList[0].IsCellCanPut(Tiles[PlayerMonsterPlaceHole[i]]))
                                {
                                    isCanPut = true;
                                    break;
                                }
                            }

                            if (isCanPut)
                            {
                                ClearAllArrow();
                                ClearAllTips();
                                UI003_Battle.Inst.HilightSelectCharacterIcon(null);
                                UI003_Battle.Inst.OpenMonsterSkills(null);
                                UI003_Battle.Inst.ResetSelectCharacterIcon();
                                playerAction = enumPlayerAction.action;

                                BattleMain.Inst.CurrentSelectMon.OnSkillShot(skillList, skillInfo, AttackEnd);

                                APPoint_Cur -= AttackNeedAP;
                                UI003_Battle.Inst.OpenSlimeApLabelAnim(false, AttackNeedAP.ToString());
                                UI003_Battle.Inst.ResetAPPoint();
                                UI003_Battle.Inst.OpenMonsterSkills(null);
                                UI003_Battle.Inst.CloseUnderCharacterHint();
                            }
                            else
                            {
                                UI003_Battle.Inst.ShowAlertMessage(DataTableManager.GetTableString(50230));
                            }
                        }
                        else
                        {
                            ClearAllArrow();
                            ClearAllTips();
                            UI003_Battle.Inst.HilightSelectCharacterIcon(null);
                            UI003_Battle.Inst.OpenMonsterSkills(null);
                            UI003_Battle.Inst.ResetSelectCharacterIcon();
                            playerAction = enumPlayerAction.action;

                            // Same cast sequence as the guarded one above: the state becomes
                            // action before OnSkillShot, and AP is deducted after it.
                            BattleMain.Inst.CurrentSelectMon.OnSkillShot(skillList, skillInfo, AttackEnd);

                            APPoint_Cur -= AttackNeedAP;
                            UI003_Battle.Inst.OpenSlimeApLabelAnim(false, AttackNeedAP.ToString());
                            UI003_Battle.Inst.ResetAPPoint();
                            UI003_Battle.Inst.OpenMonsterSkills(null);
                            UI003_Battle.Inst.CloseUnderCharacterHint();
                        }
                    }
                    else
                    {
                        // The message depends on the target rule. TargetFor 1 and 5 share one
                        // message and 2 and 4 share another, and a value with no branch here, such
                        // as 7, shows nothing.
                        if (skillInfo.TargetFor == 3)
                        {
                            UI003_Battle.Inst.ShowAlertMessage(DataTableManager.GetTableString(50264));
                        }
                        else if (skillInfo.TargetFor == 1)
                        {
                            UI003_Battle.Inst.ShowAlertMessage(DataTableManager.GetTableString(50265));
                        }
                        else if (skillInfo.TargetFor == 5)
                        {
                            UI003_Battle.Inst.ShowAlertMessage(DataTableManager.GetTableString(50265));
                        }
                        else if (skillInfo.TargetFor == 2)
                        {
                            UI003_Battle.Inst.ShowAlertMessage(DataTableManager.GetTableString(50266));
                        }
                        else if (skillInfo.TargetFor == 4)
                        {
                            UI003_Battle.Inst.ShowAlertMessage(DataTableManager.GetTableString(50266));
                        }
                        else if (skillInfo.TargetFor == 6)
                        {
                            UI003_Battle.Inst.ShowAlertMessage(DataTableManager.GetTableString(50267));
                        }
                        else if (skillInfo.TargetFor == 8)
                        {
                            UI003_Battle.Inst.ShowAlertMessage(DataTableManager.GetTableString(50268));
                        }
                    }
                }
            }
        }
    }

    public void SelectPlayerAction(CharacterUnit SelectUnit)
    {
        //位置上有生物
        if (SelectUnit != null)
        {
            //是玩家
            if (SelectUnit.CharacterFaction == Faction.Player)
            {
                MoveAndAtkShow(SelectUnit);
                UI003_Battle.Inst.HilightSelectCharacterIcon(SelectUnit);
                UI003_Battle.Inst.OpenMonsterSkills(SelectUnit);
                BattleMain.Inst.CurrentSelectMonsterUID = SelectUnit.PBData.Ability.UID;
                playerAction = enumPlayerAction.selectedToAction;
            }
        }
    }

    private bool CheckHoleCanMove(HexCell cell)
    {
        // Asks the selected unit for its reachable tiles and tests whether the given cell is among
        // them by comparing all three hex coordinates, not object identity. A null or empty hole
        // list means no move.
        List<HexCell> holes = BattleMain.Inst.CurrentSelectMon.GetMoveHoles(new List<HexCell>(Tiles));
        if (holes != null && holes.Count > 0)
        {
            HexCell c = holes.Find(x => x.coordinates.X == cell.coordinates.X && x.coordinates.Y == cell.coordinates.Y && x.coordinates.Z == cell.coordinates.Z);
            if (c != null)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// 顯示移動區 + 攻擊區
    /// </summary>
    /// <param name="unit"></param>
    private void MoveAndAtkShow(CharacterUnit unit)
    {
        // Redraws every tile mask for one selected unit, and the order matters. Move tiles are
        // marked first. Attack-area tiles take the Atk mask only where enumMaskType is still None,
        // so move tiles keep theirs. The cannot-attack tiles drawn last switch to Gray whatever
        // they showed before.
        ClearAllArrow();
        ClearAllTips();

        //自己位置顯示
        for (int i = 0; i < Tiles.Length; i++)
        {
            // The unit's own tile is found by matching ListIndex and Player faction, not by
            // reference, and gets the select mask.
            CharacterUnit u = Tiles[i].GetCellCharacter();
            if (u != null && u.ListIndex == unit.ListIndex && u.CharacterFaction == Faction.Player)
            {
                Tiles[i].ShowSelectMask();
            }
        }

        //可移動
        if (unit.IsCanMove)
        {
            HilightMoveHole(unit);
        }

        //可攻擊
        if (unit.IsCanAttack)
        {
            List<CharacterUnit> tgetCanAtkts = new List<CharacterUnit>();
            tgetCanAtkts = unit.SearchCanAttackInRange();
            tgetCanAtkts = tgetCanAtkts.FindAll(x =>
            {
                if (x.CharacterFaction == Faction.Enemy)
                {
                    return true;
                }

                return false;
            });

            //顯示目標
            if (tgetCanAtkts != null && tgetCanAtkts.Count > 0)
            {
                HilightAttackHole(unit);    
            }

            //顯示可攻擊範圍
            List<HexCell> attackArea = new List<HexCell>();
            attackArea = unit.GetAttackHoles(new List<HexCell>(Tiles));
            if (attackArea != null && attackArea.Count > 0)
            {
                for (int i = 0; i < attackArea.Count; i++)
                {
                    if (attackArea[i].enumMaskType == HexCell.TileMaskOpenType.None)
                    {
                        if (attackArea[i].AtkTileMask)
                        {
                            attackArea[i].CloseMoveMask();
                            attackArea[i].CloseSkillMask();
                            attackArea[i].CloseNoneMask();
                            attackArea[i].ShowAtkMask();
                            attackArea[i].enumMaskType = HexCell.TileMaskOpenType.Atk;    
                        }
                    }
                }
            }

            //顯示射線不可擊範圍
            List<HexCell> cantAttackArea = new List<HexCell>();
            // Tiles in range that the unit still cannot hit are shown gray; only tiles that have a
            // NoneHexMask object are changed.
            cantAttackArea = unit.GetCannotAttackHoles(new List<HexCell>(Tiles));
            if (cantAttackArea != null && cantAttackArea.Count > 0)
            {
                for (int i = 0; i < cantAttackArea.Count; i++)
                {
                    if (cantAttackArea[i].NoneHexMask)
                    {
                        cantAttackArea[i].CloseMoveMask();
                        cantAttackArea[i].CloseSkillMask();
                        cantAttackArea[i].ShowNoneMask();
                        cantAttackArea[i].CloseAtkMask();
                        cantAttackArea[i].enumMaskType = HexCell.TileMaskOpenType.Gray;    
                    }
                }
            }
        }
    }

    public void MoveEnd()
    {
        // Finishes a walk. It returns the state to none, refreshes the unit's info and ability
        // tip, clears the selection and highlights, then calls ToStartPlayerAction. That call runs
        // the none branch on the last click index, the destination tile, so the unit is selected
        // again if its Cell is now that tile.
        playerAction = enumPlayerAction.none;
        UI003_Battle.Inst.SetCharacterInfo(BattleMain.Inst.CurrentSelectMon);
        BattleMain.Inst.CurrentSelectMon.ToCheckAbilityTip(false);
        BattleMain.Inst.CurrentSelectMonsterUID = 0;
        UI003_Battle.Inst.OpenMonsterSkills(null);
        ClearAllArrow();
        ClearAllTips();
        ToStartPlayerAction();
    }

    public IEnumerator SwitchTurn()
    {
        // Closes the current side's turn, then grants AP and RoundStart nature buffs to the side
        // that moves next. Each flag is set to true before its coroutine starts. RoundEndOfBuff
        // can finish without yielding and clear the flag inside StartCoroutine, and setting it
        // afterwards would keep the wait loop running forever.
        if (BattleTurn == TurnEnum.Player)
        {
            //換人結束計算 Buff
            IsRoundendBuffShow = true;
            StartCoroutine(RoundEndOfBuff());
            while (IsRoundendBuffShow)
            {
                yield return 0;
            }
            
            //換人結束計算 地板陷阱
            IsRoundendTileTrapShow = true;
            StartCoroutine(RoundEndOfTileTrap());
            while (IsRoundendTileTrapShow)
            {
                yield return 0;
            }
            
            // AI AP rises by 3 but not above 6: 2 becomes 5, and any value of 3 or more becomes 6.
            if (AIPlayer.Inst.APPoint_Cur >= 3)
            {
                AIPlayer.Inst.APPoint_Cur = 6;
            }
            else
            {
                AIPlayer.Inst.APPoint_Cur += 3;
            }

            // Enemy nature buffs with real effect data run their RoundStart effect as the enemy
            // turn begins.
            for (int i = 0; i < Enemys.Count; i++)
            {
                if (Enemys[i].NatureBuff.effData != null && Enemys[i].NatureBuff.effData.ID != 0)
                {
                    Enemys[i].NatureBuff.Excute(BuffInfo.EffectExcuMovement.RoundStart);
                }
            }
        }

        else if (BattleTurn == TurnEnum.Enemy)
        {
            //換人結束計算 Buff
            IsRoundendBuffShow = true;
            StartCoroutine(RoundEndOfBuff());
            while (IsRoundendBuffShow)
            {
                yield return 0;
            }
            
            //換人結束計算 地板陷阱
            IsRoundendTileTrapShow = true;
            StartCoroutine(RoundEndOfTileTrap());
            while (IsRoundendTileTrapShow)
            {
                yield return 0;
            }
            
            //休息時 分身狀態處理
            for (int i = 0; i < Players.Count; i++)
            {
                // Each shadow unit on the player's side loses one remaining round per enemy turn,
                // and the UI shows the new count.
                if (Players[i].IsShadow)
                {
                    Players[i].ShadowLastRound--;
                    UI003_Battle.Inst.SetCopyRoundText(Players[i].ShadowLastRound.ToString());
                }
            }

            // Player AP rises by 3 up to APPoint_Max, and the label shows what was actually added.
            // With 4 of 6 it shows 2 and AP becomes 6; with 1 of 6 it shows 3 and AP becomes 4; at
            // the cap no label appears.
            if (APPoint_Cur + 3 >= APPoint_Max)
            {
                if (APPoint_Max - APPoint_Cur > 0)
                {
                    UI003_Battle.Inst.OpenSlimeApLabelAnim(true, (APPoint_Max - APPoint_Cur).ToString());
                }

                APPoint_Cur = APPoint_Max;
            }
            else
            {
                APPoint_Cur += 3;
                UI003_Battle.Inst.OpenSlimeApLabelAnim(true, 3.ToString());
            }

            for (int i = 0; i < Players.Count; i++)
            {
                if (Players[i].NatureBuff.effData != null && Players[i].NatureBuff.effData.ID != 0)
                {
                    Players[i].NatureBuff.Excute(BuffInfo.EffectExcuMovement.RoundStart);
                }
            }

            UI003_Battle.Inst.ResetAPPoint();
            // The round only counts up here, after the enemy side, and before ResetRound shows it.
            RoundCounter++;
        }
 
        UI003_Battle.Inst.StartCoroutine(UI003_Battle.Inst.TurnBtnRotate());

        // ResetRound calls GameEndCheck before clearing the per-round flags, so a round limit or a
        // death reached during the turn end stops the battle here.
        ResetRound();
    }

    public void StartRound()
    {
        // Flips BattleTurn and updates the turn icons. Handing over to the enemy starts the AI;
        // handing back to the player resets playerAction to none so the first click starts from
        // the none branch. When BattleTurn is Ending neither branch runs.
        if (BattleTurn == TurnEnum.Player)
        {
            BattleTurn = TurnEnum.Enemy;
            UI003_Battle.Inst.TurnIcon.spriteName = "icon_ boss";
            UI003_Battle.Inst.GameTurnBg.spriteName = "Top_Red";
            AIPlayer.Inst.Play();
            UI003_Battle.Inst.CloseUnderCharacterHint();
        }
        else if (BattleTurn == TurnEnum.Enemy)
        {
            BattleTurn = TurnEnum.Player;
            UI003_Battle.Inst.TurnIcon.spriteName = "icon_talent";
            UI003_Battle.Inst.GameTurnBg.spriteName = "Top_Green";
            Inst.playerAction = enumPlayerAction.none;

            UI003_Battle.Inst.OpenUnderCharacterHint();
        }
    }

    public IEnumerator RoundEndOfBuff()
    {
        //換人結束 buff 計算
        bool IsHaveTarget=false;
        // For the side whose turn is ending, each buff with Counter of at least 1 runs its
        // RoundEnd effect and every other buff is ended. After a player turn, the non-slime
        // players' nature buffs also run RoundEnd. The outer list holds each unit's own
        // BuffInfoList object, not a copy.
        if (BattleTurn == TurnEnum.Player)
        {
            List<List<BuffInfo>> tes = new List<List<BuffInfo>>();
            for (int i = 0; i < Players.Count; i++)
            {
                tes.Add(Players[i].BuffInfoList);
            }

            for (int i = 0; i < tes.Count; i++)
            {
                for (int j = 0; j < tes[i].Count; j++)
                {
                    BuffInfo buff = tes[i][j];
                    if (buff.Counter >= 1)
                    {
                        IsHaveTarget = true;
                        buff.Excute(BuffInfo.EffectExcuMovement.RoundEnd);
                    }
                    else
                    {
                        buff.End();
                    }
                }
            }

            for (int i = 0; i < Players.Count; i++)
            {
                if (!(Players[i] is SlimeUnit))
                {
                    Players[i].NatureBuff.Excute(BuffInfo.EffectExcuMovement.RoundEnd);
                }
            }

        }
        else if (BattleTurn == TurnEnum.Enemy)
        {
            List<List<BuffInfo>> tes = new List<List<BuffInfo>>();
            for (int i = 0; i < Enemys.Count; i++)
            {
                tes.Add(Enemys[i].BuffInfoList);
            }
            
            for (int i = 0; i < tes.Count; i++)
            {
                for (int j = 0; j < tes[i].Count; j++)
                {
                    BuffInfo buff = tes[i][j];
                    if (buff.Counter >= 1)
                    {
                        IsHaveTarget = true;
                        buff.Excute(BuffInfo.EffectExcuMovement.RoundEnd);
                    }
                    else
                    {
                        buff.End();
                    }
                }
            }
        }
        // The half-second pause happens only when some buff ran. Otherwise the coroutine completes
        // inside StartCoroutine and clears its flag straight away.
        if (IsHaveTarget)
        {
            yield return new WaitForSeconds(0.5f);
        }

        IsRoundendBuffShow = false;
    }

    public void AddMoney(int plusValue)
    {
        // The battle total changes at once; the UI count-up runs as a coroutine on this component.
        BattleMain.Inst.BattleMoney += plusValue;

        StartCoroutine(UI003_Battle.Inst.AddMoney(plusValue));
    }

    public void AddExp(int plusValue)
    {
        // The gain is cast to uint before it is added to the battle's experience total.
        BattleMain.Inst.BattleExp += (uint)plusValue;
    }

    public void ResetRound()
    {
        // The battle may end here. The per-round flags, masks and turn label are only reset if it
        // goes on.
        GameEndCheck();

        if (BattleTurn != TurnEnum.Ending)
        {
            //Players
            for (int i = 0; i < Players.Count; i++)
            {
                // Clears the per-round attack and move flags of every unit on both sides, so each
                // unit can act again in the new turn.
                Players[i].IsThisRoundAttacked = false;
                Players[i].IsThisRoundMoved = false;
            }

            //Enemys
            for (int i = 0; i < Enemys.Count; i++)
            {
                Enemys[i].IsThisRoundAttacked = false;
                Enemys[i].IsThisRoundMoved = false;
            }

            ResetAllTileHole();
            ClearAllArrow();
            ClearAllTips();
            
            UI003_Battle.Inst.HilightSelectCharacterIcon(null);
            UI003_Battle.Inst.OpenMonsterSkills(null);
            UI003_Battle.Inst.ResetSelectCharacterIcon();

            // With BattleMaxRound 10, rounds 1 to 9 show "TURN n", round 10 shows LAST with its
            // alpha tween enabled, and round 11 is lost in GameEndCheck before this label is set.
            string t = "TURN " + RoundCounter.ToString();
            UI003_Battle.Inst.GameTurnCount.text = t;

            if (RoundCounter == BattleMain.Inst.BattleMaxRound)
            {
                UI003_Battle.Inst.GameTurnCount.text = "LAST";
                UI003_Battle.Inst.GameTurnCount.color = new Color32(0xff, 0x8e, 0x00, 0xff);
                UI003_Battle.Inst.GameTurnCount.GetComponent<TweenAlpha>().enabled = true;
            }
            
            UI003_Battle.Inst.TurnedUIShow();
            UI003_Battle.Inst.CloseTurnBtnEffect();
        }
    }

    public void PlaceVectorArrow()
    {
        // Opens an arrow on each free place-hole tile where the selected unit may be put, and
        // records each such tile in Arrows for ClearAllArrow.
        ClearAllArrow();
        //展示動畫
        for (int i = 0; i < PlayerMonsterPlaceHole.Length; i++)
        {
            if (Tiles[PlayerMonsterPlaceHole[i]].IsTaken)
            {
                continue;
            }

            if (BattleMain.Inst.CurrentSelectMon.IsCellCanPut(Tiles[PlayerMonsterPlaceHole[i]]))
            {
                Tiles[PlayerMonsterPlaceHole[i]].OpenArrow();
                Arrows.Add(Tiles[PlayerMonsterPlaceHole[i]]);    
            }
        }
    }

    public void ClearAllArrow()
    {
        // Closes every recorded arrow and empties the list, so each arrow is closed once and later
        // calls find nothing left.
        if (Arrows != null)
        {
            for (int i = 0; i < Arrows.Count; i++)
            {
                if (Arrows[i] != null)
                {
                    Arrows[i].CloseArrow();
                }
            }
            
            Arrows.Clear();
        }
    }

    public void AttackEnd()
    {
        // Common finish for attacks, skills, enemy deaths without drops and item pickup. If the
        // battle goes on, the acting unit's tile gets the end mask, the unit's info is refreshed,
        // the selection and chosen skill are cleared and the state returns to none.
        if (BattleTurn != TurnEnum.Ending)
        {
            GameEndCheck();
        }

        if (BattleTurn != TurnEnum.Ending)
        {

            if (BattleMain.Inst.CurrentSelectMon)
            {
                for (int i = 0; i < Tiles.Length; i++)
                {
                    CharacterUnit u = Tiles[i].GetCellCharacter();
                    // The acting unit's tile is found the same way as in MoveAndAtkShow, by
                    // ListIndex and Player faction.
                    if (u != null && u.ListIndex == BattleMain.Inst.CurrentSelectMon.ListIndex &&
                        u.CharacterFaction == Faction.Player)
                    {
                        Tiles[i].ShowEndMask();
                    }
                }

                UI003_Battle.Inst.SetCharacterInfo(BattleMain.Inst.CurrentSelectMon);
            }

            BattleMain.Inst.CurrentSelectMonsterUID = 0;
            BattleMain.Inst.CurrentSelectSkillID = 0;
            UI003_Battle.Inst.OpenMonsterSkills(null);
            playerAction = enumPlayerAction.none;

            
            ClearAllArrow();
            ClearAllTips();
            UI003_Battle.Inst.OpenUnderCharacterHint();
        }
    }

    public void HilightMoveHole(CharacterUnit playerUnit)
    {
        // Starts a new move-hole list and lets ShowMoveTiles draw the unit's reachable free tiles.
        CurrentMonsterMoveHole = new List<HexCell>();       
        ShowMoveTiles(playerUnit);
    }

    public void HilightAttackHole(CharacterUnit player)
    {
        // Hides every attack mask and every enemy aim marker, then shows them again only for the
        // enemies in this unit's range.
        for (int i = 0; i < Tiles.Length; i++)
        {
            if (Tiles[i].AtkTileMask)
            {
                Tiles[i].AtkTileMask.SetActive(false);
            }
        }

        for (int i = 0; i < Enemys.Count; i++)
        {
            Enemys[i].SetHpBarAim(false);
        }

        List<CharacterUnit> tgetCanAtkts = player.SearchCanAttackInRange();
        // The FindAll predicate also turns on the aim marker of each enemy for which
        // CheckAimCanOpen is true. The filter itself keeps every enemy in range, whether it can be
        // aimed at or not.
        tgetCanAtkts = tgetCanAtkts.FindAll(x =>
        {
            if (x.CharacterFaction == Faction.Enemy)
            {
                if (x.CheckAimCanOpen(player))
                {
                    x.SetHpBarAim(true);
                }

                return true;
            }

            return false;
        });
        for (int i = 0; i < tgetCanAtkts.Count; i++)
        {
            if (tgetCanAtkts[i].Cell.AtkTileMask)
            {
                tgetCanAtkts[i].Cell.AtkTileMask.SetActive(true);
            }
        }
    }

    public bool CheckSkillHaveTarget(CharacterUnit player, SkillData sData)
    {
        // Says whether a skill has anything to target, using the same TargetFor cases as
        // skillToAction. The mask tests only check that a cell has a SkillTileMask object (Unity's
        // implicit bool), not that it is shown. TargetFor 2 and 3 are always true; skill 70000 and
        // TargetFor values without a branch, such as 7, are always false.
        bool result = false;
        List<CharacterUnit> checkTargets = player.SearchCanAttackInRange();
        if(sData.ID != 70000)
        {
            //對自己
            if (sData.TargetFor == 3)
            {
                result = true;
            }
            //對敵人範圍
            else if (sData.TargetFor == 1)
            {
                for (int i = 0; i < checkTargets.Count; i++)
                {
                    if (checkTargets[i].CharacterFaction == Faction.Enemy && checkTargets[i].Cell.SkillTileMask)
                    {
                        result = true;
                    }
                }
            }
            //對敵人全體
            else if (sData.TargetFor == 5)
            {
                // For TargetFor 5 every enemy on the board counts, not only those in range.
                for (int i = 0; i < Enemys.Count; i++)
                {
                    if (Enemys[i].CharacterFaction == Faction.Enemy && Enemys[i].Cell.SkillTileMask)
                    {
                        result = true;
                    }
                }
            }
            //對夥伴範圍
            else if (sData.TargetFor == 2)
            {
                result = true;
            }
            //對夥伴全體
            else if (sData.TargetFor == 4)
            {
                for (int i = 0; i < Players.Count; i++)
                {
                    if (Players[i].CharacterFaction == Faction.Player && Players[i].Cell.SkillTileMask && !(Players[i] is SlimeUnit))
                    {
                        result = true;
                    }
                }
            } 
            //可攻擊範圍
            else if (sData.TargetFor == 6)
            {
                for (int i = 0; i < checkTargets.Count; i++)
                {
                    if (checkTargets[i].Cell.SkillTileMask)
                    {
                        result = true;
                    }
                }
            }
            else if (sData.TargetFor == 8)
            {
                for (int i = 0; i < checkTargets.Count; i++)
                {
                    if (checkTargets[i].CharacterFaction == player.CharacterFaction && checkTargets[i].Cell.SkillTileMask && checkTargets[i].Cell != player.Cell)
                    {
                        result = true;
                    }                        
                }
            }
        }
        return result;
    }

    public bool HilightSkillHole(CharacterUnit player, SkillData sData)
    {
        // Hides every skill mask, then shows the mask on each tile the skill could target and
        // returns whether any was shown. TargetFor 3 shows only the caster's tile; TargetFor 2
        // shows in-range non-slime allies plus the caster. Skill 70000 leaves every mask hidden.
        bool result = false;

        //Off
        for (int i = 0; i < Tiles.Length; i++)
        {
            if (Tiles[i].SkillTileMask)
            {
                Tiles[i].SkillTileMask.SetActive(false);
            }
        }

        List<CharacterUnit> checkTargets = player.SearchCanAttackInRange();
        //On
        if(sData.ID != 70000)
        {
            //對自己
            if (sData.TargetFor == 3)
            {
                player.Cell.SkillTileMask.gameObject.SetActive(true);
                result = true;
            }
            //對敵人範圍
            else if (sData.TargetFor == 1)
            {
                for (int i = 0; i < checkTargets.Count; i++)
                {
                    if (checkTargets[i].CharacterFaction == Faction.Enemy && checkTargets[i].Cell.SkillTileMask)
                    {
                        checkTargets[i].Cell.SkillTileMask.gameObject.SetActive(true);
                        result = true;
                    }
                }
            }
            //對敵人全體
            else if (sData.TargetFor == 5)
            {
                for (int i = 0; i < Enemys.Count; i++)
                {
                    if (Enemys[i].Cell.SkillTileMask)
                    {
                        Enemys[i].Cell.SkillTileMask.gameObject.SetActive(true);
                        result = true;
                    }
                }
            }
            //對夥伴範圍
            else if (sData.TargetFor == 2)
            {
                for (int i = 0; i < checkTargets.Count; i++)
                {
                    if (checkTargets[i].CharacterFaction == Faction.Player && checkTargets[i].Cell.SkillTileMask && !(checkTargets[i] is SlimeUnit))
                    {
                        checkTargets[i].Cell.SkillTileMask.gameObject.SetActive(true);
                        result = true;
                    }
                }

                player.Cell.SkillTileMask.gameObject.SetActive(true);
                result = true;
            }
            //對夥伴全體
            else if (sData.TargetFor == 4)
            {
                for (int i = 0; i < Players.Count; i++)
                {
                    if (Players[i].Cell.SkillTileMask && !(Players[i] is SlimeUnit))
                    {
                        Players[i].Cell.SkillTileMask.gameObject.SetActive(true);
                        result = true;
                    }
                }
            }
            //可攻擊範圍
            else if (sData.TargetFor == 6)
            {
                for (int i = 0; i < checkTargets.Count; i++)
                {
                    if (checkTargets[i].Cell.SkillTileMask)
                    {
                        checkTargets[i].Cell.SkillTileMask.gameObject.SetActive(true);
                        result = true;
                    }
                }
            }
            //對全域友方敵人全體
            else if (sData.TargetFor == 8)
            {
                for (int i = 0; i < checkTargets.Count; i++)
                {
                    // Here TargetFor 8 lights only player-faction units in range, excluding the
                    // caster's own cell.
                    if (checkTargets[i].CharacterFaction == Faction.Player && checkTargets[i].Cell.SkillTileMask && checkTargets[i].Cell != player.Cell)
                    {
                        checkTargets[i].Cell.SkillTileMask.gameObject.SetActive(true);
                        result = true;
                    }                        
                }
            }
        }
        return result;
    }

    public void ClearAllTips()
    {
        // Full reset of the highlights. Unlike ResetAllTileHole it also closes the select mask,
        // hides the UI's player use tips and turns off every enemy's aim marker.
        for (int i = 0; i < Tiles.Length; i++)
        {
            if (Tiles[i].AtkTileMask)
            {
                Tiles[i].CloseAtkMask();
            }

            if (Tiles[i].MoveTileMask)
            {
                Tiles[i].CloseMoveMask();
            }

            if (Tiles[i].SkillTileMask)
            {
                Tiles[i].CloseSkillMask();
            }

            if (Tiles[i].NoneHexMask)
            {
                Tiles[i].CloseNoneMask();
            }

            if (Tiles[i].SelectTileMask)
            {
                Tiles[i].CloseSelectMask();
            }

            Tiles[i].enumMaskType = HexCell.TileMaskOpenType.None;
        }

        for (int i = 0; i < UI003_Battle.Inst.playerUseTip.Length; i++)
        {
            UI003_Battle.Inst.playerUseTip[i].gameObject.SetActive(false);
        }

        for (int i = 0; i < Enemys.Count; i++)
        {
            Enemys[i].SetHpBarAim(false);
        }
    }

    private void ShowMoveTiles(CharacterUnit unit)
    {
        // Tiles that have a move mask are first reset to None along with their gray and attack
        // masks. Then each reachable tile that is not taken shows the move mask and is tagged
        // Move, which MoveAndAtkShow relies on.
        List<HexCell> holes = unit.GetMoveHoles(new List<HexCell>(Tiles));
        List<HexCell> holes2 = unit.GetCannotMoveHoles(new List<HexCell>(Tiles));

        for (int i = 0; i < Tiles.Length; i++)
        {
            if (Tiles[i].MoveTileMask)
            {
                Tiles[i].CloseMoveMask();
                Tiles[i].CloseNoneMask();
                Tiles[i].CloseAtkMask();
                Tiles[i].enumMaskType = HexCell.TileMaskOpenType.None; 
            }
        }

        for (int i = 0; i < holes.Count; i++)
        {
            if (holes[i].MoveTileMask && !holes[i].IsTaken)
            {
                holes[i].ShowMoveMask();
                holes[i].enumMaskType = HexCell.TileMaskOpenType.Move;
            }
        }
    }

    public void ResetAllTileHole()
    {
        // Closes the move, attack, skill and gray masks and sets each tile's mask type to None.
        // The select mask and the arrows stay as they are.
        for (int i = 0; i < Tiles.Length; i++)
        {
            if (Tiles[i].MoveTileMask)
            {
                Tiles[i].CloseMoveMask();
            }

            if (Tiles[i].AtkTileMask)
            {
                Tiles[i].CloseAtkMask();
            }

            if (Tiles[i].SkillTileMask)
            {
                Tiles[i].CloseSkillMask();
            }

            if (Tiles[i].NoneHexMask)
            {
                Tiles[i].CloseNoneMask();
            }

            Tiles[i].enumMaskType = HexCell.TileMaskOpenType.None;
        }
    }

    public void InitTile(MapData mData)
    {
        // Builds the board from the map's tile ID array, one entry per slot read in order, so the
        // array needs at least width * height entries. The six slots listed in the switch below
        // are then disabled and hidden.
        ushort[] tmp = mData.GetMapTiles();

        int i = 0;
        int z = 0;
        int t = 0;
        //初始化區塊

        for (; z < width; z++)
        {
            for (int x = 0; x < height; x++)
            {
                TileData tData = DataTableManager.GetTileData(tmp[i]);
                InitCell(x, z, t++, tData);
                i++;
            }
        }

        int j = 1;
        for (int l = 0; l < Tiles.Length; l++)
        {
            //關閉固定格子
            switch (l)
            {
                // These slots become DefaultDisable with movement cost 99 and are deactivated by
                // the next loop.
                case 0:
                case 4:
                case 9:
                case 19:
                case 20:
                case 24:
                    //不可見
                    Tiles[l].IsVisible = HexCell.TileVisibleType.DefaultDisable;
                    //地板移動成本
                    Tiles[l].MovementCost = 99;
                    continue;
            }

            Tiles[l].gameObject.name = j.ToString();
            j++;
        }

        //關閉沒用的
        for (int l = 0; l < Tiles.Length; l++)
        {
            // Each remaining tile is named after its index in Tiles, replacing the sequential name
            // given in the loop above.
            if (Tiles[l].IsVisible == HexCell.TileVisibleType.DefaultDisable)
            {
                Tiles[l].gameObject.SetActive(false);
            }
            else
            {
                Tiles[l].gameObject.name = l.ToString();
            }
        }

    }

    private void InitCell(int x, int z, int i, TileData tileData)
    {
        // Creates one tile at offset position (x, z). It loads the tile's model with a fallback
        // name, adds a HexCell with the tile data, places it in board-local space and gives it a
        // random rotation in 60-degree steps. If even the fallback model is missing, the slot
        // stays null.
        Vector3 position;
        // Odd rows shift by half a cell: with integer z / 2, (2, 3) gives (2 + 1.5 - 1) * 1.732 ≈
        // 4.33, and row z sits at z * 1.5, here 4.5.
        position.x = (x + z * 0.5f - z / 2) * Mathf.Sqrt(3);
        position.y = 0f;
        position.z = z * (3f / 2);

        GameObject model = GameMain.Inst.GetModel("Tile", tileData.Model);
        if (model == null)
        {
            model = GameMain.Inst.GetModel("Tile", "ground_012");
        }
        
        if (model)
        {
            HexCell cell = model.AddComponent<HexCell>();
            cell.TData = tileData;
            Tiles[i] = cell;
            cell.transform.SetParent(transform, false);
            cell.transform.localPosition = position;
            cell.coordinates = HexCoordinates.FromOffsetCoordinates(x, z);

            //做一個隨機六邊形方向選擇
            int[] iArray = { 0, 60, 120, 180, 240, 300 };
            int index = UnityEngine.Random.Range(0, iArray.Length);
            int getAngle = iArray[index];
            // The random yaw keeps the tile's current x tilt and sets z to 0; Random.Range with
            // ints excludes the upper bound, so all six angles can come up.
            cell.transform.rotation = Quaternion.Euler(cell.transform.eulerAngles.x, getAngle, 0);

            model.gameObject.layer = 8;
            GameObject renderer;

            // The collider and rigidbody go on the first MeshRenderer child; failing that, on the
            // first SkinnedMeshRenderer child; failing both, on the root.
            MeshRenderer mr = model.GetComponentInChildren<MeshRenderer>();
            SkinnedMeshRenderer smr = model.GetComponentInChildren<SkinnedMeshRenderer>();

            if (mr != null)
            {
                renderer = mr.gameObject;
            }
            else if (smr != null)
            {
                renderer = smr.gameObject;
            }
            else
            {
                renderer = model.gameObject;
            }

            // TallGround tiles use the tall collider mesh and all others use the normal one. Both are
            // convex so they can sit on a kinematic rigidbody.
            if (tileData.TileClass == (int)TileClass.TallGround)
            {
                MeshCollider meshCollider = renderer.AddComponent<MeshCollider>();
                meshCollider.sharedMesh = GameMain.Inst.TileTallMesh;
                meshCollider.convex = true;
            }
            else
            {
                MeshCollider meshCollider = renderer.AddComponent<MeshCollider>();
                meshCollider.sharedMesh = GameMain.Inst.TileNormalMesh;
                meshCollider.convex = true;
            }

            Rigidbody rgBody = renderer.AddComponent<Rigidbody>();
            rgBody.useGravity = false;
            rgBody.isKinematic = true;

            // A non-zero TileUpObject adds a second model, parented to the tile and lifted to a
            // world height of 0.7. Its component depends on this base tile's TileClass, not on the
            // object's own data; TallGround and Obstacle both get a plain ObstacleUnit. Every
            // component created here joins Obstacles.
            if (tileData.TileUpObject != 0)
            {
                TileData other = DataTableManager.GetTileData(tileData.TileUpObject);
                GameObject tileObstaclesModel = GameMain.Inst.GetModel("Tile", other.Model);
                if (tileObstaclesModel == null)
                {
                    tileObstaclesModel = GameMain.Inst.GetModel("Tile", "ground_021");
                }
                
                if (tileObstaclesModel != null)
                {
                    tileObstaclesModel.transform.SetParent(model.transform);
                    tileObstaclesModel.transform.localPosition = new Vector3(0, 0, 0);
                    tileObstaclesModel.transform.position = new Vector3(tileObstaclesModel.transform.position.x, 0.7f, tileObstaclesModel.transform.position.z);
                    //TileClass 為 TallGround
                    if (tileData.TileClass == (int)TileClass.TallGround)
                    {
                        ObstacleUnit obj = tileObstaclesModel.AddComponent<ObstacleUnit>();
                        obj.Init(cell, tileData);
                        Obstacles.Add(obj);
                    }
                    //TileClass 為 Obstacle
                    else if (tileData.TileClass == (int)TileClass.Obstacle)
                    {
                        ObstacleUnit obj = tileObstaclesModel.AddComponent<ObstacleUnit>();
                        obj.Init(cell, tileData);
                        Obstacles.Add(obj);
                    }
                    //TileClass 為 Trap 為陷阱
                    else if (tileData.TileClass == (int)TileClass.Trap)
                    {
                        TrapUnit obj = tileObstaclesModel.AddComponent<TrapUnit>();
                        obj.Init(cell, tileData);
                        Obstacles.Add(obj);
                    }
                    //TileClass 為 Water 為水面
                    else if (tileData.TileClass == (int)TileClass.Water)
                    {
                        WaterUnit obj = tileObstaclesModel.AddComponent<WaterUnit>();
                        obj.Init(cell, tileData);
                        Obstacles.Add(obj);
                    }
                    //TileClass 為 Magma 為岩漿
                    else if (tileData.TileClass == (int)TileClass.Magma)
                    {
                        MagmaUnit obj= tileObstaclesModel.AddComponent<MagmaUnit>();
                        obj.Init(cell, tileData);
                        Obstacles.Add(obj);
                    }
                    else
                    {
                        print("這地上物什麼屬性都沒有?");
                    }

                }
            }
        }
    }

    public void InitEnemy()
    {
        //決定敵方單位
        Dictionary<uint, byte> enemys = BattleMain.Inst.cData.GetMonsterToRateDic();

        List<uint> MonIDsArray = new List<uint>();

        int countGoIn = 0;
        int first = 0;
        int second = 0;

        int num = 0;

        int[] m2;
        int[] objOpen2 = new int[3] { 50, 40, 10 };
        int[] objOpen3 = new int[3] { 30, 50, 20 };
        int[] objOpen0 = new int[3] { 0, 0, 100 };

        // num counts obstacle tiles among the spawn slots. With 2 of the 7 slots blocked, second
        // becomes 7 - 2 - 1 = 4, so at most 4 weighted picks are made beyond the slot held back.
        for (int i = 0; i < Tiles.Length; i++)
        {
            if (Tiles[i].TData.TileClass == (int)TileClass.Obstacle && ArcharPlaceTileNumber.Contains((byte)i))
            {
                num += 1;
            }
        }

        // Range(0, 100) gives 0 to 99, so a MainProbability of 30 adds the main monster for 30 of
        // the 100 possible rolls.
        if (BattleMain.Inst.cData.MainProbability > UnityEngine.Random.Range(0, 100))
        {
            MonIDsArray.Add(BattleMain.Inst.cData.MainMonster);
        }

        //決定生成鬼數量
        if(BattleMain.Inst.cData.Difficult <= 15)
        {
            m2 = objOpen2;
        }
        else if (BattleMain.Inst.cData.Difficult > 15 && BattleMain.Inst.cData.Difficult <= 30)
        {
            m2 = objOpen3;
        }
        else
        {
            m2 = objOpen0;
        }
        // first is 1 to 99 and is compared with running sums of the weights. With 50/40/10, a roll
        // of 1 to 50 gives 2 enemies, 51 to 90 gives 3 and 91 to 99 gives 4; with 0/0/100 every
        // roll gives 4.
        first = UnityEngine.Random.Range(1, 100);
        int j = 0;
        for (int i = 0; i < m2.Length; i++)
        {
            j += m2[i];
            if (j >= first)
            {
                if (i == 0)
                {
                    countGoIn = 2;
                }
                else if (i == 1)
                {
                    countGoIn = 3;
                }else if (i == 2)
                {
                   countGoIn = 4;
                }
               break;
            }
        }

        //全部格數 減 障礙格數
        second = ArcharPlaceTileNumber.Count - num;

        // With no free spawn slot at all, no enemy is created.
        if (second <= 0)
        {
            print("這關設計有問題 至少要留一個位置給王");
            return;
        }
        second = second - 1;

        if (GameMain.Inst.BattleType == EnumState.enumBattleType.AttributeTrial)
        {
            // AttributeTrial adds every monster of the stage with no cap against free slots; the
            // placement loop stops when slots run out.
            foreach (KeyValuePair<uint, byte> temp in enemys)
            {
                MonIDsArray.Add(temp.Key);
            }
        }
        else
        {
            //預計要生的數量與可以安插空間有衝突處理
            if (second < countGoIn)
            {
                countGoIn = second;
            }

            for (int i = 0; i < countGoIn; i++)
            {
                int countUse = 0;
                // objOpen is 0 to 100, and each monster's byte rate is added in dictionary order
                // until the sum reaches it. If all rates together stay below the roll, that pick
                // adds nothing. The main monster, when added, comes on top of countGoIn.
                int objOpen = UnityEngine.Random.Range(0, 101);
                foreach (KeyValuePair<uint, byte> temp in enemys)
                {
                    countUse += temp.Value;
                    if (countUse >= objOpen)
                    {
                        MonIDsArray.Add(temp.Key);
                        break;
                    }
                }
            }
        }

        //一個一個生成鬼
        for (int i = 0; i < MonIDsArray.Count; i++)
        {
            PlayerBaseUnit newMon = PlayerBaseUnit.CreateEnemyPlayer(MonIDsArray[i]);
            // In NormalBoss battles the first unit is 5 levels above the difficulty; every other
            // unit's level equals the difficulty.
            if (i == 0 && GameMain.Inst.BattleType == EnumState.enumBattleType.NormalBoss)
            {
                newMon.Ability.Lv = (ushort)(BattleMain.Inst.cData.Difficult + 5);
            }
            else
            {
                newMon.Ability.Lv = (ushort)BattleMain.Inst.cData.Difficult;
            }

            GameObject iconModel = GameMain.Inst.GetModel("Models/Monster", newMon.MData.Model);
            if (iconModel == null)
            {
                //讀預設 怪物
                iconModel = GameMain.Inst.GetModel("Models/Monster","monster_071");
            }

            CharacterUnit tmpUnit = null;
            // Occupation picks the unit class; a value without a branch leaves tmpUnit null and
            // ends spawning there.
            if (newMon.MData.Occupation == 1)
            {
                tmpUnit = iconModel.AddComponent<WarriorUnit>();
            }
            else if (newMon.MData.Occupation == 2)
            {
                tmpUnit = iconModel.AddComponent<LancersUnit>();
            }
            else if (newMon.MData.Occupation == 4)
            {
                tmpUnit = iconModel.AddComponent<ShieldUnit>();
            }
            else if (newMon.MData.Occupation == 3)
            {
                tmpUnit = iconModel.AddComponent<ArcharUnit>();
            }
            else if (newMon.MData.Occupation == 5)
            {
                tmpUnit = iconModel.AddComponent<MagicUnit>();
            }

            if (tmpUnit == null)
            {
                print("職業填寫有錯 : monster ID " + newMon.MData.ID);
                return;
            }
            
            tmpUnit.PBData = newMon;
            tmpUnit.MData = newMon.MData;
            
            //判斷職業類型 增加容許格子
            int m = 0;
            
            // The first unit always goes to tile 8. For the others, m stays 0 when no slot fits,
            // and since slot 0 is never in the lists, 0 means none found. The chosen entry is
            // removed so later units of the same list skip it.
            if (i == 0)
            {
                m = 8;
            }
            else if (newMon.MData.Occupation == 1 || newMon.MData.Occupation == 2 || newMon.MData.Occupation == 4)
            {
                byte[] v = WarPlaceTileNumber.ToArray();
                for (int v2 = 0; v2 < v.Length; v2++)
                {
                    if (tmpUnit.IsCellCanPut(Tiles[v[v2]]))
                    {
                        m = WarPlaceTileNumber[v2];
                        WarPlaceTileNumber.RemoveAt(v2);
                        break;
                    }
                }
            }
            else if (newMon.MData.Occupation == 3 || newMon.MData.Occupation == 5)
            {
                byte[] v = ArcharPlaceTileNumber.ToArray();
                for (int v2 = 0; v2 < v.Length; v2++)
                {
                    if (tmpUnit.IsCellCanPut(Tiles[v[v2]]))
                    {
                        m = ArcharPlaceTileNumber[v2];
                        ArcharPlaceTileNumber.RemoveAt(v2);
                        break;
                    }
                }
            }
            else
            {
                print("這些職業都不再其中 : " + m);
            }
            
            // Running out of slots stops the whole loop, so the remaining IDs are never spawned.
            if (m == 0)
            {
                print("怪物太多 障礙物太多 沒地方擺");
                break;
            }

            // ListIndex is the unit's position in MonIDsArray. RemoveEnemy and the tile-mask loops
            // match units by it.
            Enemys.Add(tmpUnit);
            iconModel.name = i.ToString();
            tmpUnit.Cell = Tiles[m];
            tmpUnit.ListIndex = i;
            tmpUnit.CharacterFaction = Faction.Enemy;
            tmpUnit.Init(newMon);

            //依等級與稀有度調整攻擊與血量
            tmpUnit.TotalyAtk = Mathf.RoundToInt(tmpUnit.TotalyAtk * (1.1f + tmpUnit.PBData.Ability.Lv / tmpUnit.MData.Rare / 100f));
            tmpUnit.Hp_base = Mathf.RoundToInt(tmpUnit.Hp_base * (1.3f + tmpUnit.PBData.Ability.Lv / tmpUnit.MData.Rare / 100f));
            tmpUnit.Hp_cur = tmpUnit.Hp_base;
            tmpUnit.Hp_max = tmpUnit.Hp_base;
        }
    }

    //創造世界BOSS的單位
    public void InitWorldBOSSEnemy()
    {
        // Spawns the single world boss on tile 8. Its attack and HP come straight from
        // WorldBossData instead of being scaled, and its current HP starts at bossBattleHp, which
        // may differ from the maximum.
        List<uint> MonIDsArray = new List<uint>();
        MonIDsArray.Add(GameMain.Inst.WorldBossData.bossId);

        //一個一個生成鬼
        for (int i = 0; i < MonIDsArray.Count; i++)
        {
            PlayerBaseUnit newMon = PlayerBaseUnit.CreateEnemyPlayer(MonIDsArray[i]);
            GameObject iconModel = GameMain.Inst.GetModel("Models/Monster", newMon.MData.Model);
            if (iconModel == null)
            {
                //讀預設 怪物
                iconModel = GameMain.Inst.GetModel("Models/Monster", "monster_071");
            }
            
            CharacterUnit tmpUnit = null;
            if (newMon.MData.Occupation == 1)
            {
                tmpUnit = iconModel.AddComponent<WarriorUnit>();
            }
            else if (newMon.MData.Occupation == 2)
            {
                tmpUnit = iconModel.AddComponent<LancersUnit>();
            }
            else if (newMon.MData.Occupation == 4)
            {
                tmpUnit = iconModel.AddComponent<ShieldUnit>();
            }
            else if (newMon.MData.Occupation == 3)
            {
                tmpUnit = iconModel.AddComponent<ArcharUnit>();
            }
            else if (newMon.MData.Occupation == 5)
            {
                tmpUnit = iconModel.AddComponent<MagicUnit>();
            }
            
            if (tmpUnit == null)
            {
                print("職業填寫有錯 : monster ID " + newMon.MData.ID);
                return;
            }
            
            tmpUnit.PBData = newMon;
            tmpUnit.MData = newMon.MData;

            Enemys.Add(tmpUnit);

            int m = 8;
            iconModel.name = i.ToString();
            tmpUnit.Cell = Tiles[m];
            tmpUnit.ListIndex = i;
            tmpUnit.CharacterFaction = Faction.Enemy;
            tmpUnit.Init(newMon);

            tmpUnit.TotalyAtk = GameMain.Inst.WorldBossData.bossAtk;
            tmpUnit.Hp_base = GameMain.Inst.WorldBossData.bossBattleHpMax;
            tmpUnit.Hp_cur = GameMain.Inst.WorldBossData.bossBattleHp;
            tmpUnit.Hp_max = GameMain.Inst.WorldBossData.bossBattleHpMax;
        }
    }

    private IEnumerator Play(CharacterUnit lastMonster, List<HexCell> path, HexCell destination)
    {
        // Starts the unit's move along the path and yields each frame until isMoving turns false.
        lastMonster.Move(destination, path);
        while (lastMonster.isMoving)
        {
            yield return 0;
        }
    }

    public void RemovePlayer(CharacterUnit Inst)
    {
        
        // Handles a dead player unit. The death effect always starts. Only if the unit is in
        // Players is its cell freed, the unit hidden and removed from the list, the UI marked dead
        // and 1 AP given up to APPoint_Max. The +1 label shows only when the new value stays below
        // the maximum.
        StartCoroutine(DeadExplosion(Inst));
        if (Players.Contains(Inst))
        {
            Inst.Cell.IsTaken = false;
            Inst.gameObject.SetActive(false);
            Inst.Cell = null;
            // RemoveAll drops every entry that refers to this unit, including duplicates.
            Players.RemoveAll(x => x == Inst);

            UI003_Battle.Inst.SetCharacterInfo(Inst);
            UI003_Battle.Inst.SetPlayerToDead(Inst);

            if (APPoint_Cur + 1 >= APPoint_Max)
            {
                APPoint_Cur = APPoint_Max;
            }
            else
            {
                APPoint_Cur += 1;
                UI003_Battle.Inst.OpenSlimeApLabelAnim(true, 1.ToString());
            }

            UI003_Battle.Inst.ResetAPPoint();
        }
        else
        {
            print("死掉的對象不在players列單裡");
        }

    }

    public void RemoveEnemy(CharacterUnit Inst)
    {
        //新手教學
        if (UI030_NewLession.Inst != null && GameMain.saveData.NewTeachIsOvered_1 == false && UI030_NewLession.Inst.CurrentLession == "1_4_1")
        {
            // Killing an enemy during lesson step 1_4_1, while the first tutorial is not finished,
            // opens step 1_5.
            UI030_NewLession.Inst.Open("1_5");
        }
        
        // DeadExplosion waits one frame, so it reads the unit after the deactivation below.
        StartCoroutine(DeadExplosion(Inst));
        
        // Hides the HP bar of each listed enemy whose ListIndex matches the dead unit's, which is
        // the unit itself when ListIndex values are unique.
        for (int j = 0; j < Enemys.Count; j++)
        {
            if (Inst.ListIndex == Enemys[j].ListIndex)
            {
                Enemys[j].Hp_Inst.SetActive(false);
            }
        }
        Inst.Cell.IsTaken = false;
        Inst.Cell = null;
        Enemys.RemoveAll(x => x == Inst);

        //題目蒐集需要紀錄死亡狀況
        if (BattleMain.Inst.KillMonsters.ContainsKey(Inst.MData.ID))
        {
            BattleMain.Inst.KillMonsters[Inst.MData.ID]++;
        }
        else
        {
            BattleMain.Inst.KillMonsters.Add(Inst.MData.ID, 1);
        }

        Inst.gameObject.SetActive(false);
        UI003_Battle.Inst.SetPlayerToDead(Inst);

        // AI AP rises by 1 but not above 6: 5 or more becomes 6. The enemy death then hands on to
        // EnemyDeadDropItem for rewards and cleanup.
        if (AIPlayer.Inst.APPoint_Cur >= 5)
        {
            AIPlayer.Inst.APPoint_Cur = 6;
        }
        else
        {
            AIPlayer.Inst.APPoint_Cur += 1;
        }

        UI003_Battle.Inst.ResetAPPoint();

        StartCoroutine(EnemyDeadDropItem(Inst));
    }
    //------------------------------------------------------
    #region TileProcess
    public IEnumerator RoundEndOfTileTrap()
    {

        // Applies trap and magma damage to the units of the side whose turn is ending, then clears
        // IsRoundendTileTrapShow for SwitchTurn.
        List<ObstacleUnit> fires = new List<ObstacleUnit>();
        //獲得單位
        List<CharacterUnit> characters = new List<CharacterUnit>();
        characters.AddRange(Players);
        characters.AddRange(Enemys);

        for (int i = 0; i < characters.Count; i++)
        {
            // Only characters whose cell is marked taken are checked. Find looks for the object on
            // that cell, and only for a character of the ending side. The predicate itself hands
            // the damage over through CatchData, so only the first matching object is charged.
            if (characters[i].Cell.IsTaken)
            {
                if (characters[i].Cell.TData.TileClass == (int)TileClass.Trap)
                {
                    if (BattleTurn == TurnEnum.Player)
                    {
                        fires.Add(Obstacles.Find(x =>
                        {
                            if (x.parentCell == characters[i].Cell && characters[i].CharacterFaction == Faction.Player)
                            {
                                CharacterUnit ts = characters[i];
                                // A player unit with the Number32 buff shows its ability tip and
                                // takes no trap damage; enemies have no such check.
                                if (ts.GetBuffInBody(BuffType.Number32) != null)
                                {
                                    ts.ToCheckAbilityTip(true);
                                    return false;
                                }
                                else
                                {
                                    SkillData skd = DataTableManager.GetSkillData(30001);
                                    EffectsData eData = DataTableManager.GetEffectsData(skd.Effect1);
                                    DmgUnit dmgUnit = new DmgUnit(skd);
                                    dmgUnit.AtkTarget = characters[i];
                                    // Trap damage is ParmA cut to an int, times the stage
                                    // difficulty: ParmA 5 at difficulty 12 deals 60.
                                    dmgUnit.value = (int)eData.ParmA * BattleMain.Inst.cData.Difficult;
                                    x.CatchData(dmgUnit);
                                    return true;
                                }
                            }
                            return false;
                        }));
                    }
                    else if (BattleTurn == TurnEnum.Enemy)
                    {
                        fires.Add(Obstacles.Find(x =>
                        {
                            if (x.parentCell == characters[i].Cell && characters[i].CharacterFaction == Faction.Enemy)
                            {
                                SkillData skd = DataTableManager.GetSkillData(30001);
                                EffectsData eData = DataTableManager.GetEffectsData(skd.Effect1);

                                DmgUnit dmgUnit = new DmgUnit(skd);
                                dmgUnit.AtkTarget = characters[i];
                                dmgUnit.value = (int)eData.ParmA * BattleMain.Inst.cData.Difficult;

                                x.CatchData(dmgUnit);
                                return true;
                            }
                            return false;
                        }));
                    }
                }

                //TileClass.Magma 是岩漿 30002
                if (characters[i].Cell.TData.TileClass == (int)TileClass.Magma)
                {
                    if (BattleTurn == TurnEnum.Player)
                    {
                        fires.Add(Obstacles.Find(x =>
                        {
                            if (x.parentCell == characters[i].Cell && characters[i].CharacterFaction == Faction.Player)
                            {
                                SkillData skd = DataTableManager.GetSkillData(30002);
                                EffectsData eData = DataTableManager.GetEffectsData(skd.Effect1);

                                DmgUnit dmgUnit = new DmgUnit(skd);
                                dmgUnit.AtkTarget = characters[i];
                                // Magma damage is ParmA percent of max HP, rounded up: 10 percent
                                // of 255 HP is 25.5, dealt as 26.
                                dmgUnit.value = Mathf.CeilToInt(dmgUnit.AtkTarget.GetMaxHP() * (long)eData.ParmA / 100f);

                                x.CatchData(dmgUnit);
                                return true;
                            }

                            return false;
                        }));
                    }
                    else if (BattleTurn == TurnEnum.Enemy)
                    {
                        fires.Add(Obstacles.Find(x =>
                        {
                            if (x.parentCell == characters[i].Cell && characters[i].CharacterFaction == Faction.Enemy)
                            {
                                SkillData skd = DataTableManager.GetSkillData(30002);
                                EffectsData eData = DataTableManager.GetEffectsData(skd.Effect1);
                                DmgUnit dmgUnit = new DmgUnit(skd);
                                dmgUnit.AtkTarget = characters[i];
                                dmgUnit.value = Mathf.CeilToInt(dmgUnit.AtkTarget.GetMaxHP() * (long)eData.ParmA / 100f);

                                x.CatchData(dmgUnit);
                                return true;
                            }
                            return false;
                        }));
                    }
                }
            }
        }

        // Find returns null when nothing matched, and the null is still added. StartDmg skips it,
        // but the count includes it, so the sound and one-second wait happen whenever any
        // character on a trap or magma tile was checked.
        for (int i = 0; i < fires.Count; i++)
        {
            if (fires[i] != null)
            {
                fires[i].StartDmg();
            }
        }

        if (fires.Count > 0)
        {
            SoundManager.Inst.PlayAudio("Sound/Audio/Click03");
            yield return new WaitForSeconds(1f);
        }

        IsRoundendTileTrapShow = false;
    }
    #endregion

    public IEnumerator DeadExplosion(CharacterUnit unit)
    {
        // Plays the death particle for a unit. After one frame it copies the unit's skinned mesh
        // material onto the particle's renderer and moves the particle to the unit's "buff_3"
        // child. The true argument includes inactive children, which matters because both removal
        // methods hide the unit in the same frame.
        yield return null;
        SkinnedMeshRenderer MonSkinned = unit.GetComponentInChildren<SkinnedMeshRenderer>(true);

        FXMotion fx = ParticlePool.Inst.LoadParticle(9811);
        if (fx)
        {
            fx.transform.GetComponentInChildren<Renderer>().sharedMaterial = MonSkinned.material;

            Transform tmpTransform = unit.transform.Find("buff_3").transform;
            fx.transform.position = new Vector3(tmpTransform.position.x, tmpTransform.position.y, tmpTransform.position.z);
            fx.gameObject.SetActive(true);
        }
    }

    public IEnumerator EnemyDeadDropItem(CharacterUnit data)
    {
        // Settles a killed enemy. A world boss only triggers AttackEnd. Otherwise each drop is
        // rolled and counted in BattleDropItem, and coins and experience are added. Then either
        // the chest animation plays with the state locked at action, or AttackEnd runs at once.
        // With drops, this method never calls AttackEnd; TakeDropItems does.
        if (GameMain.Inst.BattleType == EnumState.enumBattleType.WorldBoss)
        {
            AttackEnd();
        }
        else
        {
            List<ItemData> DropItems = new List<ItemData>();
            //判定冒出道具

            Dictionary<uint, byte> MonDropItems = new Dictionary<uint, byte>();

            //準備掉落道具的機率
            if (DrameniaDebug.Inst.SkillDebug)
            {
                // Builds an "id,100" pair per debug item joined by commas; IDs 7 and 9 give
                // "7,100,9,100".
                string itemList = string.Empty;
                for (int i = 0; i < DrameniaDebug.Inst.DropItems.Count; i++)
                {
                    itemList = itemList + DrameniaDebug.Inst.DropItems[i].ToString();
                    itemList = itemList + ",100";
                    if (i+1 != DrameniaDebug.Inst.DropItems.Count)
                    {
                        itemList = itemList + ",";
                    }
                }

                MonDropItems = MonsterData.GetMonsterDropItem(itemList);
            }
            else
            {
                MonDropItems = MonsterData.GetMonsterDropItem(data.MData.Item);
            }

            //計算是否掉落道具
            foreach (KeyValuePair<uint, byte> kk in MonDropItems)
            {
                ItemData getitem = DataTableManager.GetItemData(kk.Key);
                if (CheckDropItemDrop(getitem, kk.Value, BattleMain.Inst.cData.Difficult, BattleMain.Inst.DropItemUpRate))
                {
                    if (BattleMain.Inst.BattleDropItem.ContainsKey(getitem.ID))
                    {
                        int su = BattleMain.Inst.BattleDropItem[getitem.ID];
                        BattleMain.Inst.BattleDropItem[getitem.ID] = ++su;
                    }
                    else
                    {
                        BattleMain.Inst.BattleDropItem.Add(getitem.ID, 1);
                    }
                    DropItems.Add(getitem);
                }
            }
            if(data.MData.Coin > 0)
            {
                AddMoney(data.MData.Coin);
            }
            int exp = GetBattleKillMonsExp(data.MData, BattleMain.Inst.cData.Difficult);
            AddExp(exp);
            if (DropItems.Count > 0)
            {
                playerAction = enumPlayerAction.action;
                BattleMain.Inst.TreasureAnim.Play("open");
                BattleMain.Inst.TreasureAnim.SetBool("open",true);
            }
            else
            {
                AttackEnd();
            }
            // The wait scales with the frame-rate setting: 1.5 s at 1, 0.75 s at 2. The drop UI
            // opens after it and the enemy object is destroyed.
            yield return new WaitForSeconds(1.5f / GameMain.saveData.BattleFrameRate);
            if (DropItems.Count > 0)
            {
                UI003_Battle.Inst.ItemDrop(DropItems, data);
            }

            Destroy(data.gameObject);

        }
    }

    public void TakeDropItems(List<ItemData> items)
    {

        // Ends the action that the chest animation held open, by running the usual AttackEnd
        // cleanup.
        AttackEnd();
    }

    public static bool CheckDropItemDrop(ItemData item, byte rate, byte Difficult, byte WorldBuffRate = 0)
    {
        // Rolls 1 to 100 and drops when the roll is below the adjusted rate. Rate 20 at difficulty
        // 35 gains 3 (35 / 10 cut to a byte), giving 23; a world rate of 50 then adds 11 (23 * 0.5
        // cut), giving 34, so rolls 1 to 33 drop.
        byte chaceToDrop = Convert.ToByte(UnityEngine.Random.Range(1, 101));
        rate += (byte)(Difficult / 10f);
        rate += (byte)(rate * (WorldBuffRate / 100f));
        return (chaceToDrop < rate);
    }

    public static int GetBattleKillMonsExp(MonsterData mData, int Difficult)
    {
        // Base exp plus 3 per difficulty plus a curve term: at difficulty 10 that is Exp + 30 +
        // 1.1^2.2 ≈ Exp + 31.23, cut to Exp + 31.
        return (int)(mData.Exp + Difficult * 3 + Mathf.Pow(Difficult * 0.1f + Difficult * 0.01f, 2.2f));
    }

    public void GameEndCheck()
    {
        // Decides whether the battle is over, and only once. A forced winner wins. Otherwise a
        // slime with HP at or below zero loses; if the battle is still on, an empty Enemys list
        // wins and a round above BattleMaxRound loses. Each outcome calls GameEndingResult and
        // opens the win or lose panel for the battle type.
        if (BattleTurn == TurnEnum.Ending)
        {
            print("這局已經結束了 !");
            return;
        }

        if (BattleMain.Inst.ForceWinner)
        {
            GameEndingResult();
            if (GameMain.Inst.BattleType == EnumState.enumBattleType.WorldBoss)
            {
                StartCoroutine(UI003_Battle.Inst.OpenWorldBossWinPanel());
            }
            else
            { 
                StartCoroutine(UI003_Battle.Inst.OpenWinPanel());
            }
        }
        else
        {
            if (Players != null && Players.Count > 0)
            {
                if (Players.Find(x => x is SlimeUnit) != null)
                {
                    if (Players.Find(x => x is SlimeUnit).GetHP() <= 0)
                    {
                        print("史萊姆沒血了 輸了");
                        GameEndingResult();
                        if (GameMain.Inst.BattleType == EnumState.enumBattleType.WorldBoss)
                        {
                            StartCoroutine(UI003_Battle.Inst.OpenWorldBossLosePanel());
                        }
                        else
                        {
                            StartCoroutine(UI003_Battle.Inst.OpenLosePanel());
                        }
                    }
                }
            }

            //史萊姆沒血時 不再判斷勝負
            if (BattleTurn != TurnEnum.Ending)
            {
                if (Enemys.Count <= 0)
                {
                    print("沒對手了 贏了");
                    GameEndingResult();
                    if (GameMain.Inst.BattleType == EnumState.enumBattleType.WorldBoss)
                    {
                        StartCoroutine(UI003_Battle.Inst.OpenWorldBossWinPanel());
                    }
                    else
                    {
                        StartCoroutine(UI003_Battle.Inst.OpenWinPanel());
                    }
                }
                else if (RoundCounter > BattleMain.Inst.BattleMaxRound)
                {
                    print("回合10 時間到 輸了");
                    GameEndingResult();
                    if (GameMain.Inst.BattleType == EnumState.enumBattleType.WorldBoss)
                    {
                        StartCoroutine(UI003_Battle.Inst.OpenWorldBossLosePanel());
                    }
                    else
                    {
                        StartCoroutine(UI003_Battle.Inst.OpenLosePanel());
                    }
                }
            }
        }

        // Runs after the checks above; an empty PlayersInPack counts as nobody left, so it loses
        // as well.
        if (PlayersInPack != null)
        {
            bool tmp = true;
            for (int i = 0; i < PlayersInPack.Count; i++)
            {
                if (PlayersInPack[i].GetHP() > 0)
                {
                    tmp = false;
                    break;
                }
            }

            if (tmp)
            {
                print("沒隊友可招喚 輸了");
                GameEndingResult();
                if (GameMain.Inst.BattleType == EnumState.enumBattleType.WorldBoss)
                {
                    StartCoroutine(UI003_Battle.Inst.OpenWorldBossLosePanel());
                }
                else
                {
                    StartCoroutine(UI003_Battle.Inst.OpenLosePanel());
                }
            }
        }
    }

    public void GameEndingResult()
    {
        // Setting Ending first makes GameEndCheck, AttackEnd and ResetRound stop acting on later
        // calls; then every tile's end mask is closed.
        BattleTurn = TurnEnum.Ending;
        for (int i = 0; i < Tiles.Length; i++)
        {
            if (Tiles[i].EndTileMask != null)
            {
                Tiles[i].CloseEndMask();
            }
        }
    }

    /// <summary>
    /// 重計算 顯示以及移動用的
    /// </summary>
    public CharacterUnit CellToExangeCharacter(HexCell cell)
    {
        //在玩家中
        for (int i = 0; i < Players.Count; i++)
        {
            // Players are searched before Enemys, so a player unit wins if both lists hold a unit
            // on the cell; null when no unit's Cell matches.
            if (Players[i].Cell == cell)
            {
                return Players[i];
            }
        }
        //在敵人中
        for (int i = 0; i < Enemys.Count; i++)
        {
            if (Enemys[i].Cell == cell)
            {
                return Enemys[i];
            }
        }

        return null;
    }
}
