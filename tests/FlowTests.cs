/*
 * End-to-end flows start the host through Driver with a fixed --seed, feed it typed commands
 * (wait, press, click) and check the loaded scenes, the TMP texts, slider values and PlayerPrefs.
 * Each test inherits EngineTest, so the engine is reset and PlayerPrefs go to a file of the test's
 * own, which a second Driver on the same file can read back. Tests that play levels call
 * Session.Hack or Session.Queue to get the session's queue of level scene names, then finish each
 * level with an action from Play's Win or Lose tables. Open-ended waits go through Driver.WaitFor,
 * which bounds them in game seconds.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Sound;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class FlowTests : EngineTest
    {
        /// <summary>
        /// Driver.Find returns null when no active object has the name, so this throws instead of
        /// returning a value.
        /// </summary>
        private static float Slider(string name) => Driver.Find(name).GetComponent<Slider>().value;

        /// <summary>
        /// The TextMesh label of each active device on the map, one entry per device, so duplicates
        /// stay visible to Distinct.
        /// </summary>
        private static string[] DeviceNames() =>
            Driver.Objects().Where(go => go.name == "Device(Clone)").Select(go => go.GetComponent<TextMesh>().text).ToArray();

        [Fact]
        public void LaunchShowsTheSplashThenLoadingThenTheMapWithFourDistinctDevices()
        {
            using var d = new Driver(prefsFile, "--seed", "1");
            // Game time is cumulative across these waits: the Splash scene is checked at 1 s, the
            // Loading text at 3.5 s and the map at 4.5 s.
            d.Do("wait 1");
            Assert.True(Driver.Loaded("Splash"));
            d.Do("wait 2.5");
            Assert.Equal("Loading...", Driver.Text("Loading"));
            d.Do("wait 1");

            Assert.True(Driver.Loaded("Map") && !Driver.Loaded("Splash") && !Driver.Loaded("Preloader"));
            // Four distinct labels mean four devices were placed and no two show the same text.
            Assert.Equal(4, DeviceNames().Distinct().Count());
        }

        [Fact]
        public void ClickingADeviceOpensTheHackPanelAndExitEndsTheProgram()
        {
            using var d = new Driver(prefsFile, "--seed", "2");
            // Five seconds passes the 4.5 s that the launch test needs to reach the map.
            d.Do("wait 5");
            Assert.Null(Driver.Find("HackPanel"));
            GameObject device = Driver.Find("Device(Clone)");
            d.Click(device.transform.position);

            Assert.NotNull(Driver.Find("HackPanel"));
            // The panel's System text must be the label of the device that was clicked, the Name 8
            // to 15 digits or capitals, and the IP a dotted quad starting with 192.
            Assert.Equal(device.GetComponent<TextMesh>().text, Driver.Text("System"));
            Assert.Matches("^[0-9A-Z]{8,15}$", Driver.Text("Name"));
            Assert.Matches(@"^192\.\d{1,3}\.\d{1,3}\.\d{1,3}$", Driver.Text("IP"));

            d.Do("press Exit");
            // Running is cleared only when Runner.Execute returns false, so Exit must stop the
            // runner rather than just close the panel.
            Assert.False(d.Running);
        }

        [Fact]
        public void HackPlaysTwoLevelsAndShowsTheResultScoreAndBestScore()
        {
            using var d = new Driver(prefsFile, "--seed", "3");
            string[] queue = Session.Hack(d);
            // Maps each queued scene name to its LevelConfig model; First throws if the queue
            // names a scene the config does not list.
            LevelConfig.Model[] models = queue.Select(scene => d.Runner.Scenes.config.levels.First(m => m.sceneName == scene)).ToArray();
            // With path labels "a" and "b" the text must read "a/b/root".
            Assert.Equal($"{models[0].pathLabel}/{models[1].pathLabel}/root", Driver.Text("LevelsPath"));
            Assert.Equal(models[0].description, Driver.Text("Description"));
            float timer = Slider("Timer");
            d.Do("wait 0.5");
            // Half a second of game time must take 0.5 off the timer slider, within 0.1 either
            // way.
            Assert.InRange(Slider("Timer"), timer - 0.6f, timer - 0.4f);

            Session.WinAndGoOn(d, queue[0]);
            Assert.Equal(models[1].description, Driver.Text("Description"));
            Play.Win[queue[1]](d);
            Assert.True(d.WaitFor(() => Driver.Find("Map") != null, 40));
            Assert.Equal("Access Root Granted", Driver.Text("FinalText"));
            // With level scores of 100 and 150 both ScoreText and the stored BestScore must become
            // 250.
            int sum = models[0].score + models[1].score;
            Assert.True(d.WaitFor(() => Driver.Text("ScoreText") == sum.ToString(), 10));
            Assert.Equal(sum, PlayerPrefs.GetInt("BestScore", 0));

            d.Do("press Map", "wait 3");
            Assert.True(Driver.Loaded("Map") && !Driver.Loaded("HUD"));

            // A second session on the same Driver; most Lose actions do nothing, so the 130 s
            // bound lets a level run out on its own.
            d.Click("Device(Clone)").Do("press Hack", "wait 3");
            Play.Lose[Session.Queue(d)[0]](d);
            Assert.True(d.WaitFor(() => Driver.Find("Map") != null, 130));
            Assert.Equal("Access Root Denied", Driver.Text("FinalText"));
            // The lost session must leave the best score from the won one in place.
            Assert.True(d.WaitFor(() => Driver.Text("BestScoreText") == $"Best Score: {sum}", 3));
        }

        [Fact]
        public void AHackedDeviceIsListedWithItsTimeAndStaysAfterARelaunch()
        {
            string name, system;
            using (var d = new Driver(prefsFile, "--seed", "4"))
            {
                d.Do("wait 5");
                // Before any device has been hacked the Hackers button is not interactable.
                Assert.False(Driver.Find("Hackers").GetComponent<Button>().interactable);
                d.Click("Device(Clone)");
                (name, system) = (Driver.Text("Name"), Driver.Text("System"));
                d.Do("press Hack", "wait 3");
                string[] queue = Session.Queue(d);
                Session.WinAndGoOn(d, queue[0]);
                Play.Win[queue[1]](d);
                Assert.True(d.WaitFor(() => Driver.Find("Map") != null, 40));
                d.Do("press Map", "wait 3", "press Hackers");
                AssertListed(name, system);
            }
            // No seed and a new Driver on the same prefsFile: the entry can only come from what
            // the first run saved.
            using (var relaunched = new Driver(prefsFile))
            {
                relaunched.Do("wait 5", "press Hackers");
                AssertListed(name, system);
                relaunched.Do("press Close");
                // Find sees only active objects, so Close must deactivate or destroy the list.
                Assert.Null(Driver.Find("HackedUsers"));
            }
        }

        [Fact]
        public void EachWonSessionSavesOnlyItsOwnHackingTime()
        {
            using var d = new Driver(prefsFile, "--seed", "7");
            d.Do("wait 5");
            for (int session = 0; session < 2; session++)
            {
                d.Click("Device(Clone)").Do("press Hack", "wait 3");
                string[] queue = Session.Queue(d);
                // Each controller is taken before its level ends; its CurrentTime is read after
                // both levels, once the session is back on the map.
                var first = Object.FindObjectOfType<LevelController>();
                Session.WinAndGoOn(d, queue[0]);
                var second = Object.FindObjectOfType<LevelController>();
                Play.Win[queue[1]](d);
                Assert.True(d.WaitFor(() => Driver.Find("Map") != null, 40));

                float Time(string scene) => d.Runner.Scenes.config.levels.First(m => m.sceneName == scene).time;
                float own = 0f;
                // Time used is the level's configured time minus the time left, e.g. 30 and 24.4
                // give 5.6 s.
                own += Time(queue[0]) - first.CurrentTime;
                own += Time(queue[1]) - second.CurrentTime;
                // In both passes the first entry of UserTimes must be this session's truncated
                // total, e.g. 5.6 + 4.9 = 10.5 gives "10", so the second session's entry cannot
                // carry the first one's time.
                Assert.Equal(((int)own).ToString(), PlayerPrefs.GetString("UserTimes", "").Split(';')[0]);
                d.Do("press Map", "wait 3");
            }
        }

        private static void AssertListed(string name, string system)
        {
            // Exactly one active user entry may exist.
            GameObject entry = Assert.Single(Driver.Objects(), go => go.name == "UserEntry(Clone)");
            Assert.Equal(new[] { name, system }, new[] { "Name", "System" }.Select(n => entry.transform.Cast<Transform>().First(t => t.name == n).GetComponent<TMPro.TMP_Text>().text));
            string time = entry.transform.Cast<Transform>().First(t => t.name == "Time").GetComponent<TMPro.TMP_Text>().text;
            Assert.Matches(@"^\d\d:\d\d$", time);
            // The whole UserTimes string must equal the shown time in seconds, e.g. "01:05" gives
            // "65", which holds only while a single time is stored.
            Assert.Equal(PlayerPrefs.GetString("UserTimes", ""), (int.Parse(time[..2]) * 60 + int.Parse(time[3..])).ToString());
        }

        [Fact]
        public void PauseStopsTheCountdownAndTheLevelTimerResumeGoesOnMenuReturnsToTheMap()
        {
            using var d = new Driver(prefsFile, "--seed", "5");
            Session.Hack(d);
            var level = Object.FindObjectOfType<LevelController>();
            d.Do("press Pause");
            float timer = Slider("Timer"), left = level.CurrentTime;
            d.Do("wait 2");
            // While paused neither the timer slider nor the controller's CurrentTime may move over
            // 2 s.
            Assert.Equal(timer, Slider("Timer"));
            Assert.Equal(left, level.CurrentTime);
            Assert.NotNull(Driver.Find("PausePanel"));

            d.Do("press Resume", "wait 1");
            Assert.Null(Driver.Find("PausePanel"));
            // After Resume one second of waiting takes about one second off both, within 0.1.
            Assert.InRange(Slider("Timer"), timer - 1.1f, timer - 0.9f);
            Assert.InRange(level.CurrentTime, left - 1.1f, left - 0.9f);

            d.Do("press Pause", "press Menu", "wait 3");
            // Leaving through the pause menu must restore a time scale of 1, not leave the game
            // frozen.
            Assert.Equal(1f, Time.timeScale);
            Assert.True(Driver.Loaded("Map") && !Driver.Loaded("HUD"));
        }

        [Fact]
        public void SoundEffectsComeFromThePoolMusicSwitchesAndVolumesReachTheMixer()
        {
            using var d = new Driver(prefsFile, "--seed", "6");
            d.Do("wait 5");
            SoundManager sound = SoundManager.Instance;
            AudioSource music = sound.GetComponent<AudioSource>();
            Assert.True(music.isPlaying && music.clip == d.Runner.Scenes.menuMusic);
            Transform pool = sound.transform.Cast<Transform>().First(t => t.name == "Sounds");
            // Counts the active children of the sound pool: an active child is a sound in use.
            int Playing() => pool.Cast<Transform>().Count(t => t.gameObject.activeSelf);
            d.Do("wait 1");
            // The pool holds 15 children, none of them active while nothing is playing.
            Assert.Equal(15, pool.childCount);
            Assert.Equal(0, Playing());

            sound.MakeSound(SoundType.Win);
            sound.MakeSound(SoundType.Lose);
            Assert.Equal(2, Playing());
            d.Do("wait 0.6");
            // Both effects must have ended and returned to the pool within 0.6 s.
            Assert.Equal(0, Playing());

            sound.SetMusicVolume(-12f);
            sound.SetSoundVolume(-3f);
            Assert.Equal(-12f, sound.GetMusicVolume());
            // The sound volume goes to the mixer's exposed SoundsVolume parameter, read back here
            // as the same -3 dB.
            Assert.True(d.Runner.Scenes.mixer.GetFloat("SoundsVolume", out float effects) && effects == -3f);

            d.Click("Device(Clone)").Do("press Hack", "wait 3");
            // Starting a hack switches the same AudioSource from the menu clip to the game clip
            // and keeps it playing.
            Assert.Same(d.Runner.Scenes.gameMusic, music.clip);
            Assert.True(music.isPlaying);
        }
    }
}
