/*
 * Registers the clicking levels and holds the builder for each one's scene. AddClickLevels hands
 * AddLevel a scene name, path label, description, score, time and builder, and Register later
 * passes each builder to Engine.AddScene. Each builder makes a root object, its children and
 * components, and wires the level controller's serialized fields through Set chains. Every
 * controller's placeholder field gets an empty child made by Placeholder. Objects made with
 * Build.Prefab stay outside the root and reach managers and controllers as the prefabs they use.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Minigames.FindTheRoot.Scripts;
using Assets.Minigames.ManyButtons.Scripts;
using Assets.Minigames.Reminder.Scripts;
using Assets.Minigames.RootPath.Scripts;
using Assets.Minigames.SystemInfection.Scripts;
using DefenseDisable;
using TMPro;
using UnityEngine;

namespace Host
{
    /// <summary>The level scenes whose play is clicking.</summary>
    internal sealed partial class GameScenes
    {
        /// <summary>
        /// The constructor calls this first, so these seven levels come first in the level list, in
        /// this order. They keep the same order in config.levels and in scene registration.
        /// </summary>
        private void AddClickLevels()
        {
            AddLevel("Sample", "sample", "Don't click the button", 100, 5f, Sample);
            AddLevel("ManyButtons", "buttons", "Find the one button that works", 100, 15f, ManyButtons);
            AddLevel("SystemInfection", "infect", "Tap the virus faster than the antivirus cleans it", 150, 10f, SystemInfection);
            AddLevel("FindTheRoot", "find", "Follow the root folder while the folders shuffle", 150, 15f, FindTheRoot);
            AddLevel("Reminder", "remind", "Repeat the tiles in the order they blink", 200, 15f, Reminder);
            AddLevel("RootPath", "path", "Click the path's folders from the deepest back to root", 200, 25f, RootPath);
            AddLevel("DefenseDisable", "defense", "Switch every defense indicator off", 250, 20f, DefenseDisable);
        }

        private static Transform Placeholder(GameObject level) => Build.Obj("Placeholder", level.transform).transform;

        /// <summary>
        /// Sprite and box share the 3 by 1.5 size, so the clickable area matches what is drawn. The
        /// CustomButton sits on the same object as both.
        /// </summary>
        private static void Sample()
        {
            GameObject level = Build.Obj("SampleLevel");
            GameObject button = Build.Obj("DontClick", level.transform);
            button.Sprite(3f, 1.5f, Color.red);
            button.Box(3f, 1.5f);
            button.Add<TextMesh>().text = "Don't click";
            level.Add<SampleLevelConroller>().Set("placeholder", Placeholder(level)).Set("dontClickButton", button.Add<CustomButton>());
        }

        private static void ManyButtons()
        {
            GameObject level = Build.Obj("ManyButtons");
            GameObject button = Build.Prefab("GridButton");
            button.Sprite(1.5f, 1.5f, Color.red);
            button.Box(1.5f, 1.5f);
            // The manager gets the prefab's ButtonScript component as _buttonPrefab, not its
            // GameObject. Set returns the manager, so it goes straight on to the controller.
            var grid = level.Add<ButtonsGridManager>().Set("_buttonPrefab", button.Add<ButtonScript>());
            level.Add<ManyButtonsController>().Set("placeholder", Placeholder(level)).Set("_gridManager", grid);
        }

        private static void SystemInfection()
        {
            GameObject level = Build.Obj("SystemInfection");
            GameObject virus = Build.Obj("Virus", level.transform);
            virus.Sprite(2f, 2f, Color.green);
            // Radius 1 fits the 2 by 2 sprite.
            virus.Add<CircleCollider2D>().radius = 1f;
            var antiviruses = new List<Antivirus>();
            // Each corner places one antivirus at three times its x and twice its y, so the four
            // sit at (±3, ±2). The normalized corner becomes its _direction: for (-1, 1) that is
            // about (-0.707, 0.707), pointing away from the centre.
            foreach (Vector2 corner in new[] { new Vector2(-1f, 1f), new Vector2(1f, 1f), new Vector2(-1f, -1f), new Vector2(1f, -1f) })
            {
                GameObject antivirus = Build.Obj("Antivirus", level.transform, corner.x * 3f, corner.y * 2f);
                antivirus.Sprite(1f, 1f, Color.white);
                antiviruses.Add(antivirus.Add<Antivirus>().Set("_direction", corner.normalized));
            }
            level.Add<SystemInfectionController>().Set("placeholder", Placeholder(level)).Set("_mouseClick", virus.Add<MouseClick>())
                .Set("_scale", 1f).Set("_antiVirusMinScale", 0.2f).Set("_virus", virus.transform).Set("_antiViruses", antiviruses);
        }

        private static void FindTheRoot()
        {
            GameObject level = Build.Obj("FindTheRoot");
            var folders = new List<FolderScript>();
            for (int i = 0; i < 5; i++)
            {
                // x = -6 + 3i puts Folder1 to Folder5 at -6, -3, 0, 3 and 6. At three units apart,
                // the 2-unit sprites leave a one-unit gap.
                GameObject folder = Build.Obj($"Folder{i + 1}", level.transform, -6f + 3f * i, 0f);
                folder.Sprite(2f, 2f, Color.white);
                folder.Box(2f, 2f);
                var script = folder.Add<FolderScript>().Set("_transform", folder.transform);
                // folderName is assigned directly rather than through Set. Its label sits 1.3
                // below the centre, just under the sprite's lower edge at -1.
                script.folderName = Build.Obj("Name", folder.transform, 0f, -1.3f).Add<TextMeshPro>();
                folders.Add(script);
            }
            level.Add<FindTheRootController>().Set("placeholder", Placeholder(level)).Set("_folders", folders);
        }

        private static void Reminder()
        {
            GameObject level = Build.Obj("Reminder");
            // The tile lives outside the level root and reaches GridManager only as the Tile
            // component given to _tilePrefab. Its symbol text is on a child.
            GameObject tile = Build.Prefab("Tile");
            tile.Sprite(1f, 1f, Color.white);
            tile.Box(1f, 1f);
            tile.Add<Tile>().Set("_simbol", Build.Obj("Symbol", tile.transform).Add<TextMeshPro>());
            // The grid takes half of the bounds, one tile in from their lower-left corner: 4 by 3 tiles around the centre.
            var grid = level.Add<GridManager>().Set("_colsCount", 3).Set("_rowsCount", 4).Set("_tilePrefab", tile.GetComponent<Tile>())
                .Set("_bounds", new Bounds(new Vector3(4f, 7f / 3f, 0f), new Vector3(16f, 10f, 0f)));
            level.Add<ReminderController>().Set("placeholder", Placeholder(level)).Set("_gridManager", grid);
        }

        private static void RootPath()
        {
            GameObject level = Build.Obj("RootPath");
            // The 14 by 6 area centred at y -0.5 spans x -7 to 7 and y -3.5 to 2.5. That keeps it
            // below the full-path text placed at y 4.
            GameObject area = Build.Obj("SpawnArea", level.transform, 0f, -0.5f);
            area.Sprite(14f, 6f, new Color(0.1f, 0.1f, 0.1f));
            // The folder-name prefab carries text, a Rigidbody2D, FolderNameMoving and FolderName.
            // FolderName's _collider is the 0.3 by 0.6 box made in the same call.
            GameObject name = Build.Prefab("FolderName");
            name.Add<TextMeshPro>();
            name.Add<Rigidbody2D>();
            name.Add<FolderNameMoving>();
            name.Add<FolderName>().Set("_collider", name.Box(0.3f, 0.6f));
            level.Add<RootPathController>().Set("placeholder", Placeholder(level))
                .Set("_fullPathText", Build.Obj("FullPath", level.transform, 0f, 4f).Add<TextMeshPro>())
                .Set("_folderNamePref", name.GetComponent<FolderName>()).Set("_spawnArea", area.transform);
        }

        /// <summary>
        /// Both arrays are read against the four indicators by position, as the win template below
        /// shows. The first entry goes with Indicator1 and the last with Indicator4.
        /// </summary>
        private static SwitchButtonActions Actions(ActionType[] on, ActionType[] off) =>
            new SwitchButtonActions().Set("_actionsOn", on.ToList()).Set("_actionsOff", off.ToList());

        /// <summary>
        /// Takes one SwitchButtonActions per switch the template uses: two for the win template,
        /// one and two for the lose templates.
        /// </summary>
        private static Template Template(params SwitchButtonActions[] switches) => new Template().Set("_template", switches.ToList());

        private static void DefenseDisable()
        {
            // Short names let the action tables below read as grids of four columns.
            const ActionType N = ActionType.None, On = ActionType.Activate, Off = ActionType.Deactivate, Rev = ActionType.Reverse, Rnd = ActionType.Random;
            GameObject level = Build.Obj("DefenseDisable");
            // A single material instance is shared by all four indicators as their
            // _materialPrefab.
            var material = new Material(Shader.Find("Sprites/Overlay"));
            var switches = new List<SwitchButton>();
            var indicators = new List<Indicator>();
            var texts = new List<TextMesh>();
            for (int i = 0; i < 4; i++)
            {
                // x = -4.5 + 3i gives columns at -4.5, -1.5, 1.5 and 4.5. Each column stacks an
                // indicator at y 2, a switch at y -1.5 and a label at y -3.2.
                float x = -4.5f + 3f * i;
                GameObject button = Build.Obj($"Switch{i + 1}", level.transform, x, -1.5f);
                button.Sprite(1.5f, 2f, Color.gray);
                switches.Add(button.Add<SwitchButton>().Set("_animator", button.Add<Animator>()).Set("_collider", button.Box(1.5f, 2f)));
                GameObject light = Build.Obj($"Indicator{i + 1}", level.transform, x, 2f);
                indicators.Add(light.Add<Indicator>().Set("_spriteRenderer", light.Sprite(1f, 1f, Color.white)).Set("_materialPrefab", material)
                    .Set("_colorOn", Color.red).Set("_colorOff", Color.green));
                texts.Add(Build.Obj($"Label{i + 1}", level.transform, x, -3.2f).Add<TextMesh>());
            }
            // Switching both win switches on turns every light off; the lose switches undo their work.
            var win = Template(Actions(new[] { Off, Off, N, N }, new[] { On, On, N, N }), Actions(new[] { N, N, Off, Off }, new[] { N, N, On, On }));
            // The first lose template has one switch: on, it applies Random to Indicator1 and
            // activates Indicator3; off, it does nothing. In the second, the first switch reverses
            // Indicators 1 to 3 both ways, and the other switch, when on, activates Indicators 2
            // and 4.
            var lose = new List<Template>
            {
                Template(Actions(new[] { Rnd, N, On, N }, new[] { N, N, N, N })),
                Template(Actions(new[] { Rev, Rev, Rev, N }, new[] { Rev, Rev, Rev, N }), Actions(new[] { N, On, N, On }, new[] { N, N, N, N })),
            };
            // The controller gets the same switch, indicator and label lists in column order, plus
            // six words for _smartWords.
            level.Add<DefenseDisableController>().Set("placeholder", Placeholder(level)).Set("_switchButtons", switches)
                .Set("_indicators", indicators).Set("_texts", texts)
                .Set("_smartWords", new List<string> { "firewall", "proxy", "antivirus", "honeypot", "sandbox", "IDS" })
                .Set("_winTempaltes", new List<Template> { win }).Set("_loseTemplates", lose);
        }
    }
}
