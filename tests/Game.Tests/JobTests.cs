/*
 * Plays each job of the game through HostRun as a script of commands, either from a new game or
 * from a save prepared with Seed, and checks what the host printed and saved. The checks read
 * screen dumps, single text values, logged lines such as sound:, facebook: and ad:, and the saved
 * prefs. Screen(n) counts only screen commands in script order, so editing a script can shift the
 * indices its assertions use. The coin and gem checks for the Seed.Rich runs assume a start of
 * 1,000,000 coins and 100 gems, as the level-up and purchase tests show.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>One test for each job of the game, played through the host as a player would.</summary>
    public class JobTests
    {
        const string Coins = HostRun.Coins, Gems = HostRun.Gems, Notice = HostRun.Notice;
        const string Level = "Canvas/GamePage/TopBar/TxtLevel";
        const string Drivers = "Canvas/GamePage/RunningSlots/TxtValue";
        /// <summary>
        /// Clicks pick the n-th clone with [n], but the printed lines name rows without an index,
        /// so an assertion on CarRow matches any row.
        /// </summary>
        const string CarRow = "Canvas/ShopPage/Cars/Scroll/Content/CarShopItem(Clone)";

        /// <summary>
        /// "1.5K" gives 1500 and "20" gives 20; no other suffix is handled.
        /// </summary>
        static double Number(string text) { return double.Parse(text.Replace("K", "")) * (text.EndsWith("K") ? 1000 : 1); }

        /// <summary>
        /// Repeat(2, "a; b") gives "a; b; a; b"; callers add their own "; " before and after.
        /// </summary>
        static string Repeat(int times, string commands) { return string.Join("; ", Enumerable.Repeat(commands, times)); }

        [Fact]
        public void Start_LoadingShowsTheBestCarThenANewGameOpens()
        {
            // Passing the Loading scene stops Play from adding its opening wait, so the first
            // screen is still mid-load; the regex wants the bar between 0.1 and 0.8 filled.
            var run = new HostRun().Play("screen; wait 1; screen", "Loading");
            Assert.Contains("Canvas/CarIcon image:Scooter", run.Output);
            Assert.Matches(@"Canvas/Progress image:LoadingBar fill:0\.[1-8]", run.Output);
            for (int i = 0; i < 4; i++) Assert.Contains("InGame/Slot" + i + "/Car image:Scooter", run.Output);
            Assert.Contains("InGame/Slot4/Plus image:Plus", run.Output);
            // A new game has five slots: four with cars and Slot4 showing the plus to buy more.
            Assert.DoesNotContain("InGame/Slot5/", run.Output);
            Assert.Equal("20", run.Text(Coins));
            Assert.Equal("3", run.Text(Gems));
            Assert.Equal("1", run.Text(Level));
            Assert.Equal("0/2", run.Text(Drivers));
            Assert.Contains("sound: MenuMusic", run.Output);
        }

        [Fact]
        public void Tutorial_LeadsThroughTheFirstStepsAndAnUnfinishedOneWipesTheSave()
        {
            // Quits the unlock page midway through the tutorial, so the save still holds
            // IsTutorial as "true".
            var first = new HostRun().Play("drag InGame/Slot0 InGame/Slot1; wait 0.4; click Canvas/UnlockPage/ButtonQuit");
            Assert.Equal("true", first.Saved.String["IsTutorial"]);

            // Reuses the first run's folder. Screen(0) comes before any move, so a Scooter in
            // Slot1 shows the car merged in the first run is gone.
            var run = new HostRun(first.Data).Play(
                "screen InGame; drag InGame/Slot0 InGame/Slot1; wait 0.4; click Canvas/UnlockPage/ButtonQuit; screen Canvas/Tutorial; " +
                "drag InGame/Slot1 0 4; wait 0.4; wait 50; click Canvas/GamePage/ButtonQuickBuy; click Canvas/GamePage/ButtonX2Speed; wait 1; " +
                "screen Canvas/Tutorial; click Canvas/X2SpeedPage/ButtonGem; click Canvas/X2SpeedPage/ButtonQuit; wait 1; screen");
            Assert.Contains("InGame/Slot1/Car image:Scooter", run.Screen(0));
            Assert.Contains("Canvas/Tutorial/Hand image:Hand", run.Screen(1));
            Assert.Contains("facebook: event Tutorial_SetCarToRoad", run.Output);
            Assert.Contains("facebook: event Tutorial_X2", run.Output);
            Assert.Contains("facebook: event FinishTutorialIn", run.Output);
            var end = run.Screen(-1);
            Assert.Contains("Canvas/GamePage/BottomBar/ButtonShop ", end);
            Assert.Contains("Canvas/UFO/Craft ", end);
            Assert.DoesNotContain("Canvas/Tutorial/Hand", end);
            Assert.Equal(1, run.Saved.Int["IsFinish"]);
            // A finished tutorial leaves IsTutorial saved as an empty string rather than removing
            // the key.
            Assert.Equal("", run.Saved.String["IsTutorial"]);
        }

        [Fact]
        public void Merge_SameLevelsMakeTheNextOtherwiseTheCarsSwap()
        {
            // Each drag is traced by the asserts below. Slot0 onto Slot1 merges into a Mini in
            // Slot1. The Mini onto the Hatchback in Slot2 swaps them. The Mini onto the emptied
            // Slot0 moves it and leaves Slot2 empty. The two Starships in Slot3 and Slot4 stay
            // apart.
            var run = new HostRun(Seed.Write(() => { Seed.Finished(); Seed.Cars(5, 0, 0, 2, 39, 39); })).Play(
                "drag InGame/Slot0 InGame/Slot1; wait 0.4; screen Canvas/UnlockPage; click Canvas/UnlockPage/ButtonQuit; wait 1; " +
                "drag InGame/Slot1 InGame/Slot2; wait 0.4; wait 1; drag InGame/Slot2 InGame/Slot0; wait 0.4; wait 1; drag InGame/Slot3 InGame/Slot4; wait 0.4; wait 1; screen InGame");
            Assert.Contains("Canvas/UnlockPage/NewCar image:Mini", run.Output);
            var board = run.Screen(-1);
            Assert.Contains("InGame/Slot0/Car image:Mini", board);
            Assert.Contains("InGame/Slot1/Car image:Hatchback", board);
            Assert.DoesNotContain("InGame/Slot2/Car", board);
            Assert.Contains("InGame/Slot3/Car image:Starship", board);
            Assert.Contains("InGame/Slot4/Car image:Starship", board);
            // Two top-level cars make no next car, so no NewCar_40 unlock appears.
            Assert.DoesNotContain("NewCar_40", run.Output);
            Assert.Equal("8", run.Saved.String["PlayerExProgress"]);

            // A quick buy into the emptied slot before the merge animation ends: the merge still pays a Mini's exp.
            var bought = Seed.Rich(() => { Seed.Cars(4, 1, 1, 0, 0); PlayerPrefs.SetInt("MaxLevelCar", 5); }).Play(
                "drag InGame/Slot0 InGame/Slot1; click Canvas/GamePage/ButtonQuickBuy; wait 1; screen InGame/Slot0");
            Assert.Contains("InGame/Slot0/Car image:Scooter", bought.Output);
            Assert.Equal("13", bought.Saved.String["PlayerExProgress"]);
        }

        [Fact]
        public void Road_CarsTakeDriverSlotsEarnOnEachSweepAndComeBack()
        {
            // The coin count shown after the wait is read as all that was earned.
            var run = Seed.Rich(null, "0").Play(
                "tap InGame/Slot0; tap InGame/Slot0; wait 0.4; drag InGame/Slot1 0 4; wait 0.4; screen Canvas/GamePage; tap InGame/Slot2; tap InGame/Slot2; wait 0.4; screen Canvas/Notify; " +
                "wait 20; screen Canvas/GamePage/TopBar; tap InGame/Slot0; screen Canvas/GamePage/RunningSlots; screen Road");
            Assert.Contains(Drivers + " text:\"2/2\"", run.Screen(0));
            Assert.Equal("No More Driver Slot!", run.Text(Notice));
            double earned = Number(run.Text(Coins));
            // Earnings come in even steps, and at least 8 must arrive within the twenty seconds.
            Assert.True(earned >= 8 && earned % 2 == 0, "earned " + earned);
            Assert.Equal("1/2", run.Text(Drivers));
            // Only one car should still be drawn on the road after the other has come back.
            Assert.Single(run.Screen(-1).Split('\n'), l => l.StartsWith("Road/Car(Clone)/Render"));
        }

        [Fact]
        public void Trash_DeletesTheCarAndRestartsTheBonusTimer()
        {
            // The wait of five seconds after the trash is too short for a box, but twelve more
            // seconds are enough for one to drop into the slot.
            var run = Seed.Rich().Play("wait 20; drag InGame/Slot0 InGame/Trash; wait 5; screen InGame/Slot0; wait 12; screen InGame/Slot0");
            Assert.Contains("sound: Trash", run.Output);
            Assert.Contains("facebook: event DeleteCar", run.Output);
            // An exact match, so any other object left in the slot, such as a box, fails it.
            Assert.Equal("InGame/Slot0/Bg image:SlotBg\nInGame/Slot0/PlusNotify image:PlusNotify\n", run.Screen(0));
            Assert.Contains("InGame/Slot0/Box(Clone)", run.Screen(1));
        }

        [Fact]
        public void QuickBuy_BuysIntoTheFirstEmptySlotWithAGrowingPrice()
        {
            // A new game's 20 coins are below the quick-buy price once a car is trashed to free a
            // slot.
            var poor = new HostRun().Play("drag InGame/Slot0 InGame/Trash; wait 0.4; click Canvas/GamePage/ButtonQuickBuy; screen Canvas/Notify");
            Assert.Equal("Not Enough Coins!", poor.Text(Notice));

            // A shop buy of the same car raises the quick-buy price that is shown and taken.
            var run = Seed.Rich().Play("click Canvas/GamePage/ButtonQuickBuy; screen Canvas/Notify; drag InGame/Slot0 InGame/Trash; wait 0.4; click Canvas/GamePage/ButtonQuickBuy; wait 1; screen; " +
                "drag InGame/Slot1 InGame/Trash; wait 0.4; drag InGame/Slot2 InGame/Trash; wait 0.4; click Canvas/GamePage/BottomBar/ButtonShop; click " + CarRow + "[0]/ButtonCoin; " +
                "click Canvas/ShopPage/ButtonQuit; screen Canvas/GamePage/ButtonQuickBuy/Price; click Canvas/GamePage/ButtonQuickBuy; wait 1");
            Assert.Contains("Canvas/Notify/NotifyItem/Text text:\"No More Parking Lot!\"", run.Output);
            Assert.Contains("InGame/Slot0/Car image:Scooter", run.Screen(1));
            // Each buy raises the price by 3: 40 is paid, 43 then shows, and after the shop buy at
            // 43 the quick buy shows 46.
            Assert.Equal("43", HostRun.TextIn(run.Screen(1), "Canvas/GamePage/ButtonQuickBuy/Price"));
            Assert.Equal("46", HostRun.TextIn(run.Screen(2), "Canvas/GamePage/ButtonQuickBuy/Price"));
            // 999871 is 1,000,000 less 40 + 43 + 46, the two quick buys and the shop buy between
            // them.
            Assert.Equal("999871", run.Saved.String["TotalCoins"]);
        }

        [Fact]
        public void BonusBox_DropsIntoAnEmptySlotAndOpensToACar()
        {
            // Sixteen seconds after Slot2 is emptied a box is in it; a tap opens it and a second
            // later a Scooter sits there.
            var run = Seed.Rich().Play("drag InGame/Slot2 InGame/Trash; wait 0.4; wait 16; screen InGame/Slot2; tap InGame/Slot2; wait 1; screen InGame/Slot2");
            Assert.Contains("InGame/Slot2/Box(Clone) image:UfoBox", run.Screen(0));
            Assert.Contains("sound: ChestExplode", run.Output);
            // This message must not appear anywhere in the run's output.
            Assert.DoesNotContain("State could not be found", run.Output);
            var after = run.Screen(-1);
            Assert.Contains("InGame/Slot2/Car image:Scooter", after);
            Assert.DoesNotContain("Box(Clone)", after);
        }

        [Fact]
        public void LevelUp_PopupShowsTheNewLevelAndPaysWhenClosed()
        {
            // Two merges, two quick buys into the freed slots and one more merge are enough exp
            // for level 2.
            var run = Seed.Rich().Play(
                "drag InGame/Slot0 InGame/Slot1; wait 0.4; click Canvas/UnlockPage/ButtonQuit; drag InGame/Slot2 InGame/Slot3; wait 0.4; wait 1; " +
                "click Canvas/GamePage/ButtonQuickBuy; click Canvas/GamePage/ButtonQuickBuy; drag InGame/Slot0 InGame/Slot2; wait 0.4; wait 1; screen Canvas/LevelUpPopup; " +
                "click Canvas/LevelUpPopup/ButtonQuit; wait 4; screen Canvas/GamePage/TopBar");
            Assert.Contains("Canvas/LevelUpPopup/Level text:\"2\"", run.Output);
            Assert.Contains("Canvas/LevelUpPopup/Gem text:\"+1\"", run.Output);
            Assert.Contains("Canvas/LevelUpPopup/Gold text:\"+157\"", run.Output);
            Assert.Equal("2", run.Text(Level));
            // 101 is the starting 100 plus the popup's one gem.
            Assert.Equal("101", run.Text(Gems));
            // The two quick buys cost 40 and 43, and closing the popup adds the 157 it showed.
            Assert.Equal(1000000 - 40 - 43 + 157, double.Parse(run.Saved.String["TotalCoins"]));
        }

        [Fact]
        public void OfflineEarning_PaysTheIncomeOfTheTimeAway()
        {
            // The first page comes from the hundred seconds away; the pause and resume make a
            // second offline return on the same run.
            var run = Seed.Rich(() =>
            {
                Seed.Cars(4, 1, 0, 0, 0);
                Seed.OnRoad(0);
                Seed.AwaySeconds(100);
                PlayerPrefs.SetFloat("X2TimeCountDown", 600);
            }).Play("screen Canvas/OfflineEarningPage; skipad; click Canvas/OfflineEarningPage/ButtonX2; wait 0.1; pause; resume; screen Canvas/OfflineEarningPage; " +
                "click Canvas/OfflineEarningPage/ButtonX3; wait 2");
            // The ad closed early pays nothing; the return after it is an offline return again, from the quit time the page keeps.
            Assert.Contains("ad: rewardedVideo", run.Output);
            // Splitting on the event name gives one more piece than matches, so this counts
            // exactly two pages.
            Assert.Equal(2, run.Output.Split("facebook: event ShowOfflineEarning").Length - 1);
            Assert.Equal("30", HostRun.TextIn(run.Screen(0), "Canvas/OfflineEarningPage/Value"));
            Assert.Equal("30", HostRun.TextIn(run.Screen(1), "Canvas/OfflineEarningPage/Value"));
            // Ninety coins are three times the 30 on the page, paid by ButtonX3; the X2 ad before
            // it paid nothing.
            Assert.Equal(1000090, double.Parse(run.Saved.String["TotalCoins"]));
            // Three gems below the starting 100, spent on the triple pay-out.
            Assert.Equal(97, run.Saved.Int["TotalGems"]);
            Assert.InRange(run.Saved.Float["X2TimeCountDown"], 390, 400.5);
        }

        [Fact]
        public void X2Speed_AddsNinetySecondsForGemsOrAnAdUpToTheCap()
        {
            // A new game cannot use the double speed yet.
            var early = new HostRun().Play("click Canvas/GamePage/ButtonX2Speed; screen Canvas/Notify");
            Assert.Equal("Not Available Yet!", early.Text(Notice));

            var run = Seed.Rich().Play("click Canvas/GamePage/ButtonX2Speed; click Canvas/X2SpeedPage/ButtonGem; screen Canvas/X2SpeedPage; click Canvas/X2SpeedPage/ButtonReward; wait 0.1");
            // One gem buy shows 01:30 on the page.
            Assert.Contains("Canvas/X2SpeedPage/Time text:\"01:30\"", run.Output);
            Assert.Contains("ad: rewardedVideo", run.Output);
            // A gem buy costs three gems, so 97 is left from 100.
            Assert.Equal(97, run.Saved.Int["TotalGems"]);
            // Ninety seconds from gems plus ninety from the ad make 180; the range allows for time
            // passing in the run.
            Assert.InRange(run.Saved.Float["X2TimeCountDown"], 178, 180);

            // Twenty-one buys of ninety seconds would be 1890, so the saved time must stop at the
            // 1800 cap.
            var capped = Seed.Rich().Play("click Canvas/GamePage/ButtonX2Speed; " + Repeat(21, "click Canvas/X2SpeedPage/ButtonGem"));
            Assert.InRange(capped.Saved.Float["X2TimeCountDown"], 1799, 1800);
        }

        [Fact]
        public void Combo_FullBarPaysFiveTimesAndDrains()
        {
            // Fifteen rounds of trashing Slot1 and quick buying into it fill the combo bar. The
            // screens come 14, 7 and 60 seconds apart.
            var run = Seed.Rich(null, "1500").Play("tap InGame/Slot0; tap InGame/Slot0; wait 0.4; " + Repeat(15, "drag InGame/Slot1 InGame/Trash; wait 0.4; click Canvas/GamePage/ButtonQuickBuy") +
                "; screen Canvas/GamePage; wait 14; screen Canvas/GamePage/TopBar; wait 7; screen Canvas/GamePage/TopBar; wait 60; screen Canvas/GamePage");
            Assert.Contains("Canvas/GamePage/X5Income text:\"x5\"", run.Screen(0));
            var first = Number(HostRun.TextIn(run.Screen(1), Coins));
            var second = Number(HostRun.TextIn(run.Screen(2), Coins));
            // During the boost, pay comes in steps of 10, so between the two top-bar screens it
            // rises by a nonzero multiple of 10.
            Assert.True(second - first >= 10 && (second - first) % 10 == 0, "paid " + (second - first));
            // Sixty seconds later the x5 label is gone, so the bar has drained.
            Assert.DoesNotContain("X5Income", run.Screen(3));
        }

        [Fact]
        public void CarShop_RowsFollowTheBestLevelAndBuysGoIntoSlots()
        {
            // Two slots are trashed so the coin buy and the gem buy each have an empty slot to
            // fill.
            var run = Seed.Rich(() => PlayerPrefs.SetInt("MaxLevelCar", 10)).Play(
                "drag InGame/Slot0 InGame/Trash; wait 0.4; drag InGame/Slot1 InGame/Trash; wait 0.4; click Canvas/GamePage/BottomBar/ButtonShop; screen Canvas/ShopPage; " +
                "click " + CarRow + "[0]/ButtonCoin; screen " + CarRow + "[0]; drag 0 -2 0 3; wait 0.1; click " + CarRow + "[7]/ButtonGem; wait 1; screen");
            var shop = run.Screen(0);
            // The rows together show a coin, free, gem and unlock button, so the rows differ by
            // level compared with the best car.
            Assert.Contains(CarRow + "/ButtonCoin ", shop);
            Assert.Contains(CarRow + "/ButtonFree ", shop);
            Assert.Contains(CarRow + "/ButtonGem/Price text:\"26\"", shop);
            Assert.Contains(CarRow + "/ButtonUnlock ", shop);
            var end = run.Screen(-1);
            Assert.Contains("InGame/Slot0/Box(Clone) image:UfoBox", end);
            Assert.Contains("InGame/Slot1/Box(Clone) image:UfoBox", end);
            // The row that was bought at 40 now shows 43.
            Assert.Contains(CarRow + "/ButtonCoin/Price text:\"43\"", run.Screen(1));
            // The gem row's 26 taken from 100 leaves 74.
            Assert.Equal(74, run.Saved.Int["TotalGems"]);

            // A coin buy far below the best may offer two levels up for an ad (a 50% roll).
            for (int attempt = 0; ; attempt++)
            {
                var offer = new HostRun(Seed.Write(() => { Seed.Finished("40"); PlayerPrefs.SetInt("MaxLevelCar", 10); })).Play(
                    "drag InGame/Slot0 InGame/Trash; wait 0.4; click Canvas/GamePage/BottomBar/ButtonShop; click " + CarRow + "[0]/ButtonCoin; screen Canvas/OptionUp2Level; " +
                    "click Canvas/OptionUp2Level/ButtonVideo; wait 0.1; screen " + CarRow + "[0]/ButtonCoin/Price; screen Canvas/GamePage/ButtonQuickBuy/Price; " +
                    "click Canvas/ShopPage/ButtonQuit; wait 1; tap InGame/Slot0; wait 1; screen InGame/Slot0");
                if (!offer.Has("Canvas/OptionUp2Level/Car2 image:Hatchback"))
                {
                    Assert.True(attempt < 12, "the offer never came");
                    continue;
                }
                // Taking the video choice gives a Hatchback in Slot0 instead of the bought car.
                Assert.Contains("InGame/Slot0/Car image:Hatchback", offer.Screen(-1));
                Assert.Contains("ad: video", offer.Output);
                // The count rises when the popup's choice buys, and the row and the quick buy show it.
                Assert.Contains(CarRow + "/ButtonCoin/Price text:\"43\"", offer.Screen(1));
                Assert.Contains("Canvas/GamePage/ButtonQuickBuy/Price text:\"43\"", offer.Screen(2));
                break;
            }
        }

        [Fact]
        public void Slots_ParkingLotsAndDriverSlotsAreBoughtUpToTheirMaximum()
        {
            // The slot counts are traced by the asserts below. Parking lots go from the four of a
            // new board to 5 with the quick buy, then 12 after seven more. Driver slots go from 2
            // to 3, then 8 after five more.
            var run = Seed.Rich(null, "10000000").Play(
                "tap InGame/Slot4; screen Canvas/QuickSlotBuy; click Canvas/QuickSlotBuy/ButtonBuy; click Canvas/GamePage/RunningSlots/ButtonDrivingSlot; screen Canvas/QuickSlotBuy; " +
                "click Canvas/QuickSlotBuy/ButtonBuy; screen InGame; click Canvas/GamePage/BottomBar/ButtonBoostShop; " +
                Repeat(7, "click Canvas/ShopPage/Boost/ParkingLots/BtnBuy") + "; " + Repeat(5, "click Canvas/ShopPage/Boost/DriverSlots/BtnBuy") + "; screen Canvas/ShopPage/Boost");
            Assert.Contains("Canvas/QuickSlotBuy/Content text:\"PURCHASE PARKING LOT?\"", run.Output);
            Assert.Contains("Canvas/QuickSlotBuy/Price text:\"200\"", run.Output);
            Assert.Contains("Canvas/QuickSlotBuy/Content text:\"PURCHASE DRIVER SLOT?\"", run.Output);
            var board = run.Screen(2);
            // Slot4 is now a working slot with a background, and the plus has moved on to Slot5.
            Assert.Contains("InGame/Slot4/Bg ", board);
            Assert.DoesNotContain("InGame/Slot4/Plus ", board);
            Assert.Contains("InGame/Slot5/Plus ", board);
            var boost = run.Screen(3);
            Assert.Contains("Canvas/ShopPage/Boost/ParkingLots/Number text:\"12/12\"", boost);
            Assert.Contains("Canvas/ShopPage/Boost/DriverSlots/Number text:\"8/8\"", boost);
            // At the maximum, both rows show MAX in place of a price.
            Assert.Contains("Canvas/ShopPage/Boost/ParkingLots/BtnMax text:\"MAX\"", boost);
            Assert.Contains("Canvas/ShopPage/Boost/DriverSlots/BtnMax text:\"MAX\"", boost);
            Assert.Equal(12, run.Saved.Int["NumSlotAvaible"]);
            Assert.Equal(8, run.Saved.Int["NumRunSlotAvaible"]);
        }

        [Fact]
        public void Backgrounds_AreBoughtWithGemsUsedAndTheSecondUnlocksByCarLevel()
        {
            const string Row = "Canvas/ShopPage/Backgrounds/Scroll/Content/BackgroundItem(Clone)";
            // Merging the two cars of this level afterwards is what unlocks the Desert background
            // shown on the configuration page.
            var run = Seed.Rich(() => { Seed.Cars(4, 14, 14, 0, 0); PlayerPrefs.SetInt("MaxLevelCar", 14); }).Play(
                "click Canvas/GamePage/BottomBar/ButtonBackgroundShop; click " + Row + "[2]/BtnBuy; click " + Row + "[2]/BtnUse; screen; click Canvas/ShopPage/ButtonQuit; " +
                "drag InGame/Slot0 InGame/Slot1; wait 0.4; click Canvas/UnlockPage/ButtonQuit; screen Canvas/ConfigurationPage");
            var shown = run.Screen(0);
            // After the buy and the use, the scene shows only snow sprites and none from the city
            // background.
            Assert.Contains(Row + "/Used text:\"USED\"", shown);
            Assert.Contains("Backgrounds/Snow/Sky sprite:SnowSky", shown);
            Assert.DoesNotContain("Backgrounds/City/", shown);
            Assert.Contains("Income/LightSnow sprite:IncomeLight", shown);
            Assert.DoesNotContain("Income/LightCity", shown);
            Assert.Contains("Canvas/ConfigurationPage/Background/Icon image:Desert", run.Output);
            // The background cost 30 of the starting 100 gems.
            Assert.Equal(70, run.Saved.Int["TotalGems"]);
        }

        [Fact]
        public void Glory_MissionsPayGemsAndDailyQuestsPayCoinsAndTheBigGift()
        {
            const string Daily = "Canvas/GloryPage/Daily/Scroll/Content/DailyQuestItem(Clone)";
            // Each skip is three clicks: skip, confirm and close the page.
            var skips = Enumerable.Range(0, 5).Select(i =>
                "click " + Daily + "[" + i + "]/ButtonSkip; click Canvas/GloryPage/ConfirmSkip/ButtonYes; click Canvas/ConfigurationPage/ButtonConfirm").ToArray();
            // Buying a driver slot first completes a mission. The screens in order are
            // achievements, the Glory button, the top bar after the claim, the whole scene after
            // the last skips and the scene after the big gift.
            var run = Seed.Rich().Play(
                "click Canvas/GamePage/RunningSlots/ButtonDrivingSlot; click Canvas/QuickSlotBuy/ButtonBuy; click Canvas/GamePage/BottomBar/ButtonGlory; screen Canvas/GloryPage/Achievements; " +
                "click Canvas/GloryPage/Tabs/TabDaily; " + skips[0] + "; screen Canvas/GamePage/BottomBar/ButtonGlory; " +
                "click Canvas/GloryPage/Tabs/TabMissions; click Canvas/GloryPage/Missions/Scroll/Content/MissionItem(Clone)[0]/ButtonClaim; click Canvas/ConfigurationPage/ButtonConfirm; wait 3; " +
                "screen Canvas/GamePage/TopBar; click Canvas/GloryPage/Tabs/TabDaily; " + string.Join("; ", skips.Skip(1)) + "; wait 3; screen; click Canvas/GloryPage/Daily/ButtonBigGift; click Canvas/ConfigurationPage/ButtonConfirm; wait 3; screen");
            Assert.Contains("Canvas/GloryPage/Achievements/Scroll/Content/AchievementItem(Clone)/Name text:\"Merger\"", run.Output);
            // A skipped quest was never waiting to be claimed, so the badge still shows the mission.
            Assert.Contains("ButtonGlory/GloryNotify image:Badge", run.Screen(1));
            // The mission pays one gem on top of the starting 100.
            Assert.Equal("101", HostRun.TextIn(run.Screen(2), Gems));
            var claimed = run.Screen(3);
            Assert.Contains(Daily + "/Checked ", claimed);
            Assert.Contains("Canvas/GloryPage/Daily/Title4/On ", claimed);
            Assert.Contains("Canvas/GloryPage/Daily/ButtonBigGift image:ButtonBigGift button:on", claimed);
            // Daily quests pay coins, which partly offset the driver slot bought at the start.
            Assert.True(double.Parse(run.Saved.String["TotalCoins"]) > 1000000 - 100);
            Assert.Equal(102, run.Saved.Int["TotalGems"]);
            // The big gift has been claimed and saved.
            Assert.Equal(1, run.Saved.Int["IsGiftClaim"]);
        }

        [Fact]
        public void Ufo_FliesInAndItsRewardCostsThreeGems()
        {
            // The where comes first, before the long wait, so its line describes the craft at the
            // start of the run.
            var run = Seed.Rich().Play("where Canvas/UFO/Craft; wait 1200; drag InGame/Slot0 InGame/Trash; wait 0.4; drag InGame/Slot1 InGame/Trash; wait 0.4; click Canvas/UFO/Craft; screen Canvas/UFOPage; click Canvas/UFOPage/ButtonGem; wait 1; screen");
            // The regex takes only the first printed x of the craft, which is the where's, and
            // checks it is at least 1080.
            Assert.True(int.Parse(System.Text.RegularExpressions.Regex.Match(run.Output, @"Canvas/UFO/Craft screen x:(-?\d+)").Groups[1].Value) >= 1080, "the waiting craft is on screen");
            Assert.Contains("facebook: event ShowUFO 1", run.Output);
            Assert.Contains("facebook: event ShowUFOPopup", run.Output);
            Assert.Contains("facebook: event GotUFOReward", run.Output);
            // The UFO reward costs three of the starting 100 gems.
            Assert.Equal(97, run.Saved.Int["TotalGems"]);
            var end = run.Screen(-1);
            // The reward is either a full combo or a box in the emptied Slot0, so the check
            // follows the description shown.
            if (run.Has("Canvas/UFOPage/Description text:\"COMBO METER MAX!\"")) Assert.Contains("Canvas/GamePage/X5Income ", end);
            else Assert.Contains("InGame/Slot0/Box(Clone)", end);
        }

        [Fact]
        public void Purchases_ShowStorePricesAndTheStoreAnswersUnpaid()
        {
            var run = Seed.Rich().Play(
                "click Canvas/GamePage/TopBar/GemBar/ButtonGemShop; screen Canvas/ShopIAP/Gems; click Canvas/ShopIAP/Gems/Scroll/Content/GemItem(Clone)[0]/ButtonBuy; screen Canvas/Notify; " +
                "click Canvas/ShopIAP/Tabs/TabDeals; screen Canvas/ShopIAP/Deals; click Canvas/ShopIAP/Deals/RemoveAds/ButtonBuy; wait 0.1; click Canvas/ShopIAP/Deals/RemoveAds/ButtonRestore");
            // Prices come from the store as formatted strings, and each purchase attempt gets a
            // failure answer.
            Assert.Contains("Canvas/ShopIAP/Gems/Scroll/Content/GemItem(Clone)/ButtonBuy/Price text:\"$0.99\"", run.Output);
            Assert.Contains("Purchasing product asychronously: 'fm07_gems_20'", run.Output);
            Assert.Contains("Canvas/Notify/NotifyItem/Text text:\"Failed\"", run.Output);
            Assert.Contains("Canvas/ShopIAP/Deals/RemoveAds/ButtonBuy/Price text:\"$0.99\"", run.Output);
            Assert.Contains("OnPurchaseFailed: FAIL. Product: 'fm07_remove_ads'", run.Output);
            Assert.Contains("RestorePurchases FAIL. Not supported on this platform", run.Output);
            // No failed purchase changes the gems or turns on the removal of ads.
            Assert.Equal(100, run.Saved.Int["TotalGems"]);
            Assert.False(run.Saved.Int.ContainsKey("EnableInterAndBanner"));
        }

        [Fact]
        public void WatchAd_GivesThreeGems()
        {
            var run = Seed.Rich().Play("click Canvas/GamePage/BottomBar/ButtonShop2; click Canvas/ShopIAP/Tabs/TabDeals; click Canvas/ShopIAP/Deals/WatchAds/ButtonWatch; wait 3");
            Assert.Contains("ad: rewardedVideo", run.Output);
            Assert.Contains("facebook: event WatchedAdsForGems", run.Output);
            // Three gems added to the starting 100.
            Assert.Equal(103, run.Saved.Int["TotalGems"]);
        }
    }
}
