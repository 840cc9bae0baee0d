using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Host;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    /// <summary>Runs the host as a user does, by typed commands, and reads what it printed and shows.</summary>
    public sealed class Driver : IDisposable
    {
        private readonly StringWriter output = new StringWriter();
        private readonly TextWriter console = Console.Out;

        public Driver(string prefsFile, params string[] args)
        {
            Console.SetOut(output);
            Runner = Runner.Start(args, output, prefsFile);
        }

        public Runner Runner { get; }
        public string Output => output.ToString();
        /// <summary>Each "level finished: X" line that --level printed, in order.</summary>
        public string[] Finished => Regex.Matches(Output, "level finished: \\w+").Select(m => m.Value).ToArray();
        public bool Running { get; private set; } = true;

        public Driver Do(params string[] commands)
        {
            foreach (string command in commands) Running = Running && Runner.Execute(command);
            Assert.DoesNotContain("Exception:", Output);
            return this;
        }

        /// <summary>A mouse command at a world point: click, down or move.</summary>
        public static string Mouse(string command, Vector2 at) => string.Format(CultureInfo.InvariantCulture, "{0} {1} {2}", command, at.x, at.y);

        public Driver Click(Vector2 at) => Do(Mouse("click", at));
        public Driver Click(string name) => Click(At(name));

        /// <summary>The objects of the loaded scenes, active ones only unless asked.</summary>
        public static IEnumerable<GameObject> Objects(bool includeInactive = false)
        {
            for (int i = 0; i < SceneManager.sceneCount; i++)
                foreach (GameObject root in SceneManager.GetSceneAt(i).GetRootGameObjects())
                    foreach (Transform t in root.GetComponentsInChildren<Transform>(includeInactive)) yield return t.gameObject;
        }

        public static GameObject Find(string name) => Objects().FirstOrDefault(go => go.name == name);
        public static Vector2 At(string name) => Find(name).transform.position;
        public static string Text(string name) => Objects(true).FirstOrDefault(go => go.name == name)?.GetComponent<TMP_Text>()?.text;

        public static bool Loaded(string scene) =>
            Enumerable.Range(0, SceneManager.sceneCount).Any(i => SceneManager.GetSceneAt(i).name == scene);

        /// <summary>Runs half seconds until the condition holds, at most the given time.</summary>
        public bool WaitFor(Func<bool> condition, float seconds)
        {
            for (float t = 0; t < seconds && !condition(); t += 0.5f) Do("wait 0.5");
            return condition();
        }

        public void Dispose() => Console.SetOut(console);
    }
}
