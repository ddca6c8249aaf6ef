/*
 * Drives test scenes through the Play helper and checks what appears on screen. Play.Start loads a
 * scene, and Play.Type runs scripted commands in order: frames, taps, method calls and field sets.
 * Labels, active flags and spawned clones are then read back. Each test starts its own scene, so
 * no state carries over between tests. The covered tools are the effect picker and particle
 * viewer, the square and hex map editors, the FPS overlay, and the debug overrides that the login
 * flow reads on its way to a camp or a battle.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>Particle previews, map editors, debug overlay and overrides.</summary>
    public class ToolSceneTests
    {
        /// <summary>
        /// Path prefix of the popup list's rows; a row index is appended to it, so Grid + "1" is
        /// the second row.
        /// </summary>
        const string Grid = "UI Root/PopupList/Scroll View/Grid/";


        [Fact]
        public void ParticlePreviewSpawnsThePickedEffectOnThePlane()
        {
            Play.Start("TestMain");
            // One frame lets the scene's start run before any label is read.
            Play.Type("frames 1");
            Assert.Equal("Bullet", Play.Label("UI Root/ClassList/Label"));
            Assert.Equal("<< Bullet_01 >>", Play.Label("UI Root/name"));

            // Opens the category list, picks its third entry, opens the effect popup, picks its
            // second row, then taps the plane. The popup's rows are filled from the current
            // category, so the category has to be picked first.
            Play.Type("call TestMain ClassListClick", "call TestMain ClassListItemClick \"UI Root/ClassList/Scroll View/2\"",
                "call TestMain PopupListClick", "call TestMain PopupListItemClick \"" + Grid + "1\"", "tap Plane");
            Assert.Equal("Standard", Play.Label("UI Root/ClassList/Label"));
            // Row 0 names the category's first effect, while the label shows the picked row 1.
            Assert.Equal("Hit_01", Play.Label(Grid + "0/Label"));
            Assert.Equal("Hit_02", Play.Label("UI Root/PopupList/Label"));
            Assert.False(Play.Active("UI Root/PopupList/Scroll View"));
            GameObject fx = Play.Find("Hit_02(Clone)");
            // A standard effect spawns exactly at the plane's position.
            Assert.Equal(Play.Find("Plane").transform.position, fx.transform.position);

            // Harmless mistake: a tap on anything but the plane spawns nothing.
            Play.Type("tap \"Main Camera\"", "frames 1");
            // Still exactly one clone among the root objects after the camera tap.
            Assert.Single(EngineHost.Roots, g => g.name.EndsWith("(Clone)"));
        }

        [Fact]
        public void EachEffectCategoryLivesByItsOwnRules()
        {
            Play.Start("TestMain");
            Play.Type("frames 1");
            // Bullets fly 20 units a second and are hidden after 2 s.
            Play.Type("tap Plane", "frames 30");
            GameObject bullet = Play.Find("Bullet_01(Clone)");
            Assert.Equal(10f, bullet.transform.position.magnitude, 2);
            // 30 + 95 = 125 frames, about 2.08 s, which is just past the 2 s limit.
            Play.Type("frames 95");
            Assert.False(bullet.activeSelf);

            // Conservation effects stay until the category changes.
            Play.Type("call TestMain ClassListItemClick \"UI Root/ClassList/Scroll View/1\"", "tap Plane", "frames 200");
            Assert.True(Play.Active("Aura_01(Clone)"));
            Play.Type("call TestMain ClassListItemClick \"UI Root/ClassList/Scroll View/2\"", "frames 1");
            // A category change destroys the aura rather than hiding it.
            Assert.Null(Play.Find("Aura_01(Clone)"));

            // Standard effects stay in place and are hidden after 2 s.
            Play.Type("tap Plane", "frames 60");
            GameObject hit = Play.Find("Hit_01(Clone)");
            // The plane sits at the origin, so the effect stays where it spawned.
            Assert.Equal(Vector3.zero, hit.transform.position);
            // 60 + 65 = 125 frames again, just past 2 s.
            Play.Type("frames 65");
            Assert.False(hit.activeSelf);

            // The effect list only grows: a shorter category hides the rows it does not use.
            Play.Type("call TestMain ClassListItemClick \"UI Root/ClassList/Scroll View/0\"");
            // Back at category 0: row 1 was made for the longer standard list and stays, but
            // inactive.
            Assert.False(Play.Find(Grid + "1").activeSelf);
            Assert.Equal("Bullet_01", Play.Label(Grid + "0/Label"));
        }

        [Fact]
        public void ParticleViewerSpawnsThePickedEffectForItsTime()
        {
            Play.Start("ParticleViewr");
            Play.Type("frames 1");
            Assert.Equal("<< P0001 >>", Play.Label("UI Root/name"));
            // OnClick on the popup list opens its scroll view.
            Play.Type("call \"UI Root/PopupList\" OnClick");
            Assert.True(Play.Active("UI Root/PopupList/Scroll View"));
            Play.Type("call ParticleViewr PopupListItemClick \"" + Grid + "1\"", "tap Plane");
            Assert.Equal("<< P9813 >>", Play.Label("UI Root/name"));
            Assert.False(Play.Active("UI Root/PopupList/Scroll View"));
            // Only an effect whose name has "0" second flies; each is removed after its time.
            GameObject fx = Play.Find("P9813(Clone)");
            // "P9813" has no "0", so no FXMove is attached.
            Assert.False(fx.TryGetComponent(out FXMove _));
            Play.Type("frames 100");
            Assert.NotNull(Play.Find("P9813(Clone)"));
            // The effect is gone somewhere between 100 and 130 frames after the tap.
            Play.Type("frames 30");
            Assert.Null(Play.Find("P9813(Clone)"));

            Play.Type("call ParticleViewr PopupListItemClick \"" + Grid + "0\"", "tap Plane");
            // "P0001" contains "0", so this clone carries FXMove.
            Assert.True(Play.Find("P0001(Clone)").TryGetComponent(out FXMove _));
        }

        [Fact]
        public void MapEditorLoadsTheTablesAndRebuildsTheTileModels()
        {
            // Fills the tile table with an empty list; GetTileData(1) still answers after start,
            // so the scene loads the tables itself.
            DataTableManager.Instance.LoadIntoTable(EnumDataTables.TileData, "[]");
            Play.Start("MapEditor");
            Play.Type("frames 1");
            Assert.Equal("ground_012", DataTableManager.GetTileData(1).Model);

            // Every half second each board tile but the hidden corners gets its models anew.
            Play.Type("frames 20");
            // 21 frames in, before the first half-second rebuild, tile 12 has no models yet.
            Assert.Equal(0, Play.Find("Map/12").transform.childCount);
            // Two rebuilds in a row: the child count staying at 2 shows that old models are
            // removed before the new ones are added.
            for (int round = 0; round < 2; round++)
            {
                Play.Type("frames 31");
                Transform middle = Play.Find("Map/12").transform;
                Assert.Equal(2, middle.childCount);
                Assert.Equal(Vector3.zero, middle.Find("ground_012(Clone)").localPosition);
                Vector3 rock = middle.Find("rock_01(Clone)").position;
                // The rock keeps the tile's x and z but is raised to y 0.7.
                Assert.Equal(new Vector3(middle.position.x, 0.7f, middle.position.z), rock);
                // Tile 1 gets only its ground model, and corner tiles 0 and 24 get nothing.
                Assert.Equal(1, Play.Find("Map/1").transform.childCount);
                Assert.Equal(0, Play.Find("Map/0").transform.childCount);
                Assert.Equal(0, Play.Find("Map/24").transform.childCount);
            }
        }

        [Fact]
        public void HexMapEditorLaysOutCellsAndFindsTheTappedOne()
        {
            Play.Start("HexMapEditor");
            Play.Type("frames 1");
            var errors = new List<string>();
            // Collects every message that is not a plain log (warnings, errors, exceptions), so
            // the taps below can be checked for running quietly.
            Application.RegisterLogCallback((text, stack, type) => { if (type != LogType.Log) errors.Add(text); });
            // Arguments are column, row and array index.
            Play.Type("call HexGrid InitTile 3 4 23", "call HexGrid InitTile 0 1 5");
            HexCell[] cells = HexGrid.Inst.cells;
            // Offset to cube coordinates: x = column − row/2 (integer division), z = row, y = −x −
            // z. For (3, 4): x = 3 − 2 = 1, y = −5. For (0, 1): x = 0 − 0 = 0, y = −1.
            Assert.Equal("(1, -5, 4)", cells[23].coordinates.ToString());
            Assert.Equal("(0, -1, 1)", cells[5].coordinates.ToString());
            // An even row's cell sits column × two inner radii across.
            Assert.Equal(3 * HexMetrics.innerRadius * 2f, cells[23].transform.localPosition.x, 4);
            // Odd rows shift half a cell on x: (0 + 0.5) × 2 × innerRadius = innerRadius.
            Assert.Equal(HexMetrics.innerRadius, cells[5].transform.localPosition.x, 4);
            Assert.Equal(1.5f, cells[5].transform.localPosition.z, 4);

            // A tap on each cell finds it in the grid (the code keeps no colour on it); the palette has four colours.
            Assert.Equal("", Play.Type("call HexMapEditor SelectColor 3"));
            // "#1" and "#2" address same-named sibling clones.
            Assert.Equal("", Play.Type("tap \"HexGrid/HexCellLocal(Clone)#1\"", "tap \"HexGrid/HexCellLocal(Clone)#2\""));
            Assert.Empty(errors);
            // Index 4 throws, so the palette holds four colours.
            Assert.StartsWith("error: Index was outside", Play.Type("call HexMapEditor SelectColor 4"));
        }

        [Fact]
        public void FpsOverlayShowsTheAveragedFrameTime()
        {
            Play.Start("TestMain");
            Play.Type("frames 1");
            // The readings fit a running average that starts at 0 and moves a tenth of the way
            // toward each 16.7 ms frame: 0.1 × 16.7 ≈ 1.7 ms (600 fps), then 1.7 + 0.1 × 15 ≈ 3.2
            // ms (316 fps). After 200 frames it has settled at 16.7 ms.
            Assert.Equal("FPSDisplay [gui] 1.7 ms (600 fps)\n", Play.Type("screen FPSDisplay"));
            Assert.Equal("FPSDisplay [gui] 3.2 ms (316 fps)\n", Play.Type("frames 1", "screen FPSDisplay"));
            Assert.Equal("FPSDisplay [gui] 16.7 ms (60 fps)\n", Play.Type("frames 200", "screen FPSDisplay"));

            // Its "Debug" toggle (top left, 200-300 px across, 30 px high) shows the log lines, and a second press hides them.
            Debug.Log("particles loaded");
            // The press falls inside the toggle's 200–300 px span.
            Assert.Contains("FPSDisplay [gui] particles loaded\n", Play.Type("press 250 705", "screen FPSDisplay"));
            Assert.DoesNotContain("particles loaded", Play.Type("press 250 705", "screen FPSDisplay"));
        }

        [Fact]
        public void CampDebugOverrideBuildsTheForcedMap()
        {
            Play.Start("Login");
            // Both overrides must be set before the start button, which is the point where they
            // are read.
            Play.Type("frames 2", "set GameMain StartToDebug true", "set GameMain LocalMapTestID 60002");
            Play.Type("call \"UI Root/UI001_Login\" ClickToStart", "frames 200");
            // The forced stage id ends up in the save data.
            Assert.Equal(60002, (int)GameMain.saveData.CurrentStageID);
            Assert.NotNull(Play.Find("MapOriginPos/2000"));
            // Only the forced map's tiles are built.
            Assert.Null(Play.Find("MapOriginPos/900"));
            Assert.Equal("Sprout Meadow", Play.Label("UI Root/UI014_LocalCamp/UpPanel/TitleLabel"));
        }

        [Theory]
        [InlineData(false, 0u, 0u, "icon_10100")]      // the boss tile's own camp 88002
        [InlineData(true, 88001u, 0u, "icon_10042")]   // the forced camp
        [InlineData(true, 0u, 6001u, "icon_10042")]    // a forced map alone fights the default camp 88001
        [InlineData(true, 0u, 0u, null)]               // neither: no battle is built
        public void BattleDebugOverrideForcesTheStage(bool debug, uint stage, uint map, string enemy)
        {
            Play.Start("Login");
            // Plays through the opening tutorial, then walks tiles 921 and 920 to the camp tile
            // 910.
            Play.Type("frames 2", "call \"UI Root/UI001_Login\" ClickToStart", "frames 200",
                "call \"UI Root/UI030_NewLession\" EndLessionClick", "frames 2");
            foreach (int tile in new[] { 921, 920 }) Play.Type("tap MapOriginPos/" + tile, "frames 16", "call \"UI Root/UI030_NewLession\" EndLessionClick");
            Play.Type("tap MapOriginPos/910", "frames 2");
            // The overrides are set only after the camp is open and before the raid, which is
            // where they are read.
            Play.Type("set GameMain SkillDebug " + debug, "set GameMain StageID " + stage, "set GameMain MapID " + map);
            Play.Type("call \"UI Root/UI014_LocalCamp\" RaidToBattle", "frames 300");
            // In every case the camp id stays the boss tile's own; the overrides change only the
            // stage that is built.
            Assert.Equal(88002u, GameMain.Inst.BattleCampID);
            if (enemy == null) Assert.True(StageInfo.Inst == null);
            else Assert.Equal(enemy, Play.Sprite("UI Root/UI003_Battle/MainPanel/Enemys/0/icon"));
        }
    }
}
