using System.Linq;
using Xunit;

namespace Game.Tests
{
    /// <summary>The steps of a hack session that several tests take.</summary>
    internal static class Session
    {
        /// <summary>From launch: picks the first device, hacks it and waits until the first level has started; returns the levels' scenes in order.</summary>
        public static string[] Hack(Driver d)
        {
            d.Do("wait 5").Click("Device(Clone)").Do("press Hack", "wait 3");
            return Queue(d);
        }

        public static string[] Queue(Driver d) => Driver.Text("LevelsPath").Split('/').SkipLast(1)
            .Select(label => d.Runner.Scenes.config.levels.First(m => m.pathLabel == label).sceneName).ToArray();

        /// <summary>Wins the level that is on and goes on to the next one, until it has started.</summary>
        public static void WinAndGoOn(Driver d, string level)
        {
            Play.Win[level](d);
            Assert.True(d.WaitFor(() => Driver.Find("Next") != null, 40));
            d.Do("wait 1.5", "press Next", "wait 2");
        }
    }
}
