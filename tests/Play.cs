/*
 * Scripts a player's input for each level: Win and Lose map a level's scene name to an action
 * that, run on a Driver once the level is up, should make it end with that outcome. An empty
 * action leaves the player idle, and the callers then wait for the level to end by itself. Actions
 * find level objects by name through Driver and read one private field by reflection, then send
 * clicks, presses and drags in world coordinates. The looping ones stop when Over sees the level
 * gone or its result printed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using DefenseDisable;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>What a player does, once a level has started, to win it or to lose it.</summary>
    internal static class Play
    {
        /// <summary>
        /// Keyed by scene name; LevelTests builds its cases from these keys.
        /// </summary>
        public static readonly Dictionary<string, Action<Driver>> Win = new Dictionary<string, Action<Driver>>
        {
            ["Sample"] = d => { },
            ["ManyButtons"] = d => ClickAll(d, "GridButton(Clone)"),
            ["SystemInfection"] = d => { for (int i = 0; i < 40 && Driver.Find("Virus") != null; i++) d.Click("Virus"); },
            ["FindTheRoot"] = d => d.Do("wait 6").Click("Folder3"),
            ["Reminder"] = d =>
            {
                d.Do("wait 2");
                // After 2 s takes the last three output lines shaped like "(3.00, 1.00)", trailing
                // \r allowed, and clicks Tile31; "(2.00, 0.00)" would give Tile20.
                foreach (Match key in Regex.Matches(d.Output, @"^\((\d)\.00, (\d)\.00\)\r?$", RegexOptions.Multiline).TakeLast(3))
                    d.Click($"Tile{key.Groups[1].Value}{key.Groups[2].Value}");
            },
            ["RootPath"] = d =>
            {
                // "/a/b/c" splits to "", "a", "b", "c"; Skip drops the first part and Reverse
                // gives c, b, a to click.
                foreach (string folder in Driver.Text("FullPath").Split('/').Skip(1).Reverse()) ClickLabel(d, folder);
            },
            ["DefenseDisable"] = d =>
            {
                // Reads the private _actions field of each SwitchButton and clicks every button
                // whose actions for true include Deactivate.
                FieldInfo actions = typeof(SwitchButton).GetField("_actions", BindingFlags.Instance | BindingFlags.NonPublic);
                foreach (SwitchButton button in UnityEngine.Object.FindObjectsOfType<SwitchButton>())
                    if (((SwitchButtonActions)actions.GetValue(button)).GetActions(true).Contains(ActionType.Deactivate)) d.Click(button.name);
            },
            ["AvoidFireWall"] = d =>
            {
                d.Do(Mouse("down", Driver.At("Packet")));
                // Holds the packet and drags it through these fixed waypoints before releasing.
                foreach (var (x, y) in new[] { (-2, 2), (-2, 0), (-4, 0), (-4, -2), (2, -2), (2, 0), (0, 0), (0, 2), (4, 2), (4, -2) })
                    d.Do(Mouse("move", new Vector2(x, y)));
                d.Do("up");
            },
            ["AvoidProjectiles"] = Dodge,
            ["BugWormShooter"] = ShootWorms,
            ["VirusDefense"] = d =>
            {
                while (!Over(d))
                {
                    // Positions are copied first; each enemy inside |x| < 8, |y| < 4.5 is swiped
                    // away from the origin, e.g. one at (3, 4) from (3, 4) to (3.9, 5.2).
                    foreach (Vector2 at in Driver.Objects().Where(go => go.name == "Enemy(Clone)").Select(go => (Vector2)go.transform.position).ToList())
                        if (Mathf.Abs(at.x) < 8f && Mathf.Abs(at.y) < 4.5f) Swipe(d, at, at.normalized);
                    d.Do("wait 0.2");
                }
            },
            ["CopyBeforeDie"] = d =>
            {
                // Drags the first file left of x = 0 to x = 4.5 on its own row, and repeats until
                // none is left there.
                for (GameObject file; (file = Driver.Objects().FirstOrDefault(go => go.name == "File(Clone)" && go.transform.position.x < 0f)) != null;)
                    d.Do(Mouse("down", file.transform.position), Mouse("move", new Vector2(4.5f, file.transform.position.y)), "up");
            },
            ["ZipShaker"] = d =>
            {
                d.Do("down 0 0");
                // Holding at the origin, the pointer sweeps between x = 3 and x = -3 four times.
                for (int i = 0; i < 4; i++) d.Do("move 3 0", "move -3 0");
                d.Do("up");
            },
            ["HideAndHack"] = d =>
            {
                d.Do(Mouse("down", Driver.At("Virus")));
                // Keeps the virus held until the level is over or 130 s have passed.
                d.WaitFor(() => Over(d), 130);
                d.Do("up");
            },
            ["NetClearing"] = d => CutLinks(d, necessary: false),
            ["StealPasswordPackage"] = d =>
            {
                // Waits up to 15 s for a marked package to enter.
                Assert.True(d.WaitFor(() => Package(correct: true) != null, 15));
                DragToBasket(d, Package(correct: true));
            },
        };

        /// <summary>
        /// Empty entries rely on the level ending as lost when the player does nothing.
        /// </summary>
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
                // Clicks the first label whose text is no part of the path; First throws if every
                // label is on the path.
                ClickLabel(d, Labels().Select(Label).First(name => !path.Contains(name)));
            },
            ["DefenseDisable"] = d => { },
            ["AvoidFireWall"] = d => d.Do(Mouse("down", Driver.At("Packet")), Mouse("move", Driver.At("Packet") + Vector2.up), "up"),
            ["AvoidProjectiles"] = d => { },
            ["BugWormShooter"] = d => { },
            ["VirusDefense"] = d => { },
            ["CopyBeforeDie"] = d => { },
            ["ZipShaker"] = d => { },
            ["HideAndHack"] = d => { },
            ["NetClearing"] = d => CutLinks(d, necessary: true),
            ["StealPasswordPackage"] = d => { },
        };

        /// <summary>A package on its way, the green (marked) one or another.</summary>
        public static GameObject Package(bool correct) => Driver.Objects().FirstOrDefault(go => go.name == "Package(Clone)"
            && (go.GetComponent<SpriteRenderer>().color == Color.green) == correct && go.transform.position.x > -7f);

        public static void DragToBasket(Driver d, GameObject package) =>
            d.Do(Mouse("down", package.transform.position), Mouse("move", Driver.At("Basket")), "up");

        /// <summary>The level has finished: --level printed it, or the session's GameController destroyed it.</summary>
        private static bool Over(Driver d) => UnityEngine.Object.FindObjectOfType<LevelController>() == null || d.Output.Contains("level finished");

        private static string Mouse(string command, Vector2 at) => Driver.Mouse(command, at);

        /// <summary>
        /// The swipe is always 1.5 units long whatever the length of direction; a zero direction
        /// gives a press and release on one point.
        /// </summary>
        private static void Swipe(Driver d, Vector2 from, Vector2 direction) =>
            d.Do(Mouse("down", from), Mouse("move", from + direction.normalized * 1.5f), "up");

        /// <summary>Steps the player aside from every shot that would pass near it soon, each to the side first chosen for it.</summary>
        private static void Dodge(Driver d)
        {
            Transform player = Driver.Find("Player").transform;
            var home = new Vector2(0f, -2f);
            var sides = new Dictionary<Rigidbody2D, Vector2>();
            d.Do(Mouse("down", player.position));
            while (!Over(d))
            {
                Vector2 at = player.position, escape = Vector2.zero;
                foreach (Rigidbody2D shot in UnityEngine.Object.FindObjectsOfType<Rigidbody2D>().Where(b => b.name == "Projectile(Clone)"))
                {
                    Vector2 v = shot.velocity, r = at - (Vector2)shot.transform.position;
                    // Time of closest approach on a straight path, r·v/|v|²; a shot that is not
                    // moving gets -1 and is skipped by the next check.
                    float t = v == Vector2.zero ? -1f : Vector2.Dot(r, v) / v.sqrMagnitude;
                    Vector2 miss = r - v * t, across = new Vector2(-v.y, v.x).normalized;
                    // Any shot closer than 1.5 also pushes straight away from itself, even if it
                    // is not heading this way.
                    if (r.magnitude < 1.5f) escape += r.normalized;
                    // Only shots arriving within 2 s and passing within 1.5 units count.
                    if (t <= 0f || t > 2f || miss.magnitude > 1.5f) continue;
                    if (!sides.TryGetValue(shot, out Vector2 side))
                        sides[shot] = side = Vector2.Dot(across, miss.magnitude > 0.3f ? miss : home - at) >= 0f ? across : -across;
                    // Shot at (0, 3) with velocity (0, -5), player at (0.5, -2): t = 1, miss =
                    // (0.5, 0), side (1, 0), escape (1.1, 0), so the player steps to (0.8, -2).
                    escape += side * (1.6f - miss.magnitude);
                }
                // Each step moves 0.3 at most: away along the summed escape, clamped by Inside, or
                // back toward home when nothing threatens.
                Vector2 to = escape == Vector2.zero ? Vector2.MoveTowards(at, home, 0.3f) : Inside(at + escape.normalized * 0.3f);
                d.Do(Mouse("move", to));
            }
            d.Do("up");
        }

        /// <summary>
        /// Keeps the pointer within x from -7 to 7 and y from -4 to 2.5.
        /// </summary>
        private static Vector2 Inside(Vector2 at) => new Vector2(Mathf.Clamp(at.x, -7f, 7f), Mathf.Clamp(at.y, -4f, 2.5f));

        /// <summary>Swipes each new worm at where a passing host will be when the worm gets there.</summary>
        private static void ShootWorms(Driver d)
        {
            var spawn = new Vector2(0f, -4f);
            while (!Over(d))
            {
                // A moving host that will be within 5 units of x = 0 one second from now.
                GameObject host = Driver.Objects().FirstOrDefault(go => go.name == "Host(Clone)" && go.GetComponent<Rigidbody2D>().velocity != Vector2.zero
                    && Mathf.Abs(go.transform.position.x + go.GetComponent<Rigidbody2D>().velocity.x) < 5f);
                // Fires only while a worm sits exactly at the spawn point, once every 0.3 s.
                if (host != null && Driver.Objects().Any(go => go.name == "Worm(Clone)" && (Vector2)go.transform.position == spawn))
                {
                    Vector2 at = host.transform.position, v = host.GetComponent<Rigidbody2D>().velocity, aim = at;
                    // Three passes refine the lead time 0.25 + distance/10: a host at (-4, 2)
                    // moving (3, 0) is 7.2 away, giving t ≈ 0.97 and aim (-1.1, 2) on the first
                    // pass.
                    for (int i = 0; i < 3; i++) aim = at + v * (0.25f + Vector2.Distance(spawn, aim) / 10f);
                    Swipe(d, spawn, aim - spawn);
                }
                d.Do("wait 0.3");
            }
        }

        /// <summary>Cuts the link of the green (necessary) user, or of every other user.</summary>
        private static void CutLinks(Driver d, bool necessary)
        {
            // The list is taken before any cut; the null check passes over users that compare
            // equal to null by the time their turn comes.
            foreach (GameObject user in Driver.Objects().Where(go => go.name == "NetUser(Clone)").ToList())
            {
                if (user == null || (user.GetComponent<SpriteRenderer>().color == Color.green) != necessary) continue;
                var line = user.GetComponent<LineRenderer>();
                Vector2 end = line.GetPosition(1), along = (Vector2)line.GetPosition(0) - end;
                Vector2 across = new Vector2(-along.y, along.x).normalized * 0.4f, cut = end + along * 0.6f;
                d.Do(Mouse("down", cut - across), Mouse("move", cut + across), "up");
            }
        }

        private static void ClickAll(Driver d, string name)
        {
            // Positions are copied before clicking so clicks that remove buttons do not change the
            // enumeration.
            foreach (Vector2 at in Driver.Objects().Where(go => go.name == name).Select(go => (Vector2)go.transform.position).ToList())
                d.Click(at);
        }

        private static string Label(GameObject go) => go.GetComponent<TMPro.TMP_Text>().text;

        /// <summary>
        /// The label list is materialised so each check reads a single snapshot.
        /// </summary>
        private static IEnumerable<GameObject> Labels() => Driver.Objects().Where(go => go.name == "FolderName(Clone)").ToList();

        /// <summary>Clicks a drifting folder label once no other label covers it.</summary>
        private static void ClickLabel(Driver d, string text)
        {
            // Up to 40 checks 0.2 s apart, about 8 s; after that it returns without clicking.
            for (int tries = 0; tries < 40; tries++)
            {
                // Looked up again each try because the label drifts; First throws if no label has
                // the text.
                GameObject label = Labels().First(go => Label(go) == text);
                Vector2 at = label.transform.position;
                // The label is clicked only when no other label's collider bounds contain its
                // centre.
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
