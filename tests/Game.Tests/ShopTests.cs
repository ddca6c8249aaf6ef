/*
 * Drives the shop, energy-cap, limited-time sale and raid-count screens by typing commands through
 * Play, then checks save fields, bag contents and UI labels. Each test begins from a new profile
 * made by Play.ToHub or Play.FirstCamp. ToHub's setup lambda edits the save before it is written
 * and reloaded. Buys go through StandInStore, which Play.Start leaves unpaid, so each test first
 * proves that an unpaid buy grants nothing and then sets PayNextPurchase to make the next buy pay.
 * Sale timing is steered by backdating SaleIAPStartTimeTicks by whole periods plus one hour.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

namespace Game.Tests
{
    /// <summary>Shop, energy cap for gold, limited-time sale and raid counts over the stand-in store.</summary>
    public class ShopTests
    {
        const string Hub = "\"UI Root/UI002_Main\"";
        const string Camp = "\"UI Root/UI014_LocalCamp\"";
        const string Yes = "call \"UI Root/UI000_Common/QuesConfirmDialog/Yes\" OnClick";
        const string Sale = "UI Root/UI002_Main/SalePage/";
        /// <summary>
        /// Six hours in ticks: 6 × 36,000,000,000 = 216,000,000,000. Backdating by n periods plus
        /// one hour puts the clock one hour into period n, which is why the sale timer later reads
        /// just under five hours.
        /// </summary>
        const long Period = 6 * TimeSpan.TicksPerHour;

        [Fact]
        public void ShopWaitsForAServerThatDoesNotAnswerThenSaysSo()
        {
            Play.ToHub();
            // Port 0 makes the OS pick a free loopback port. Stopping the listener right after
            // leaves that port closed, so nothing there will answer.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            string closed = "127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            // Points every host in the map at the closed port so the shop's connection cannot
            // succeed. The loop walks a copy of the keys because it writes to the map while
            // looping.
            foreach (string host in EngineHost.HostMap.Keys.ToList()) EngineHost.HostMap[host] = closed;

            Play.Type("call " + Hub + " ShopOpen", "frames 300");
            Assert.Null(Play.ShownDialog());   // the game waits 10 s for the ping
            // After 400 more frames the wait has run out: the dialog with string 50202 is up and
            // the shop panel was never opened.
            Play.Type("frames 400");
            Assert.Equal(Play.Text(50202), Play.ShownDialog());
            Assert.False(Play.Active("UI Root/UI029_Shop"));
        }

        [Fact]
        public void ShopListsPricesRefusesUnpaidAndGrantsPaid()
        {
            Play.FirstCamp();
            Play.Type("call " + Camp + " ShopOpen", "frames 2");
            // A FirstCamp profile has not finished the first tutorial, so ShopOpen is refused with
            // string 50198 and the shop stays closed.
            Assert.Equal(Play.Text(50198), Play.Dialog());
            Assert.False(Play.Active("UI Root/UI029_Shop"));

            // Set only in memory; that is enough for the next ShopOpen to go through.
            GameMain.saveData.NewTeachIsOvered_1 = true;
            Play.Type("call " + Camp + " ShopOpen", "frames 30");
            const string slot = "UI Root/UI029_Shop/Missions/Scroll View/Grid/Board(Clone)";
            Assert.Equal("50 Gold", Play.Label(slot + "/TitleLabel"));
            Assert.Equal("NT$" + StandInStore.PriceOf(IAPManager.PRODUCT_StoreGold50), Play.Label(slot + "/Bye/Lable"));

            string buy = "call \"UI Root/UI029_Shop\" BuyIAP \"" + slot + "\"";
            Play.Type(buy, "frames 3");
            // Unpaid buy: gold stays at the new profile's 30, and no loading animation is left on
            // screen.
            Assert.Equal(30, (int)GameMain.saveData.Gold);
            Assert.False(Play.Active("UI Root/UI000_Common/ServerLoadingAnm"));

            StandInStore.PayNextPurchase = true;
            Play.Type(buy, "frames 3");
            // Paid buy: 30 + 50 = 80. The gold is checked in memory, in the shop label and in the
            // file read back by LoadData, so the grant was saved.
            Assert.Equal(80, (int)GameMain.saveData.Gold);
            Assert.Equal("80", Play.Label("UI Root/UI029_Shop/UpPanel/GoldLabel"));
            Assert.Equal(80, (int)SaveLoadData.LoadData().Gold);
        }

        [Fact]
        public void EnergyCapIsBoughtOnceForGold()
        {
            Play.ToHub(s => s.Gold = 1000);
            Play.Type("call " + Hub + " PlusEnergyClick", "frames 2");
            Assert.Equal(Play.Text(50561), Play.Label("UI Root/UI000_Common/QuesConfirmDialog/Text"));
            Play.Type(Yes, "frames 2");
            // The cap rises to 30 and gold drops 1000 → 500, so the cap costs 500 gold.
            Assert.Equal("/30", Play.Label("UI Root/UI002_Main/UpPanel/MoveMaxLabel"));
            Assert.Equal("500", Play.Label("UI Root/UI002_Main/UpPanel/GoldLabel"));

            // Harmless mistake: buying it a second time.
            Play.Type("call " + Hub + " PlusEnergyClick", "frames 2");
            // A second try gives string 50566 and changes neither gold nor the cap.
            Assert.Equal(Play.Text(50566), Play.Dialog());
            Assert.Equal(500, (int)GameMain.saveData.Gold);
            Assert.Equal(30, GameMain.saveData.EnergyLimitValue);
        }

        [Fact]
        public void SaleSellsForGoldAndMoneyOffersStayUnpaid()
        {
            // Eight periods in: the Pandora's box pair, one for 1 gold, ten through the store.
            Play.ToHub(s => s.SaleIAPStartTimeTicks = DateTime.Now.Ticks - 8 * Period - TimeSpan.TicksPerHour);
            // Baseline count of bag entries (stacks, not units). Each granted item is expected to
            // add one entry.
            int items = GameMain.Inst.ItemPack.Count;

            Play.Type("call " + Hub + " OpenSale", "frames 2");
            Assert.Equal("X1", Play.Label(Sale + "Sale/AmountLabel"));
            Assert.Equal("1", Play.Label(Sale + "Sale/GoldOKBtn/Label"));
            Play.Type("call " + Hub + " BuyIAPSale", "frames 2");
            Assert.Equal(Play.Text(50483), Play.Label(Sale + "BuyEfLabel"));
            // The single offer costs 1 gold: 30 → 29, with one new bag entry and the 50483 effect
            // text.
            Assert.Equal(29, (int)GameMain.saveData.Gold);
            Assert.Equal(items + 1, GameMain.Inst.ItemPack.Count);
            // Closing the effect and reopening the sale shows the pair's second offer, the
            // ten-pack, priced through the store.
            Play.Type("call " + Hub + " CloseIAPComplete", "call " + Hub + " OpenSale", "frames 2");
            Assert.Equal("X10", Play.Label(Sale + "Sale/AmountLabel"));
            Assert.Equal("NT$" + StandInStore.PriceOf("pandorasboxten"), Play.Label(Sale + "Sale/IAPOKBtn/Label"));

            Play.Type("call " + Hub + " BuyIAPSale", "frames 3");
            // Unpaid: no new entries, and the sale page stays open.
            Assert.Equal(items + 1, GameMain.Inst.ItemPack.Count);
            Assert.True(Play.Active(Sale + "Sale"));

            StandInStore.PayNextPurchase = true;
            Play.Type("call " + Hub + " BuyIAPSale", "frames 3");
            Assert.Equal(Play.Text(50482), Play.Label(Sale + "BuyEfLabel"));
            Assert.Equal(items + 11, GameMain.Inst.ItemPack.Count);
            // Paid: ten more entries, 1 + 10 = 11 over the baseline. The index moves past this
            // pair's two offers (16 and 17) to 18.
            Assert.Equal(18, GameMain.saveData.SaleIAPCurrentIndex);
        }

        [Theory]
        [InlineData(17, 0, 14)]    // ten pairs rotate: period 17 is pair 7 again
        [InlineData(8, 17, 17)]    // once the single is bought, the pair's ten-pack stays up until the period ends
        [InlineData(8, 15, 16)]    // a new period moves on to the next pair's single
        public void SaleOfferRotatesEverySixHours(int periods, int stored, int index)
        {
            Play.ToHub(s =>
            {
                // Backdating by a whole number of periods plus one hour puts the game one hour
                // into the given period.
                s.SaleIAPStartTimeTicks = DateTime.Now.Ticks - periods * Period - TimeSpan.TicksPerHour;
                s.SaleIAPCurrentIndex = stored;
            });
            Play.Type("call " + Hub + " OpenSale", "frames 2");
            Assert.Equal(index, GameMain.saveData.SaleIAPCurrentIndex);
            // Even indexes are a pair's single (X1) and odd ones its ten-pack (X10).
            Assert.Equal(index % 2 == 0 ? "X1" : "X10", Play.Label(Sale + "Sale/AmountLabel"));
            // One hour into a six-hour period leaves just under five hours on the timer.
            Assert.StartsWith("04:59:", Play.Label("UI Root/UI002_Main/MainPanel/SaleObj/TimeLabel"));
        }

        [Fact]
        public void GoldBuysAreRefusedWithoutEnoughGold()
        {
            Play.ToHub(s =>
            {
                s.Gold = 0;
                s.SaleIAPStartTimeTicks = DateTime.Now.Ticks - 8 * Period - TimeSpan.TicksPerHour;
            });
            int items = GameMain.Inst.ItemPack.Count;
            Play.Type("call " + Hub + " PlusEnergyClick", "frames 2");
            Assert.Equal(Play.Text(50103), Play.Dialog());
            // With no gold the cap purchase is refused with 50103, and the limit stays at the base
            // 20 (30 after a purchase).
            Assert.Equal(20, GameMain.saveData.EnergyLimitValue);

            // Dismisses the refusal, then tries the 1-gold single: it is refused the same way, no
            // item is added and the index stays at period 8's single, 16.
            Play.Type("call \"UI Root/UI000_Common/ConfirmDialog/Yes\" OnClick", "call " + Hub + " OpenSale", "call " + Hub + " BuyIAPSale", "frames 2");
            Assert.Equal(Play.Text(50103), Play.Dialog());
            Assert.Equal(items, GameMain.Inst.ItemPack.Count);
            Assert.Equal(16, GameMain.saveData.SaleIAPCurrentIndex);
        }

        [Fact]
        public void RaidCountsAreSoldOnlyWhenPaid()
        {
            Play.FirstCamp();
            GameMain.saveData.NewTeachIsOvered_1 = GameMain.saveData.NewTeachIsOvered_2 = GameMain.saveData.NewTeachIsOvered_3 = true;
            GameMain.saveData.RaidsRemainingCount = 10;
            // Closes the welcome lesson and taps two camp map tiles, giving the frames needed
            // between them, so the raids panel comes up.
            Play.Type("call \"UI Root/UI030_NewLession\" EndLessionClick", "frames 60", "tap MapOriginPos/921", "frames 200", "tap MapOriginPos/911", "frames 2");
            Assert.True(Play.Active("UI Root/UI014_LocalCamp/RaidsPanel/RaidPlusIcon"));
            Play.Type("call " + Camp + " OpenRaidsIAPPage", "frames 2");
            const string page = "UI Root/UI014_LocalCamp/RaidsPanel/SalePage/";
            Assert.Equal("NT$" + StandInStore.PriceOf(IAPManager.PRODUCT_RaidsCount50), Play.Label(page + "Sale/IAPOKBtn/Label"));

            Play.Type("call " + Camp + " BuyRaidsIAP", "frames 3");
            // Unpaid: the count stays at the 10 set above.
            Assert.Equal(10, GameMain.saveData.RaidsRemainingCount);

            StandInStore.PayNextPurchase = true;
            Play.Type("call " + Camp + " BuyRaidsIAP", "frames 3");
            // Paid: 10 + 50 = 60, and the effect label reads "+50".
            Assert.Equal(60, GameMain.saveData.RaidsRemainingCount);
            Assert.Equal("+50", Play.Label(page + "BuyEfLabel"));
            Play.Type("call " + Camp + " CloseSalePage", "frames 2");
            // After the page closes, the free-count label shows string 50521 followed by the new
            // count.
            Assert.Equal(Play.Text(50521) + "60", Play.Label("UI Root/UI014_LocalCamp/RaidsPanel/FreeLabel"));
        }
    }
}
