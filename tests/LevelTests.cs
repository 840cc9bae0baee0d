/*
 * Plays every level in Play's tables to both outcomes, once alone through --level and once inside
 * a seeded session, and checks the package basket of StealPasswordPackage. Outcomes yields a
 * (level, true) and a (level, false) case for each key of Play.Win, so each key there also needs
 * an entry in Play.Lose.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class LevelTests : EngineTest
    {
        public static IEnumerable<object[]> Outcomes() =>
            Play.Win.Keys.SelectMany(level => new[] { new object[] { level, true }, new object[] { level, false } });

        [Theory]
        [MemberData(nameof(Outcomes))]
        public void LevelIsWonAndLostThroughLevelOption(string level, bool win)
        {
            using var d = new Driver(prefsFile, "--level", level, "--seed", "5");
            d.Do("wait 0.1");
            (win ? Play.Win : Play.Lose)[level](d);

            // The long bound covers levels whose Lose action is empty and which end only when
            // their own time runs out.
            Assert.True(d.WaitFor(() => d.Output.Contains("level finished:"), 125));
            // Finished[0] is the first "level finished:" line, which must carry the expected
            // outcome.
            Assert.Equal($"level finished: {win}", d.Finished[0]);
        }

        [Theory]
        [MemberData(nameof(Outcomes))]
        public void LevelIsWonAndLostInASession(string level, bool win)
        {
            // Tries seeds 1, 2, 3 and on until a session's queue holds the level; there is no
            // upper bound.
            for (int seed = 1; ; seed++)
            {
                using var d = new Driver(prefsFile, "--seed", seed.ToString());
                string[] queue = Session.Hack(d);
                if (!queue.Contains(level)) continue;
                // When the level is second in the queue the first one is won so that the session
                // reaches it.
                if (queue[0] != level) Session.WinAndGoOn(d, queue[0]);
                (win ? Play.Win : Play.Lose)[level](d);

                bool first = queue[0] == level;
                // A won first level shows Next instead of ending the session; every other case
                // returns to the map with FinalText set.
                Assert.True(d.WaitFor(() => Driver.Find("Map") != null || first && Driver.Find("Next") != null, 40));
                if (first && win) Assert.NotNull(Driver.Find("Next"));
                else Assert.Equal(win ? "Access Root Granted" : "Access Root Denied", Driver.Text("FinalText"));
                return;
            }
        }

        [Fact]
        public void AWrongPackageDroppedInTheBasketDoesNothing()
        {
            using var d = new Driver(prefsFile, "--level", "StealPasswordPackage", "--seed", "2");
            d.Do("wait 1");
            GameObject wrong = Play.Package(correct: false);
            Play.DragToBasket(d, wrong);
            Vector2 dropped = wrong.transform.position;
            d.Do("wait 0.5");

            Assert.DoesNotContain("level finished", d.Output);
            // A wrong package must have moved more than 0.9 units in the half second after the
            // drop, so the basket did not take it.
            Assert.True(Vector2.Distance(dropped, wrong.transform.position) > 0.9f);
        }

        [Fact]
        public void TheMarkedPackageCannotBeDroppedInTheBasketTwice()
        {
            using var d = new Driver(prefsFile, "--level", "StealPasswordPackage", "--seed", "1");
            // Wins the level with one marked package, then drags another marked one to the basket.
            Play.Win["StealPasswordPackage"](d);
            d.Do("wait 1");
            Play.DragToBasket(d, Play.Package(correct: true));

            // Only one "level finished" line may appear, so the second drop changes nothing.
            Assert.Equal(new[] { "level finished: True" }, d.Finished);
        }
    }
}
