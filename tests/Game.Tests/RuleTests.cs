/*
 * Checks the game's rules on its own classes. Quest and mission counting, car prices, slot repair
 * on load, the daily reset and purchases run in this process under InProcess. Offline earning and
 * levelling run through HostRun, on a save written by Seed.Write. Each in-process test holds
 * Seed.Gate and gets a new empty data folder, so PlayerPrefs and engine statics do not carry over
 * between tests. Data builds GameData on an inactive object, so only the loads each test performs
 * run. The last theory fixes the short number format shown on screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The rules the jobs rest on, run on the game's own classes in this process.</summary>
    public class RuleTests
    {
        /// <summary>Runs with the engine's statics to itself and a fresh, empty save.</summary>
        static void InProcess(Action test)
        {
            // Seed.Write and Seed.Read take this same lock while they repoint the data path, so
            // holding it for the whole test keeps them from switching the save folder during it.
            lock (Seed.Gate)
            {
                // A new folder under the temp path has no PlayerPrefs yet, so the test starts from
                // an empty save.
                Engine.SetPersistentDataPath(Seed.NewFolder());
                test();
            }
        }

        /// <summary>GameData as the scene holds it, without its Awake.</summary>
        static GameData Data()
        {
            var go = new GameObject("GameData");
            // Deactivating the object before AddComponent keeps Unity from calling Awake, so
            // GameData's own start-up does not run and the tables are filled by hand below.
            go.SetActive(false);
            var data = go.AddComponent<GameData>();
            data.CarsInfor = Build.Data<CarsInfor>("CarsInfor");
            data.DailyQuestInfors = Build.Data<DailyQuestInfors>("DailyQuestInfors");
            data.MissionInfors = Build.Data<MissionInfors>("MissionInfors");
            // Each save list is loaded with its table's row count, so Datas[i] lines up with row i
            // of that table, as the tests index them by quest type or mission row.
            data.QuickBuyDatas.Load(data.CarsInfor.Cars.Count);
            data.DailyQuestDatas.Load(data.DailyQuestInfors.Rows.Count);
            data.MissionDatas.Load(data.MissionInfors.Rows.Count);
            return data;
        }

        [Fact]
        public void DailyQuestsAreCompletedOnceAndClaimedOnesIgnoreCounts()
        {
            InProcess(() =>
            {
                var data = Data();
                // Six counts complete Merge_5_time, and NumQuestAvabile rises to 1 and no further,
                // so the extra count does not complete it twice.
                for (int i = 0; i < 6; i++) data.CountDailyQuest(DailyQuestType.Merge_5_time);
                var merge = data.DailyQuestDatas.Datas[(int)DailyQuestType.Merge_5_time];
                Assert.True(merge.IsCompeted);
                Assert.Equal(1, data.DailyQuestDatas.NumQuestAvabile);
                // A single count completes Watch_ad_once, taking the ready count to 2.
                data.CountDailyQuest(DailyQuestType.Watch_ad_once);
                Assert.Equal(2, data.DailyQuestDatas.NumQuestAvabile);
                // Once claimed, a quest ignores further counts: Count stays 6, and Buy_5_Vehicles
                // stays 0, so each type keeps its own counter.
                merge.Claimed = true;
                data.CountDailyQuest(DailyQuestType.Merge_5_time);
                Assert.Equal(6, merge.Count);
                Assert.Equal(0, data.DailyQuestDatas.Datas[(int)DailyQuestType.Buy_5_Vehicles].Count);
            });
        }

        [Fact]
        public void MissionsAreCountedInTheRowsOfTheirSlotOrCarLevel()
        {
            InProcess(() =>
            {
                var data = Data();
                // Driver slots 0 to 5 count mission rows 0 to 5; parking lots 0 and 7 count rows 6
                // and 13, the lot index plus 6.
                for (int i = 0; i < 6; i++) data.CountDriverSlotUnlockMission(i);
                data.CountParkingLotUnlockMission(0);
                data.CountParkingLotUnlockMission(7);
                // Level 4 counts row 14 ("Get a level 4 vehicle"); the three levels together add
                // only rows 14 and 23, so not every bought level has a row.
                foreach (var level in new[] { 4, 5, 38 }) data.CountBuyLv(level);
                // Indices of rows with a nonzero count, in order; -1 marks rows still at zero and
                // is filtered out.
                var counted = data.MissionDatas.Datas.Select((d, i) => d.Count > 0 ? i : -1).Where(i => i >= 0);
                Assert.Equal(new[] { 0, 1, 2, 3, 4, 5, 6, 13, 14, 23 }, counted);
                Assert.Equal(10, data.MissionDatas.NumQuestAvabile);
                Assert.Equal("Get a level 4 vehicle", data.MissionInfors.Rows[14].Text);

                // After row 14 is claimed, another level-4 buy leaves its count at 1, while
                // unclaimed row 0 keeps counting to 2; claiming does not lower NumQuestAvabile,
                // which stays 10.
                data.MissionDatas.Datas[14].Claimed = true;
                data.CountBuyLv(4);
                data.CountDriverSlotUnlockMission(0);
                Assert.Equal(1, data.MissionDatas.Datas[14].Count);
                Assert.Equal(2, data.MissionDatas.Datas[0].Count);
                Assert.Equal(10, data.MissionDatas.NumQuestAvabile);
            });
        }

        [Fact]
        public void CarPricesGrowWithEachBuyAndTheRewardPriceLooksFiveLevelsBelowTheBest()
        {
            InProcess(() =>
            {
                var data = Data();
                // GetMaxPriceOfCar reads MaxLevelCar from GameController.Instance, so an inactive
                // controller, without its Awake, is installed as the singleton first.
                var go = new GameObject("GameController");
                go.SetActive(false);
                GameController.Instance = go.AddComponent<GameController>();
                // The first car costs 40 with no buys and 49 after three quick buys, and both
                // price methods agree for the same car and count.
                Assert.Equal(40, data.GetCoinPriceByLevel(0));
                data.QuickBuyDatas.Datas[0].Count = 3;
                Assert.Equal(49, data.GetCoinPriceByLevel(0));
                Assert.Equal(49, data.GetCoinPriceByInforAndQuickBuyInfor(data.CarsInfor.Cars[0], data.QuickBuyDatas.Datas[0]));
                // 314 comes from the controller's untouched MaxLevelCar; with MaxLevelCar 10 the
                // result is the gold price of car index 5, five levels below the best.
                Assert.Equal(314, data.GetMaxPriceOfCar());
                GameController.Instance.MaxLevelCar = 10;
                Assert.Equal(data.CarsInfor.Cars[5].GoldPrice, data.GetMaxPriceOfCar());
            });
        }

        [Fact]
        public void SlotCountsBelowTheStartAreRepairedOnLoad()
        {
            InProcess(() =>
            {
                // The seed leaves 2 open slots and 1 running slot; Load raises them to 4 and 2 and
                // unlocks the first four slots, while slot 2 stays empty as seeded with -1.
                Seed.Cars(2, 0, 0, -1, -1);
                PlayerPrefs.SetInt("NumRunSlotAvaible", 1);
                var cars = new CarsData { Cars = new List<CarData>() };
                cars.Load(12);
                Assert.Equal(4, cars.NumSlotAvaible);
                Assert.Equal(2, cars.NumRunSlotAvaible);
                Assert.Equal(new[] { true, true, true, true, false }, cars.Cars.Take(5).Select(c => c.IsUnlocked));
                Assert.True(cars.Cars[2].IsEmpty);

                // With no save at all, Load(12) builds all twelve slots and fills the four open
                // ones with cars.
                var fresh = new CarsData { Cars = new List<CarData>() };
                PlayerPrefs.DeleteAll();
                fresh.Load(12);
                Assert.Equal(12, fresh.Cars.Count);
                Assert.Equal(4, fresh.Cars.Count(c => c.IsUnlocked && !c.IsEmpty));
            });
        }

        [Fact]
        public void DailyQuestsStartAgainOnANewDay()
        {
            InProcess(() =>
            {
                var quests = new DailyQuestDatas();
                quests.Load(5);
                quests.Datas[0].Count = 3;
                quests.Datas[1].Claimed = true;
                // Within the same day, Save and then Load keep both the counts and the claimed
                // flags.
                quests.Save();

                var sameDay = new DailyQuestDatas();
                sameDay.Load(5);
                Assert.Equal(3, sameDay.Datas[0].Count);
                Assert.True(sameDay.Datas[1].Claimed);

                PlayerPrefs.SetInt("IsGiftClaim", 1);
                // Dating the DailyQuestData key to yesterday makes Load start every quest again
                // and set IsGiftClaim back to 0.
                PlayerPrefs.SetString("DailyQuestData", DateTime.Now.AddDays(-1).ToShortDateString());
                var nextDay = new DailyQuestDatas();
                nextDay.Load(5);
                Assert.Equal(5, nextDay.Datas.Count);
                Assert.All(nextDay.Datas, d => Assert.True(d.Count == 0 && !d.Claimed && !d.IsCompeted));
                Assert.Equal(0, PlayerPrefs.GetInt("IsGiftClaim", 0));
            });
        }

        /// <summary>
        /// Seeds a finished game with zero coins, four open slots with levels 1, 0, 0, 0, slot 0's
        /// car driving on road slot 0, a quit time the given seconds ago and a 600-second x2
        /// countdown.
        /// </summary>
        static HostRun RoadCarAway(double seconds)
        {
            return new HostRun(Seed.Write(() =>
            {
                Seed.Finished("0");
                Seed.Cars(4, 1, 0, 0, 0);
                Seed.OnRoad(0);
                Seed.AwaySeconds(seconds);
                PlayerPrefs.SetFloat("X2TimeCountDown", 600);
            }));
        }

        [Fact]
        public void OfflineEarningPaysEveryFifteenSecondsFromTwentySecondsUpToTwelveHours()
        {
            // After 19 seconds away no offline page shows, and the x2 countdown loses only about
            // that time, landing between 578 and 581.
            var brief = RoadCarAway(19).Play("screen Canvas/OfflineEarningPage");
            Assert.Equal("", brief.Screen(0).Trim());
            Assert.InRange(brief.Saved.Float["X2TimeCountDown"], 578, 581);

            // 100 seconds holds six whole 15-second periods and pays 30, which the quit button
            // adds to TotalCoins.
            var away = RoadCarAway(100).Play("screen Canvas/OfflineEarningPage; click Canvas/OfflineEarningPage/ButtonQuit; wait 2");
            Assert.Equal("30", HostRun.TextIn(away.Screen(0), "Canvas/OfflineEarningPage/Value"));
            Assert.True(double.Parse(away.Saved.String["TotalCoins"]) >= 30);

            // 13 hours pays 14.4K, the same as 2880 periods of 5, which is twelve hours; the x2
            // countdown drains to 0.
            var halfDay = RoadCarAway(13 * 3600).Play("screen Canvas/OfflineEarningPage");
            Assert.Equal("14.4K", HostRun.TextIn(halfDay.Screen(0), "Canvas/OfflineEarningPage/Value"));
            Assert.Equal(0, halfDay.Saved.Float["X2TimeCountDown"]);
        }

        [Fact]
        public void ALevelNeedsTwentyFourPlusLevelToThePowerOfFourPointThreeAndOneMergeGivesOneLevel()
        {
            // Each case seeds the level in PlayerExp and the progress in PlayerExProgress, merges
            // once and reads the popup, which shows PlayerExp plus one.
            Func<int, string, HostRun> merge = (level, progress) => new HostRun(Seed.Write(() =>
            {
                Seed.Finished();
                PlayerPrefs.SetInt("PlayerExp", level);
                PlayerPrefs.SetString("PlayerExProgress", progress);
                PlayerPrefs.SetInt("MaxLevelCar", 5);
            })).Play("drag InGame/Slot0 InGame/Slot1; wait 1; screen Canvas/LevelUpPopup; click Canvas/LevelUpPopup/ButtonQuit");

            // Level 1 needs 24 + 1 = 25, and 17 plus the merge's 8 reaches it, so PlayerExp
            // becomes 2 and the popup shows 3.
            var second = merge(1, "17");
            Assert.Equal("3", HostRun.TextIn(second.Screen(0), "Canvas/LevelUpPopup/Level"));
            Assert.Equal(2, second.Saved.Int["PlayerExp"]);

            // Level 2 needs about 24 + 19.7 = 43.7; 35 + 8 = 43 falls short, so no popup shows and
            // 43 is saved.
            var almost = merge(2, "35");
            Assert.Equal("", almost.Screen(0).Trim());
            Assert.Equal("43", almost.Saved.String["PlayerExProgress"]);

            // Level 0 needs 24, so 100 + 8 = 108 leaves 84; though 84 passes level 1's 25, the
            // merge still gives only one level.
            var many = merge(0, "100");
            Assert.Equal("2", HostRun.TextIn(many.Screen(0), "Canvas/LevelUpPopup/Level"));
            Assert.Equal(1, many.Saved.Int["PlayerExp"]);
            Assert.Equal("84", many.Saved.String["PlayerExProgress"]);
        }

        [Fact]
        public void APurchaseSucceedsOnlyWhenTheTestApprovesIt()
        {
            InProcess(() =>
            {
                Seed.Finished();
                // Loads the real game scene in this process and steps it at 60 frames a second;
                // frames(1) lets its start-up finish.
                Engine.RegisterScene("GameScene", Scenes.GameScene);
                Engine.LoadScene("GameScene");
                Action<float> frames = seconds => { for (int i = 0; i < seconds * 60; i++) Engine.RunFrame(1 / 60f); };
                frames(1);
                UiManager.Instance.ShopIAP.OpenTab(0);
                frames(0.1f);
                var buy = UnityEngine.Object.FindObjectOfType<GemShopItem>().transform.Find("ButtonBuy").GetComponent<UnityEngine.UI.Button>();
                // Without approval the purchase fails and gems stay 100; one approval lets the
                // next buy add 20, and the buy after that fails again.
                buy.onClick.Invoke();
                frames(2);
                Assert.Equal(100, GameController.Instance.TotalGem);
                UnityEngine.Purchasing.UnityPurchasing.ApproveNextPurchaseForTest();
                buy.onClick.Invoke();
                frames(2);
                Assert.Equal(120, GameController.Instance.TotalGem);
                buy.onClick.Invoke();
                frames(2);
                Assert.Equal(120, GameController.Instance.TotalGem);

                UiManager.Instance.ShopIAP.OpenTab(1);
                frames(0.1f);
                var removeAds = UnityEngine.Object.FindObjectOfType<ButtonRemoveAds>().transform.Find("ButtonBuy").GetComponent<UnityEngine.UI.Button>();
                // An approved remove-ads purchase turns off interstitials and banners and disables
                // its own button.
                UnityEngine.Purchasing.UnityPurchasing.ApproveNextPurchaseForTest();
                removeAds.onClick.Invoke();
                frames(0.1f);
                Assert.False(FMod.Ads.EnableInterAndBanner);
                Assert.False(removeAds.interactable);
            });
        }

        /// <summary>
        /// Values are cut, not rounded, to at most two decimals: 999.9 shows 999 and 999999 shows
        /// 999.99K. Beyond the named units the suffixes are letter pairs, each a thousand times the
        /// last, so 1e15 is 1aa and 3e18 is 3ab.
        /// </summary>
        [Theory]
        [InlineData(999.9, "999")]
        [InlineData(1234567, "1.23M")]
        [InlineData(999999, "999.99K")]
        [InlineData(1e15, "1aa")]
        [InlineData(3e18, "3ab")]
        public void BigNumbersAreShortenedWithUnits(double value, string text)
        {
            Assert.Equal(text, value.ToBigNumberString());
        }
    }
}
