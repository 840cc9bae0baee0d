/*
 * Runs single levels through Driver, started from the prefs file with a level name and, for most
 * tests, a fixed seed, then checks the scene's objects, the driver's output and the recorded level
 * results. Each test builds its own Driver in a using declaration, steps the game with timed waits
 * and pointer commands, and reads state through Driver's lookups such as Find, Objects and At. The
 * random-switch test seeds UnityEngine.Random itself before it clicks, so the controller's roll is
 * fixed.
 */
using System.Collections.Generic;
using System.Linq;
using DefenseDisable;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>Rules the levels rest on, through the levels as the host builds them.</summary>
    public class RuleTests : EngineTest
    {
        [Fact]
        public void ARandomSwitchActionThatRollsReverseTogglesTheIndicator()
        {
            using var d = new Driver(prefsFile, "--level", "DefenseDisable");
            d.Do("wait 0.1");
            var controller = Object.FindObjectOfType<DefenseDisableController>();
            var first = Driver.Find("Indicator1").GetComponent<Indicator>();
            const ActionType N = ActionType.None;
            // Deactivate in the first slot turns the first indicator off, so a later Reverse must
            // turn it back on.
            controller.OnSwitchButtonClick(new List<ActionType> { ActionType.Deactivate, N, N, N });
            Assert.False(first.IsActive);

            // Each seed from 0 to 99 is tried by reseeding Unity's generator and taking one
            // integer draw in 1..3; the first seed whose draw equals Reverse's value is kept, and
            // reseeding with it replays that draw for the click below.
            int seed = Enumerable.Range(0, 100).First(s => { UnityEngine.Random.InitState(s); return UnityEngine.Random.Range(1, 4) == (int)ActionType.Reverse; });
            UnityEngine.Random.InitState(seed);
            controller.OnSwitchButtonClick(new List<ActionType> { ActionType.Random, N, N, N });

            Assert.True(first.IsActive);
        }

        [Fact]
        public void OneSwipeAcrossTheGreenAndACyanLinkGivesALossAndNothingElse()
        {
            using var d = new Driver(prefsFile, "--level", "NetClearing", "--seed", "2");
            // The swipe runs from (0, 1.5) straight down to (0, -1.6), crossing the middle of the
            // field in one stroke.
            d.Do("wait 0.2", "down 0 1.5", "move 0 -1.6", "up", "wait 0.5");

            // Exactly two users turned grey, and Finished holds a single loss entry, so the swipe
            // ended the level only once.
            Assert.Equal(2, Driver.Objects().Count(go => go.name == "NetUser(Clone)" && go.GetComponent<SpriteRenderer>().color == Color.grey));
            Assert.Equal(new[] { "level finished: False" }, d.Finished);
        }

        [Fact]
        public void EveryUserSpawnsAtLeastSixUnitsFromTheWifi()
        {
            using var d = new Driver(prefsFile, "--level", "NetClearing", "--seed", "8");
            d.Do("wait 0.1");
            Vector2 wifi = Driver.At("Wifi(Clone)");

            Assert.All(Driver.Objects().Where(go => go.name == "NetUser(Clone)"),
                user => Assert.True(Vector2.Distance(user.transform.position, wifi) >= 6f));
        }

        [Fact]
        public void VirusesReachingTheServerTogetherFinishTheLevelOnce()
        {
            using var d = new Driver(prefsFile, "--level", "VirusDefense", "--seed", "7");
            d.Do("wait 14");

            Assert.Equal(new[] { "level finished: False" }, d.Finished);
        }

        [Fact]
        public void TwoEnemiesInARowNeverComeFromTheSameEdge()
        {
            // Seeds 1 to 15 each give a fresh level; the edge rule must hold for all of them.
            for (int seed = 1; seed <= 15; seed++)
            {
                using var d = new Driver(prefsFile, "--level", "VirusDefense", "--seed", seed.ToString());
                var seen = new HashSet<GameObject>();
                var sides = new List<Vector2>();
                // At most 120 steps of 0.1 seconds, about 12 seconds of play, stopping early once
                // the output reports the level finished.
                for (int frame = 0; frame < 120 && !d.Output.Contains("level finished"); frame++)
                {
                    d.Do("wait 0.1");
                    // HashSet.Add is true only the first time an enemy is seen, so each enemy is
                    // classified once, at the first step it appears.
                    foreach (GameObject enemy in Driver.Objects().Where(go => go.name == "Enemy(Clone)" && seen.Add(go)).ToList())
                    {
                        Vector2 at = enemy.transform.position;
                        // Beyond 9.5 units from centre horizontally counts as a side edge,
                        // otherwise top or bottom; for example (-10.2, 3) gives (-1, 0) and (4, 6)
                        // gives (0, 1).
                        sides.Add(Mathf.Abs(at.x) > 9.5f ? new Vector2(System.Math.Sign(at.x), 0f) : new Vector2(0f, System.Math.Sign(at.y)));
                        Assert.Equal(Color.red, enemy.GetComponent<SpriteRenderer>().material.GetColor("_ColorOverlay"));
                    }
                }
                Assert.True(sides.Count >= 2);
                // Only neighbouring spawns are compared, so an edge may repeat after a different
                // one.
                for (int i = 1; i < sides.Count; i++) Assert.NotEqual(sides[i - 1], sides[i]);
            }
        }
    }
}
