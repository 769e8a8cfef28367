/*
 * Runs the game through HostRun and checks the services around play by what each run prints:
 * screen dumps, output lines such as facebook:, ad:, sound: and notification:, and the saved
 * PlayerPrefs. A test sends one script of commands separated by semicolons, and Screen(n) returns
 * the nth screen command's dump in the order they ran. A HostRun built on an earlier run's Data
 * continues the same save, which is how debug mode and saving are checked across starts. The
 * feedback test also starts FormServer as a child process on a free loopback port and points the
 * game at it through WEB_REQUEST_BASE.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The jobs around the game: feedback, settings, sharing, reminders, analytics, debug, ads, the screen and saving.</summary>
    public class ServiceJobTests
    {
        const string Coins = HostRun.Coins, Notice = HostRun.Notice;
        const string Feedback = "Canvas/RatePopup/FeedbackGroup";

        /// <summary>
        /// Binding port 0 lets the OS pick a free loopback port; the listener is stopped so the
        /// form server, or nothing at all, can take that port next.
        /// </summary>
        static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        [Fact]
        public void Feedback_FormNeedsTextAndPostsToTheFormServer()
        {
            int port = FreePort();
            // Output is redirected so each line the form server prints can be matched against the
            // expected request and form fields.
            var psi = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, UseShellExecute = false };
            psi.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "FormServer.dll"));
            psi.ArgumentList.Add(port.ToString());
            using (var server = Process.Start(psi))
            {
                var received = new List<string>();
                // Lines arrive on another thread, so the list is locked both here and where the
                // test reads it.
                server.OutputDataReceived += (s, e) => { if (e.Data != null) lock (received) received.Add(e.Data); };
                server.BeginOutputReadLine();
                // Polls every 50 ms, up to 100 times or five seconds, for the server's ready line
                // before the game starts.
                for (int i = 0; i < 100 && !received.Contains("form server on 127.0.0.1:" + port); i++) System.Threading.Thread.Sleep(50);
                var env = new Dictionary<string, string> { { "WEB_REQUEST_BASE", "http://127.0.0.1:" + port } };
                // The first RatePopup screen is taken before anything is typed and shows Send off;
                // the second, after both fields are typed, shows it on.
                var run = Seed.Rich().Play(
                    "click Canvas/GamePage/BottomBar/ButtonRank; click Canvas/RatePopup/RateGroup/ButtonYes; screen Canvas/RatePopup; type " + Feedback + "/Feedback Great game; " +
                    "type " + Feedback + "/Email me@example.com; screen Canvas/RatePopup; click " + Feedback + "/BtnSend; wait 0.5; screen Canvas/Notify", null, env);
                server.Kill();
                Assert.Contains(Feedback + "/BtnSend image:BtnSend button:off", run.Screen(0));
                Assert.Contains(Feedback + "/BtnSend image:BtnSend button:on", run.Screen(1));
                Assert.Equal("Sent!", run.Text(Notice));
                // The server prints each form field as its entry key, an equals sign and the value
                // typed in the game.
                lock (received)
                {
                    Assert.Contains("POST /forms/d/e/YOUR_FORM_ID/formResponse", received);
                    Assert.Contains("entry.1720821450 = Great game", received);
                    Assert.Contains("entry.222384669 = me@example.com", received);
                }
            }

            // At best level 11 the rate prompt comes by itself; with no form server the send fails.
            var failed = new HostRun(Seed.Write(() => { Seed.Finished(); Seed.Cars(4, 10, 10); PlayerPrefs.SetInt("MaxLevelCar", 10); })).Play(
                "drag InGame/Slot0 InGame/Slot1; wait 0.4; click Canvas/UnlockPage/ButtonQuit; screen Canvas/RatePopup; type " + Feedback + "/Feedback Hello; " +
                "click " + Feedback + "/BtnSend; wait 0.5; screen Canvas/Notify; click " + Feedback + "/ButtonFacebook", null,
                new Dictionary<string, string> { { "WEB_REQUEST_BASE", "http://127.0.0.1:" + FreePort() } });
            // The first screen comes before typing, so the field is still empty; with nothing
            // listening on the new free port the send reports failure, and the Facebook button
            // opens the community link.
            Assert.Contains(Feedback + "/Feedback input:\"\"", failed.Screen(0));
            Assert.Equal("Failed to send!", failed.Text(Notice));
            Assert.Contains("url: https://example.com/merge-cars/community", failed.Output);
        }

        [Fact]
        public void PlayerInfo_ShowsTheCareerAndKeepsTheSettings()
        {
            // Music reads 1 on the first screen, taken before the slide to 0.05; the career tab
            // then shows level 1 and income 2.
            var run = Seed.Rich().Play(
                "tap InGame/Slot0; tap InGame/Slot0; wait 0.4; click Canvas/GamePage/TopBar/ButtonPlayerInfor; screen Canvas/PlayerInfor/Settings; slide Canvas/PlayerInfor/Settings/Music 0.05; " +
                "slide Canvas/PlayerInfor/Settings/Sound 0.5; click Canvas/PlayerInfor/Settings/ReduceAnimation; click Canvas/PlayerInfor/Settings/Notification; " +
                "click Canvas/PlayerInfor/Tabs/TabCareer; screen Canvas/PlayerInfor/Career; click Canvas/PlayerInfor/ButtonQuit; screen Canvas/PlayerInfor/ButtonQuit; wait 0.5; " +
                "screen Canvas/PlayerInfor/ButtonQuit; click Canvas/GamePage/ButtonQuickBuy");
            Assert.Contains("Canvas/PlayerInfor/Settings/Music slider:1", run.Screen(0));
            Assert.Equal("1", HostRun.TextIn(run.Screen(1), "Canvas/PlayerInfor/Career/Level"));
            Assert.Equal("2", HostRun.TextIn(run.Screen(1), "Canvas/PlayerInfor/Career/Income"));
            // The page plays its Hide state before it goes.
            Assert.Contains("Canvas/PlayerInfor/ButtonQuit ", run.Screen(2));
            // Half a second after quit the page is gone, so the fourth screen is empty.
            Assert.Equal("", run.Screen(3).Trim());
            // The button sound plays at the new sound volume of 0.5.
            Assert.Contains("sound: ButtonPress 0.5", run.Output);
            var saved = run.Saved;
            // Both slider values are saved as floats, and the two toggles, clicked once each, are
            // saved as 0.
            Assert.Equal(0.05f, saved.Float["BgmVolume"], 3);
            Assert.Equal(0.5f, saved.Float["SfxVolume"], 3);
            Assert.Equal(0, saved.Int["IsReduceAnimation"]);
            Assert.Equal(0, saved.Int["IsNofification"]);
        }

        [Fact]
        public void Share_TheUnlockPageSharesTheLandingPage()
        {
            var run = Seed.Rich().Play("drag InGame/Slot0 InGame/Slot1; wait 0.4; click Canvas/UnlockPage/ButtonShare");
            // A desktop player shares the landing page's default value.
            Assert.Contains("facebook: share https://example.com/merge-cars\n", run.Output);
            // A successful share also logs its own analytics event.
            Assert.Contains("facebook: event ShareCurrentMaxCar_Succeeded", run.Output);
        }

        [Fact]
        public void Notifications_AreScheduledOnFocusLossAndClearedOnReturn()
        {
            // The first unfocus comes before any play and the second after two taps on the first
            // slot; the focus between them clears what the first scheduled.
            var run = new HostRun().Play("unfocus; focus; tap InGame/Slot0; tap InGame/Slot0; wait 0.4; unfocus");
            Assert.Contains("onesignal: ONESIGNAL_APP_ID", run.Output);
            var lines = run.Output.Split('\n');
            // Each notification line starts with its delay as hours:minutes:seconds, with a day
            // count before a dot, so 00:15:00 is 15 minutes and 1.00:00:00 one day.
            int empty = Array.FindIndex(lines, l => l.StartsWith("notification: 00:15:00 Auto Cruise: Your crew is currently empty"));
            Assert.True(empty > 0);
            // The clear has to come after the 15-minute notice, from the focus that follows it.
            Assert.Contains("notifications cleared", lines.Skip(empty));
            Assert.Contains("notification: 12:00:00 Auto Cruise: You have made 5.76K Coins in the last 12 hours. Collect it now!", run.Output);
            Assert.Contains("notification: 1.00:00:00 Auto Cruise: Your Transport business is booming!", run.Output);
        }

        [Fact]
        public void Analytics_EventsGoToFacebookAndWaitForItsStart()
        {
            // Waiting 121 seconds passes two whole minutes, which both MinutesInGame events report
            // as 2.
            var run = new HostRun().Play("drag InGame/Slot0 InGame/Slot1; wait 0.4; click Canvas/UnlockPage/ButtonQuit; drag InGame/Slot1 0 4; wait 121");
            foreach (var e in new[] { "LoadingTime", "Touch_1 1", "Touch_2 1", "Merge 1", "NewCar_1", "Tutorial_SetCarToRoad", "MinutesInGame 2", "MinutesInGame_2 2" })
                Assert.Contains("facebook: event " + e, run.Output);

            // In the AdsDemo scene the Facebook init log must come before the screen event, so
            // that event is sent only after Facebook has started.
            var demo = new HostRun().Play("wait 0.1", "AdsDemo");
            int init = demo.Output.IndexOf("log: Fb inited");
            Assert.True(init >= 0 && demo.Output.IndexOf("facebook: event Screen_AdsDemo 1") > init);
        }

        [Fact]
        public void Debug_ALongPressTurnsItOnAndThePageChangesTheGame()
        {
            // ButtonNext leads from TestScene into the game with no debug page; a six-second press
            // on DebugSwitch turns debug on, shows the notice and saves IsDebug as 1.
            var on = new HostRun(Seed.Write(() => Seed.Finished("20", 3))).Play("click Canvas/ButtonNext; wait 2; screen Canvas/DebugPage; press Canvas/GamePage/TopBar/DebugSwitch 6; screen Canvas/Notify", "TestScene");
            Assert.Equal("", on.Screen(0).Trim());
            Assert.Equal("Active debug", on.Text(Notice));
            Assert.Equal(1, on.Saved.Int["IsDebug"]);

            // The second run reuses the first run's save, so debug is already on; both starting
            // cars are dragged to InGame/Trash before the debug buttons are used.
            var run = new HostRun(on.Data).Play(
                "click Canvas/ButtonNext; wait 2; drag InGame/Slot0 InGame/Trash; wait 0.4; drag InGame/Slot1 InGame/Trash; wait 0.4; click Canvas/DebugPage/ButtonShowDebug; " +
                "click Canvas/DebugPage/Group/ButtonAddCoin; click Canvas/DebugPage/Group/ButtonAddGem; click Canvas/GamePage/ButtonQuickBuy; click Canvas/DebugPage/Group/ButtonResetQuickBuy; " +
                "screen Canvas/GamePage/ButtonQuickBuy/Price; click Canvas/GamePage/ButtonQuickBuy; wait 2; screen " + Coins + "; " +
                "click Canvas/DebugPage/Group/ButtonX2Coin; wait 1; screen Canvas/GamePage/TopBar; click Canvas/DebugPage/Group/ButtonResetData; screen", "TestScene");
            // After the reset of the quick-buy counts the button shows and takes the first price again.
            Assert.Equal("40", HostRun.TextIn(run.Screen(0), "Canvas/GamePage/ButtonQuickBuy/Price"));
            Assert.Equal("999.94K", HostRun.TextIn(run.Screen(1), Coins));
            // The 3 seeded gems read 103 after one add-gem click, and after x2 coin the coins read
            // 1.99M.
            Assert.Equal("1.99M", HostRun.TextIn(run.Screen(2), Coins));
            Assert.Equal("103", HostRun.TextIn(run.Screen(2), "Canvas/GamePage/TopBar/GemBar/TxtGem"));
            // After ResetData the final screen command never runs, and no TotalCoins is left in
            // the save.
            Assert.DoesNotContain("> screen\n", run.Output);
            Assert.False(run.Saved.String.ContainsKey("TotalCoins"));
        }

        [Fact]
        public void AdsDemo_ButtonsShowAdsAndBannersAndLogEvents()
        {
            var run = new HostRun().Play(
                "screen Canvas; click Canvas/ButtonInterstitial; click Canvas/ButtonRewarded; click Canvas/ButtonTopBanner; click Canvas/ButtonBottomBanner; " +
                "click Canvas/ButtonHideBanner; click Canvas/ButtonStandardEvents; click Canvas/ButtonLogEvent; skipad; click Canvas/ButtonRewarded; wait 0.1", "AdsDemo");
            // Both ad buttons are already enabled on the first screen; each click's effect is then
            // read from the ad: and facebook: lines.
            Assert.Contains("Canvas/ButtonInterstitial image:ButtonInterstitial button:on", run.Screen(0));
            Assert.Contains("Canvas/ButtonRewarded image:ButtonRewarded button:on", run.Screen(0));
            Assert.Contains("ad: video", run.Output);
            Assert.Contains("facebook: event InterstitialClosed 1", run.Output);
            Assert.Contains("ad: rewardedVideo", run.Output);
            Assert.Contains("facebook: event RewardedFinished 1", run.Output);
            Assert.Contains("facebook: event RewardedClosed 1", run.Output);
            Assert.Contains("ad: banner banner TOP_CENTER", run.Output);
            Assert.Contains("ad: banner banner BOTTOM_CENTER", run.Output);
            Assert.Contains("ad: banner hidden", run.Output);
            // Between them, the two event buttons log these five events.
            foreach (var e in new[] { "fb_mobile_level_achieved", "fb_mobile_achievement_unlocked", "fb_mobile_tutorial_completion", "fb_mobile_rate", "DemoButton" })
                Assert.Contains("facebook: event " + e, run.Output);
        }

        [Fact]
        public void Screen_TheCameraFitsEffectsDespawnAndTheShopListHidesRows()
        {
            // The --screen arguments run a 1080 by 2340 screen, on which the camera size is 10.5.
            var run = Seed.Rich().Play(
                "where Backgrounds/City/Sky; tap InGame/Slot4; screen Canvas/QuickSlotBuy; click Canvas/QuickSlotBuy/ButtonQuit; screen EffectPool; wait 1; screen EffectPool; " +
                "where Backgrounds/City/Sky; click Canvas/GamePage/BottomBar/ButtonShop; wait 0.1; screen Canvas/ShopPage/Cars; drag 0 -2 0 3; wait 0.1; screen Canvas/ShopPage/Cars",
                null, null, "--screen", "1080", "2340");
            Assert.Contains("camera size:10.5 ", run.Output);
            // Captures the x part of each Sky offset printed by where, in order; the two must
            // differ by at least 2, so the sky scrolls during play.
            var sky = System.Text.RegularExpressions.Regex.Matches(run.Output, @"Sky screen .* offset:\((.*), 0\)").Select(m => float.Parse(m.Groups[1].Value)).ToList();
            Assert.True(sky[1] - sky[0] >= 2, "the sky did not scroll");
            // Tapping the fifth slot, which a new save leaves locked, opens the parking-lot
            // purchase prompt.
            Assert.Contains("Canvas/QuickSlotBuy/Content text:\"PURCHASE PARKING LOT?\"", run.Screen(0));
            // The tap effect sits under EffectPool and is gone from it a second later.
            Assert.Contains("EffectPool/TapEffect(Clone) sprite:TapEffect", run.Screen(1));
            Assert.DoesNotContain("TapEffect(Clone)", run.Screen(2));
            // Before and after a drag scroll the shop shows between 1 and 10 name rows, starting
            // at SCOOTER, so not every car row is present at once.
            var first = run.Screen(3).Split('\n').Where(l => l.Contains("CarShopItem(Clone)/Name ")).ToList();
            int after = run.Screen(4).Split('\n').Count(l => l.Contains("CarShopItem(Clone)/Name "));
            Assert.InRange(first.Count, 1, 10);
            Assert.Contains("SCOOTER", first[0]);
            Assert.InRange(after, 1, 10);
        }

        [Fact]
        public void Saving_ProgressLastsToTheNextRun()
        {
            const string Row = "Canvas/ShopPage/Backgrounds/Scroll/Content/BackgroundItem(Clone)";
            // The first run merges, quick-buys a car, buys and uses background row 2 and sets
            // music to 0.3; the second run starts from its Data.
            var first = Seed.Rich().Play(
                "drag InGame/Slot0 InGame/Slot1; wait 0.4; click Canvas/UnlockPage/ButtonQuit; tap InGame/Slot1; tap InGame/Slot1; wait 0.4; click Canvas/GamePage/ButtonQuickBuy; " +
                "click Canvas/GamePage/BottomBar/ButtonBackgroundShop; click " + Row + "[2]/BtnBuy; click " + Row + "[2]/BtnUse; click Canvas/ShopPage/ButtonQuit; " +
                "click Canvas/GamePage/TopBar/ButtonPlayerInfor; slide Canvas/PlayerInfor/Settings/Music 0.3; click Canvas/PlayerInfor/ButtonQuit");
            var run = new HostRun(first.Data).Play(
                "screen; click Canvas/GamePage/TopBar/ButtonPlayerInfor; screen Canvas/PlayerInfor/Settings; click Canvas/PlayerInfor/ButtonQuit; " +
                "click Canvas/GamePage/BottomBar/ButtonGlory; click Canvas/GloryPage/Tabs/TabDaily; screen Canvas/GloryPage/Daily");
            // The restored game keeps both slot cars, the car on the road, the running count 1/2,
            // 70 gems and the Snow background.
            var game = run.Screen(0);
            Assert.Contains("InGame/Slot0/Car image:Scooter", game);
            Assert.Contains("InGame/Slot1/Car image:Mini", game);
            Assert.Contains("Road/Car(Clone)/Render sprite:Mini", game);
            Assert.Contains("Canvas/GamePage/RunningSlots/TxtValue text:\"1/2\"", game);
            Assert.Contains("Canvas/GamePage/TopBar/GemBar/TxtGem text:\"70\"", game);
            Assert.Contains("Backgrounds/Snow/Sky", game);
            // Saved coins must not fall between the first run's save and the second's.
            Assert.True(double.Parse(run.Saved.String["TotalCoins"]) >= double.Parse(first.Saved.String["TotalCoins"]));
            Assert.Contains("Canvas/PlayerInfor/Settings/Music slider:0.3", run.Screen(1));
            // The daily quest progress bar is restored too, at a fill of 0.2.
            Assert.Contains("Canvas/GloryPage/Daily/Scroll/Content/DailyQuestItem(Clone)/Progress image:DailyBar fill:0.2", run.Screen(2));
        }
    }
}
