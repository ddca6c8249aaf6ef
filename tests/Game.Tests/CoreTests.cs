/*
 * Checks two rules the rest of the game leans on, driving the engine through Play and EngineHost:
 * a timed self-destroy component keeps its object alive until its time has run, and the item pack
 * spreads added units over stacks no larger than the item's StackAmount.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>Rules the engine's life cycle and the game's item packs rest on.</summary>
    public class CoreTests
    {
        [Fact]
        public void TimedEffectRemovesItsObjectAfterItsTime()
        {
            Play.Start("Login");
            var fx = new GameObject("fx");
            fx.AddComponent<Red_destroyThisTimed>().destroyTime = 2;
            // With a destroyTime of 2, the object must still exist after 115 frames and be gone 10
            // frames later.
            EngineHost.Frames(115);
            Assert.True(fx != null);
            EngineHost.Frames(10);
            // A destroyed Unity object compares equal to null through the engine's overloaded ==,
            // so this checks destruction, not the reference.
            Assert.True(fx == null);
        }

        [Fact]
        public void ItemPackFillsAStackBeforeStartingAnother()
        {
            Play.Start("Login");
            Play.Type("frames 2");
            GameMain.Inst.ItemPack.Clear();
            DataTableManager.GetItemData(50012).StackAmount = 3;
            for (int i = 0; i < 4; i++)
                ItemManager.Inst.AddItem(ItemManager.Inst.CreateItem(50012));
            ItemUnit extra = ItemManager.Inst.CreateItem(50012);
            extra.Amount = 3;
            ItemManager.Inst.AddItem(extra);

            // Restored before the assertion, so a failing check does not leave the changed stack
            // size in the shared table.
            DataTableManager.GetItemData(50012).StackAmount = 1;
            // Seven units at a stack size of 3 are expected as stacks of 1, 3 and 3; sorting keeps
            // the order of pack entries out of the check.
            Assert.Equal(new[] { 1, 3, 3 }, GameMain.Inst.ItemPack.Values.Select(u => (int)u.Amount).OrderBy(a => a));
        }
    }
}
