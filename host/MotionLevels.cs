/*
 * Registers the dragging, swiping and dodging levels and holds each one's builder, built like the
 * clicking levels. Each builder makes a root object, children, and prefabs kept outside the root,
 * plus a controller wired through Set chains with an empty placeholder child. Small helpers tag
 * objects, make colliders triggers, fill spawners' nested chance lists by reflection, add cursor
 * followers and configure swipers. Worms and enemies get their own physics layers, and the swipers
 * look only at those layers through masks built from the same constants. Tags mark walls and
 * borders, the exit, shots, hosts and the server.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Assets.Minigames.CopyBeforeDie.Scripts;
using Assets.Minigames.HideAndHack.Scripts;
using Assets.Minigames.NetClearing.Scripts;
using Assets.Minigames.ZipShaker.Scripts;
using AvoidFireWall;
using AvoidProjectiles;
using BackWormShooter;
using MiniGameTools;
using StealPasswordPackage;
using TMPro;
using UnityEngine;
using UnityEngine.Tilemaps;
using VirusDefense;

namespace Host
{
    /// <summary>The level scenes whose play is dragging, swiping and dodging.</summary>
    internal sealed partial class GameScenes
    {
        /// <summary>
        /// Each swiper's mask is 1 &lt;&lt; layer: 256 for worms and 512 for enemies.
        /// </summary>
        private const int WormLayer = 8, EnemyLayer = 9;

        /// <summary>
        /// The constructor calls this after AddClickLevels, so these nine follow the seven click
        /// levels in the level list.
        /// </summary>
        private void AddMotionLevels()
        {
            AddLevel("AvoidFireWall", "firewall", "Drag the packet through the maze without touching a wall", 200, 20f, AvoidFireWall);
            AddLevel("AvoidProjectiles", "dodge", "Dodge the turrets' shots until the time is up", 150, 8f, AvoidProjectiles);
            AddLevel("BugWormShooter", "worms", "Swipe worms into the passing hosts", 200, 20f, BugWormShooter);
            AddLevel("VirusDefense", "defend", "Swipe the viruses away from the server until the time is up", 200, 12f, VirusDefense);
            AddLevel("CopyBeforeDie", "copy", "Drag every file into the virus folder", 150, 20f, CopyBeforeDie);
            AddLevel("ZipShaker", "zip", "Shake the archive until enough files fall out", 150, 10f, ZipShaker);
            AddLevel("HideAndHack", "hide", "Hold the virus while the scanner passes over it", 150, 10f, HideAndHack);
            AddLevel("NetClearing", "net", "Cut every link but the green user's", 200, 15f, NetClearing);
            AddLevel("StealPasswordPackage", "steal", "Drag the green password package into the basket", 150, 20f, StealPasswordPackage);
        }

        /// <summary>
        /// Returns the object so tagging fits inside a builder expression.
        /// </summary>
        private static GameObject Tagged(GameObject go, string tag)
        {
            go.tag = tag;
            return go;
        }

        /// <summary>
        /// Generic so the caller keeps the concrete collider type, as when setting radius on the
        /// returned CircleCollider2D.
        /// </summary>
        private static T Trigger<T>(T collider) where T : Collider2D
        {
            collider.isTrigger = true;
            return collider;
        }

        /// <summary>A spawner's list of its private PrefabWithChance entries.</summary>
        private static IList Chances(Type spawner, GameObject prefab, int chance)
        {
            // PrefabWithChance is non-public, so the list type is made at run time. GetField
            // without flags finds only public instance fields, so prefab and chance must be public
            // fields.
            Type entry = spawner.GetNestedType("PrefabWithChance", BindingFlags.NonPublic);
            var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(entry));
            object item = Activator.CreateInstance(entry);
            entry.GetField("prefab").SetValue(item, prefab);
            entry.GetField("chance").SetValue(item, chance);
            // The list holds a single entry: the given prefab with the given chance, which is 1 in
            // both uses.
            list.Add(item);
            return list;
        }

        /// <summary>
        /// Used for the dragged packet and the dodging player.
        /// </summary>
        private static CursorFollower Follower(GameObject go) =>
            go.Add<CursorFollower>().Set("_followType", FollowType.Simple);

        /// <summary>
        /// Seven rows of eleven characters: # is a wall, S the start, F the finish and . open
        /// floor.
        /// </summary>
        private static readonly string[] Maze =
        {
            "###########",
            "#S..#.....#",
            "###.#.###.#",
            "#...#...#.#",
            "#.#####.#.#",
            "#.......#F#",
            "###########",
        };

        private static void AvoidFireWall()
        {
            GameObject level = Build.Obj("AvoidFireWall");
            GameObject field = Build.Prefab("Field");
            // The Tilemap is shifted half a cell, so each cell is centred on the whole-number
            // point where its wall object stands.
            GameObject tiles = Build.Obj("Tilemap", field.transform, -0.5f, -0.5f);
            var tilemap = tiles.Add<Tilemap>();
            tiles.Add<TilemapRenderer>();
            // Each stays (0, 0, 0) if the maze has no S or no F.
            Vector3Int start = default, finish = default;
            for (int row = 0; row < Maze.Length; row++)
            {
                for (int column = 0; column < Maze[row].Length; column++)
                {
                    // Column minus 5 and 3 minus row centre the maze: row 0 is y 3, row 6 is y -3
                    // and column 10 is x 5. S at row 1, column 1 becomes (-4, 2); F at row 5,
                    // column 9 becomes (4, -2).
                    var cell = new Vector3Int(column - 5, 3 - row, 0);
                    if (Maze[row][column] == 'S') start = cell;
                    if (Maze[row][column] == 'F') finish = cell;
                    // S, F and . cells get no wall object.
                    if (Maze[row][column] != '#') continue;
                    // Walls are 1 by 1 LoseZone-tagged triggers that fill their cells.
                    GameObject wall = Tagged(Build.Obj("Wall", field.transform, cell.x, cell.y), "LoseZone");
                    wall.Sprite(1f, 1f, Color.red);
                    Trigger(wall.Box(1f, 1f));
                }
            }
            field.Add<Field>().Set("_tilemap", tilemap).Set("_startPoint", start).Set("_finishPoint", finish);

            // Placed where the field will put them, apart, with the packet's collider off until the level starts.
            GameObject packet = Build.Obj("Packet", level.transform, start.x, start.y);
            // Unity reports 2D trigger contacts only when one side has a Rigidbody2D. The walls
            // and exit have none, so the packet carries it.
            packet.Add<Rigidbody2D>();
            var collider = packet.Add<CircleCollider2D>();
            collider.radius = 0.3f;
            collider.enabled = false;
            // Besides the renderer's own sprite, _sprites gets two blank 0.6 sprites.
            packet.Add<MovedObject>().Set("_spriteRenderer", packet.Sprite(0.6f, 0.6f, Color.white))
                .Set("_sprites", new List<Sprite> { Build.Blank(0.6f, 0.6f), Build.Blank(0.6f, 0.6f) })
                .Set("_follower", Follower(packet)).Set("_collider", collider);
            // The exit stands on the finish cell, (4, -2) for this maze, with a trigger box the
            // size of its sprite.
            GameObject exit = Tagged(Build.Obj("Finish", level.transform, finish.x, finish.y), "Finish");
            exit.Sprite(0.6f, 0.6f, Color.green);
            Trigger(exit.Box(0.6f, 0.6f));
            // The list holds the one field prefab; the exit and the field container are children
            // of the level root.
            level.Add<AvoidFireWallController>().Set("placeholder", Placeholder(level))
                .Set("_fieldPrefabs", new List<GameObject> { field }).Set("_movedObject", packet.GetComponent<MovedObject>())
                .Set("_finish", exit.transform).Set("_fieldContainer", Build.Obj("Fields", level.transform).transform)
                .Set("_tilesMaterial", new Material(Shader.Find("Sprites/Overlay"))).Set("_tilesColor", Color.red);
        }

        /// <summary>Lose zones along the edges of the camera's view.</summary>
        private static void Borders(Transform parent)
        {
            // Top and bottom strips at y ±5.25 are 18 by 0.5, so their inner edges are at ±5.0.
            // Side strips at x ±9.15 are 0.5 by 10, with inner edges at ±8.9.
            foreach (var (x, y, width, height) in new[] { (0f, 5.25f, 18f, 0.5f), (0f, -5.25f, 18f, 0.5f), (-9.15f, 0f, 0.5f, 10f), (9.15f, 0f, 0.5f, 10f) })
                Trigger(Tagged(Build.Obj("Border", parent, x, y), "LoseZone").Box(width, height));
        }

        private static void AvoidProjectiles()
        {
            GameObject level = Build.Obj("AvoidProjectiles");
            Borders(level.transform);
            // The player's circle is solid rather than a trigger, with radius 0.4 to fit its 0.8
            // sprite. ControlledObject gets both its follower and this collider.
            GameObject player = Build.Obj("Player", level.transform, 0f, -2f);
            player.Sprite(0.8f, 0.8f, Color.green);
            player.Add<Rigidbody2D>();
            var collider = player.Add<CircleCollider2D>();
            collider.radius = 0.4f;
            player.Add<ControlledObject>().Set("_follower", Follower(player)).Set("_collider", collider);

            // The projectile prefab is a Projectile-tagged trigger, radius 0.2 on a 0.4 sprite.
            GameObject projectile = Tagged(Build.Prefab("Projectile"), "Projectile");
            projectile.Sprite(0.4f, 0.4f, Color.red);
            projectile.Add<Rigidbody2D>();
            Trigger(projectile.Add<CircleCollider2D>()).radius = 0.2f;
            projectile.Add<Projectile>().Set("_rotateSpeed", 360f);

            var turrets = new List<Turrel>();
            foreach (float x in new[] { -7f, 7f })
            {
                // turrets.Count is read before the Add, which names them Turret1 and Turret2 at
                // (±7, 3.5). Each Muzzle sits 0.7 below, just past the sprite's lower edge at
                // -0.5.
                GameObject turret = Build.Obj($"Turret{turrets.Count + 1}", level.transform, x, 3.5f);
                turret.Sprite(1f, 1f, Color.gray);
                turrets.Add(turret.Add<Turrel>().Set("_spawnTransform", Build.Obj("Muzzle", turret.transform, 0f, -0.7f).transform));
            }
            var spawner = level.Add<ProjectilesSpawner>().Set("_prefab", projectile).Set("_container", Build.Obj("Projectiles", level.transform).transform)
                .Set("_firstCooldown", 1f).Set("_minCooldown", 1f).Set("_maxCooldown", 1.5f).Set("_minSpeed", 200f).Set("_maxSpeed", 250f);
            level.Add<AvoidProjectilesController>().Set("placeholder", Placeholder(level)).Set("_projectilesSpawner", spawner)
                .Set("_controlledObject", player.GetComponent<ControlledObject>()).Set("_turrels", turrets);
        }

        /// <summary>
        /// back sets both the tap field and the wrong-direction field. Hit power of 300 to 500 and
        /// swipe distance of 0.5 to 1.5 are the same for both swipers built here.
        /// </summary>
        private static Swiper Swiper(GameObject go, int layer, bool once, float minDegrees, bool back, bool blockDown) =>
            go.Add<Swiper>().Set("_detectLayer", (LayerMask)(1 << layer)).Set("_ignoreAfterFirstSwipe", once)
                .Set("_minHitPower", 300f).Set("_maxHitPower", 500f).Set("_minSwapDistance", 0.5f).Set("_maxSwapDistance", 1.5f)
                .Set("_minDegDifference", minDegrees).Set("_swipeBackOnTap", back).Set("_swipekBackOnWrongDireciton", back)
                .Set("_blockSwipeDown", blockDown);

        private static void BugWormShooter()
        {
            GameObject level = Build.Obj("BugWormShooter");
            GameObject worm = Build.Prefab("Worm");
            // The worm prefab's layer is the one its swiper's mask selects.
            worm.layer = WormLayer;
            SpriteRenderer wormSprite = worm.Sprite(0.5f, 0.5f, new Color(1f, 1f, 1f, 0.5f));
            worm.Add<Worm>().Set("_rigidbody", worm.Add<Rigidbody2D>()).Set("_collider", Trigger(worm.Box(0.5f, 0.5f)))
                .Set("_sizeAfterSwipe", new Vector2(0.6f, 0.6f)).Set("_spriteRenderer", wormSprite)
                .Set("_rotateToDirection", true).Set("_setAlphaSpeed", 1f);
            var wormSpawner = level.Add<WormSpawner>().Set("_prefab", worm).Set("_container", Build.Obj("Worms", level.transform).transform)
                .Set("_spawnTransform", Build.Obj("WormSpawn", level.transform, 0f, -4f).transform).Set("_cooldown", 0.5f);

            // Hosts are MovingTarget-tagged 2.5 by 0.8 triggers, each with a TextMesh.
            GameObject target = Tagged(Build.Prefab("Host"), "MovingTarget");
            target.Sprite(2.5f, 0.8f, Color.cyan);
            Trigger(target.Box(2.5f, 0.8f));
            target.Add<MovingTarget>().Set("_rigidbody", target.Add<Rigidbody2D>()).Set("_textMesh", target.Add<TextMesh>());
            var zones = new List<SpriteRenderer>();
            // Two spawn zones sit at x ±11 and y 2.5, each a 1 by 3 black sprite.
            foreach (float x in new[] { -11f, 11f })
                zones.Add(Build.Obj("SpawnZone", level.transform, x, 2.5f).Sprite(1f, 3f, Color.black));
            // _prefabs holds the one host prefab with chance 1. The four names and three domains
            // are the name parts given to the spawner.
            var targetsSpawner = level.Add<TargetsSpawner>().Set("_container", Build.Obj("Hosts", level.transform).transform)
                .Set("_firstCooldown", 0.5f).Set("_minCooldown", 1f).Set("_maxCooldown", 2f)
                .Set("_prefabs", Chances(typeof(TargetsSpawner), target, 1)).Set("_spawnZones", zones)
                .Set("_randomNames", new List<string> { "mail", "shop", "bank", "news" })
                .Set("_randomDomains", new List<string> { ".com", ".net", ".org" })
                .Set("_minSpeed", 1.5f).Set("_maxSpeed", 2.5f);
            // This swiper watches layer 8 and ignores an object after its first swipe. It needs a
            // 30 degree difference, has both swipe-back options off and blocks downward swipes.
            level.Add<BugWormShooterController>().Set("placeholder", Placeholder(level))
                .Set("_wormSpawner", wormSpawner).Set("_targetsSpawner", targetsSpawner)
                .Set("_swiper", Swiper(level, WormLayer, true, 30f, false, true))
                .Set("_scoreText", Build.Obj("Score", level.transform, 0f, -4.6f).Add<TextMesh>()).Set("_scoreToWin", 2);
        }

        private static void VirusDefense()
        {
            GameObject level = Build.Obj("VirusDefense");
            // The server at the origin is a Player-tagged trigger of radius 1, and it is also the
            // _enemyTarget.
            GameObject server = Tagged(Build.Obj("Server", level.transform), "Player");
            server.Sprite(2f, 2f, Color.white);
            Trigger(server.Add<CircleCollider2D>()).radius = 1f;

            GameObject enemy = Build.Prefab("Enemy");
            // Enemies go on layer 9, which the VirusDefense swiper's mask matches. The trigger
            // radius of 0.4 fits the 0.8 sprite.
            enemy.layer = EnemyLayer;
            Trigger(enemy.Add<CircleCollider2D>()).radius = 0.4f;
            enemy.Add<Enemy>().Set("_rigidBody", enemy.Add<Rigidbody2D>()).Set("_spriteRenderer", enemy.Sprite(0.8f, 0.8f, Color.red))
                .Set("_acceleration", 3f);
            // The spawner gets one enemy prefab with chance 1, plus its own overlay material and
            // red colour.
            var spawner = level.Add<EnemiesSpawner>().Set("_minSpeed", 1f).Set("_maxSpeed", 1.5f)
                .Set("_material", new Material(Shader.Find("Sprites/Overlay"))).Set("_color", Color.red)
                .Set("_enemiesContainer", Build.Obj("Enemies", level.transform).transform)
                .Set("_prefabs", Chances(typeof(EnemiesSpawner), enemy, 1)).Set("_spawnOffset", 1f)
                .Set("_firstCooldown", 0.5f).Set("_minCooldown", 1.5f).Set("_maxCooldown", 2.5f).Set("_enemiesCount", 4);
            // Unlike the worm swiper, this one keeps handling an object after its first swipe. It
            // needs 90 degrees, swipes back on taps and wrong directions, and allows downward
            // swipes.
            level.Add<VirusDefenseController>().Set("placeholder", Placeholder(level))
                .Set("_swiper", Swiper(level, EnemyLayer, false, 90f, true, false))
                .Set("_enemyTarget", server.transform).Set("_enemiesSpawner", spawner).Set("_delayBeforeLose", 0.5f);
        }

        /// <summary>
        /// Makes a 6 by 6 dark folder. At x -4.5 and 4.5 the two folders span -7.5 to -1.5 and 1.5
        /// to 7.5, three units apart.
        /// </summary>
        private static Container Folder(string name, Transform parent, float x)
        {
            GameObject folder = Build.Obj(name, parent, x, 0f);
            folder.Sprite(6f, 6f, new Color(0.2f, 0.2f, 0.2f));
            return folder.Add<Container>();
        }

        private static void CopyBeforeDie()
        {
            GameObject level = Build.Obj("CopyBeforeDie");
            // The file prefab is draggable, with a box the size of its 1.2 by 0.8 sprite.
            GameObject file = Build.Prefab("File");
            file.Sprite(1.2f, 0.8f, Color.white);
            file.Box(1.2f, 0.8f);
            file.Add<DragDrop>();
            // File is namespace-qualified because both the CopyBeforeDie and ZipShaker namespaces
            // imported here contain a File type.
            file.Add<Assets.Minigames.CopyBeforeDie.Scripts.File>().Set("_nameText", Build.Obj("Name", file.transform, 0f, -0.6f).Add<TextMeshPro>());
            level.Add<CopyBeforeDieController>().Set("placeholder", Placeholder(level))
                .Set("_rootContainer", Folder("RootFolder", level.transform, -4.5f)).Set("_virusContainer", Folder("VirusFolder", level.transform, 4.5f))
                .Set("_filePref", file.GetComponent<Assets.Minigames.CopyBeforeDie.Scripts.File>());
        }

        private static void ZipShaker()
        {
            GameObject level = Build.Obj("ZipShaker");
            // The archive prefab is a draggable 2 by 2 box, handed over as a Transform.
            GameObject archive = Build.Prefab("Archive");
            archive.Sprite(2f, 2f, new Color(1f, 1f, 0f));
            archive.Box(2f, 2f);
            archive.Add<DragDrop>();
            // Zip files get a sprite and name text but no collider.
            GameObject file = Build.Prefab("ZipFile");
            file.Sprite(1f, 0.6f, Color.white);
            file.Add<Assets.Minigames.ZipShaker.Scripts.File>().Set("_nameText", Build.Obj("Name", file.transform, 0f, -0.5f).Add<TextMeshPro>());
            level.Add<ZipShakerController>().Set("placeholder", Placeholder(level)).Set("_zipArchivePrefab", archive.transform)
                .Set("_filePref", file.GetComponent<Assets.Minigames.ZipShaker.Scripts.File>());
        }

        private static void HideAndHack()
        {
            GameObject level = Build.Obj("HideAndHack");
            GameObject virus = Build.Obj("Virus", level.transform);
            virus.Add<Animator>();
            // Box and sprite share the 2 by 2 size, with the Animator beside them on the virus.
            virus.Box(2f, 2f);
            virus.Add<Virus>().Set("_spriteRender", virus.Sprite(2f, 2f, Color.white));
            // The scanner starts at x -8, on the left point; the two points are 16 apart at y 0.
            GameObject scanner = Build.Obj("Scanner", level.transform, -8f, 0f);
            scanner.Sprite(0.2f, 10f, Color.cyan);
            level.Add<HideAndHackController>().Set("placeholder", Placeholder(level))
                .Set("_leftPoint", Build.Obj("LeftPoint", level.transform, -8f, 0f).transform)
                .Set("_rightPoint", Build.Obj("RightPoint", level.transform, 8f, 0f).transform)
                .Set("_virus", virus.GetComponent<Virus>()).Set("_scaner", scanner.Add<Scaner>());
        }

        private static void NetClearing()
        {
            GameObject level = Build.Obj("NetClearing");
            // Wifi and NetUser are prefabs. The controller gets Wifi as a Transform and NetUser as
            // its User component.
            GameObject wifi = Build.Prefab("Wifi");
            wifi.Sprite(1f, 1f, Color.white);
            GameObject user = Build.Prefab("NetUser");
            user.Sprite(0.8f, 0.8f, Color.cyan);
            user.Add<LineRenderer>();
            user.Add<Assets.Minigames.NetClearing.Scripts.User>().Set("_userName", Build.Obj("Name", user.transform, 0f, -0.6f).Add<TextMeshPro>());
            // Touch carries a default-sized BoxCollider2D and the MouseTouch, and both go to the
            // controller. CutLine is a separate LineRenderer from the one on each user.
            GameObject touch = Build.Obj("Touch", level.transform);
            level.Add<NetClearingController>().Set("placeholder", Placeholder(level)).Set("_wifiPrefab", wifi.transform)
                .Set("_userPrefab", user.GetComponent<Assets.Minigames.NetClearing.Scripts.User>())
                .Set("_lineRenderer", Build.Obj("CutLine", level.transform).Add<LineRenderer>())
                .Set("_collider", touch.Add<BoxCollider2D>()).Set("_mouseTouch", touch.Add<MouseTouch>());
        }

        private static void StealPasswordPackage()
        {
            GameObject level = Build.Obj("StealPasswordPackage");
            // The package prefab's box and sprite share the 1 by 0.7 size. Its DragDrop is added
            // inside the Set chain.
            GameObject package = Build.Prefab("Package");
            package.Box(1f, 0.7f);
            package.Add<Package>().Set("spriteRenderer", package.Sprite(1f, 0.7f, Color.white)).Set("correctColor", Color.green)
                .Set("_dragNDrop", package.Add<DragDrop>());
            // Start (-8, 2) and end (8, 2) lie 16 apart above the 3 by 2 basket at (0, -3).
            // _basket receives the SpriteRenderer that Sprite returns.
            level.Add<StealPasswordPackageController>().Set("placeholder", Placeholder(level)).Set("_packagePrefab", package.GetComponent<Package>())
                .Set("_startPoint", Build.Obj("StartPoint", level.transform, -8f, 2f).transform)
                .Set("_endPoint", Build.Obj("EndPoint", level.transform, 8f, 2f).transform)
                .Set("_basket", Build.Obj("Basket", level.transform, 0f, -3f).Sprite(3f, 2f, new Color(0.2f, 0.2f, 0.2f)))
                .Set("_packagesCount", 6).Set("_speed", 2f).Set("_sendCooldown", 1.5f);
        }
    }
}
