using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using DefenseDisable;
using UnityEngine;

namespace Game.Tests
{
    /// <summary>What a player does, once a level has started, to win it or to lose it.</summary>
    internal static class Play
    {
        public static readonly Dictionary<string, Action<Driver>> Win = new Dictionary<string, Action<Driver>>
        {
            ["Sample"] = d => { },
            ["ManyButtons"] = d => ClickAll(d, "GridButton(Clone)"),
            ["SystemInfection"] = d => { for (int i = 0; i < 40 && Driver.Find("Virus") != null; i++) d.Click("Virus"); },
            ["FindTheRoot"] = d => d.Do("wait 6").Click("Folder3"),
            ["Reminder"] = d =>
            {
                d.Do("wait 2");
                foreach (Match key in Regex.Matches(d.Output, @"^\((\d)\.00, (\d)\.00\)\r?$", RegexOptions.Multiline).TakeLast(3))
                    d.Click($"Tile{key.Groups[1].Value}{key.Groups[2].Value}");
            },
            ["RootPath"] = d =>
            {
                foreach (string folder in Driver.Text("FullPath").Split('/').Skip(1).Reverse()) ClickLabel(d, folder);
            },
            ["DefenseDisable"] = d =>
            {
                FieldInfo actions = typeof(SwitchButton).GetField("_actions", BindingFlags.Instance | BindingFlags.NonPublic);
                foreach (SwitchButton button in UnityEngine.Object.FindObjectsOfType<SwitchButton>())
                    if (((SwitchButtonActions)actions.GetValue(button)).GetActions(true).Contains(ActionType.Deactivate)) d.Click(button.name);
            },
        };

        public static readonly Dictionary<string, Action<Driver>> Lose = new Dictionary<string, Action<Driver>>
        {
            ["Sample"] = d => d.Click("DontClick"),
            ["ManyButtons"] = d => { },
            ["SystemInfection"] = d => { },
            ["FindTheRoot"] = d => d.Click("Folder1"),
            ["Reminder"] = d => { },
            ["RootPath"] = d =>
            {
                string[] path = Driver.Text("FullPath").Split('/');
                ClickLabel(d, Labels().Select(Label).First(name => !path.Contains(name)));
            },
            ["DefenseDisable"] = d => { },
        };

        private static void ClickAll(Driver d, string name)
        {
            foreach (Vector2 at in Driver.Objects().Where(go => go.name == name).Select(go => (Vector2)go.transform.position).ToList())
                d.Click(at);
        }

        private static string Label(GameObject go) => go.GetComponent<TMPro.TMP_Text>().text;

        private static IEnumerable<GameObject> Labels() => Driver.Objects().Where(go => go.name == "FolderName(Clone)").ToList();

        /// <summary>Clicks a drifting folder label once no other label covers it.</summary>
        private static void ClickLabel(Driver d, string text)
        {
            for (int tries = 0; tries < 40; tries++)
            {
                GameObject label = Labels().First(go => Label(go) == text);
                Vector2 at = label.transform.position;
                if (!Labels().Any(other => other != label && other.GetComponent<Collider2D>().bounds.Contains(new Vector3(at.x, at.y, 0f))))
                {
                    d.Click(at);
                    return;
                }
                d.Do("wait 0.2");
            }
        }
    }
}
