/*
 * Plays a new game from a fresh save through one merge, closing the unlock page, a drag to the
 * road and thirty seconds of driving, then checks the new car, its event, the road sprite and the
 * saved coins.
 */
using Xunit;

namespace Game.Tests
{
    public class PlayTests
    {
        const string Coins = HostRun.Coins;

        [Fact]
        public void NewGameMergesSendsTheCarToTheRoadAndEarnsCoins()
        {
            var run = new HostRun().Play("screen; drag InGame/Slot0 InGame/Slot1; click Canvas/UnlockPage/ButtonQuit; drag InGame/Slot1 0 4; wait 30; screen Canvas/GamePage/TopBar; screen Road");
            Assert.Contains("InGame/Slot3/Car image:Scooter", run.Output);
            Assert.Contains("facebook: event NewCar_1", run.Output);
            Assert.Contains("Road/Car(Clone)/Render sprite:Mini", run.Output);
            Assert.True(double.Parse(run.Text(Coins)) > 20);
            Assert.Equal(run.Text(Coins), run.Saved.String["TotalCoins"]);
            Assert.Equal(1, run.Saved.Int["MaxLevelCar"]);
        }
    }
}
