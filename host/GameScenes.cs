/*
 * Builds every non-level scene and keeps the assets those scenes share. A GameScenes instance
 * creates the level config, users list, mixer and two music clips once, so every scene that
 * references one gets the same object. The constructor collects levels from AddClickLevels and
 * AddMotionLevels and copies each into config.levels. Register must then run to hand every builder
 * to Engine.AddScene. The builders make cameras, UI and controllers with Build and fill the
 * controllers' serialized fields through Set chains.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Map;
using Sound;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The scenes that Unity would load from files, built in code: Splash, Map, HUD and Preloader (the
    /// order of the Scenes enum), then one scene per level, and for --level an editor scene.
    /// </summary>
    internal sealed partial class GameScenes
    {
        /// <summary>
        /// One registered level: the scene name, path label, description, score and time for
        /// LevelConfig, plus the builder that makes its scene.
        /// </summary>
        private sealed class Level
        {
            public string scene, label, description;
            public int score;
            public float time;
            public Action build;
        }

        /// <summary>
        /// The constructor fills this with one model per level; Splash then hands it to the
        /// GameController.
        /// </summary>
        public readonly LevelConfig config = ScriptableObject.CreateInstance<LevelConfig>();
        /// <summary>
        /// The same UsersList goes to GameController, HackedUsersUI and MapController.
        /// </summary>
        public readonly UsersList users = ScriptableObject.CreateInstance<UsersList>();
        public readonly AudioMixer mixer = Engine.Mixer("MusicVolume", "SoundsVolume");
        /// <summary>
        /// Two silent 120-second mono clips, 5,292,000 samples each.
        /// </summary>
        public readonly AudioClip menuMusic = Build.Clip("MenuMusic", 120f), gameMusic = Build.Clip("GameMusic", 120f);
        private readonly List<Level> levels = new List<Level>();

        /// <summary>
        /// Click levels are added before motion levels, so config.levels starts with Sample and
        /// ends with StealPasswordPackage, sixteen models in all.
        /// </summary>
        public GameScenes()
        {
            AddClickLevels();
            AddMotionLevels();
            foreach (Level level in levels)
            {
                config.levels.Add(new LevelConfig.Model
                {
                    sceneName = level.scene, pathLabel = level.label, description = level.description,
                    score = level.score, time = level.time
                });
            }
        }

        /// <summary>
        /// Only stores the entry; the builder is not called here.
        /// </summary>
        private void AddLevel(string scene, string label, string description, int score, float time, Action build) =>
            levels.Add(new Level { scene = scene, label = label, description = description, score = score, time = time, build = build });

        /// <summary>Registers every scene in build order; false when the --level name is unknown.</summary>
        public bool Register(string editorLevel)
        {
            Engine.AddScene(nameof(Scenes.Splash), Splash);
            Engine.AddScene(nameof(Scenes.Map), Map);
            Engine.AddScene(nameof(Scenes.HUD), Hud);
            Engine.AddScene(nameof(Scenes.Preloader), Preloader);
            // Each level scene is registered under the same name its LevelConfig model carries.
            foreach (Level level in levels) Engine.AddScene(level.scene, level.build);
            // A null name adds no editor scene.
            if (editorLevel == null) return true;
            // An unknown name returns false after the other scenes are already registered. With an
            // empty level list, All is true, so any name counts as unknown.
            if (levels.All(l => l.scene != editorLevel)) return false;
            // The lambda captures the name, so Editor receives it whenever this scene is built.
            Engine.AddScene("Editor", () => Editor(editorLevel));
            return true;
        }

        /// <summary>
        /// Camera.main finds a camera by the MainCamera tag, and EditorLevel relies on that. A z of
        /// -10 places the camera in front of objects at z 0.
        /// </summary>
        private static Camera MainCamera(string name)
        {
            GameObject go = Build.Obj(name);
            go.tag = "MainCamera";
            go.transform.position = new Vector3(0f, 0f, -10f);
            return go.Add<Camera>();
        }

        private void Splash()
        {
            MainCamera("Main Camera");
            Build.Text("Title", null, "Hacking game", 0f, 1f);
            GameObject controller = Build.Obj("GameController");
            var loader = controller.Add<SceneLoader>();
            // The SceneLoader sits on the same object as the GameController that receives it.
            controller.Add<GameController>().Set("sceneLoader", loader).Set("config", config).Set("usersList", users).Set("levelsAmount", 2);
            AddSoundManager();
        }

        /// <summary>The SoundManager: music source, a clip for every SoundType, both musics, the mixer and the pool.</summary>
        private void AddSoundManager()
        {
            GameObject go = Build.Obj("SoundManager");
            // This AudioSource on the manager's own object is the music source; each SoundEffect
            // prefab carries its own.
            go.Add<AudioSource>();
            GameObject pool = Build.Obj("Sounds", go.transform);
            GameObject effect = Build.Prefab("SoundEffect");
            effect.Add<SoundEffect>();
            effect.Add<AudioSource>();
            // Makes one SoundEffectInfo per SoundType value, each with a half-second clip (22,050
            // samples) named after that value.
            List<SoundEffectInfo> sounds = Enum.GetValues(typeof(SoundType)).Cast<SoundType>()
                .Select(type => new SoundEffectInfo { type = type, clip = Build.Clip(type.ToString(), 0.5f) }).ToList();
            go.Add<SoundManager>().Set("_mixer", mixer).Set("_sounds", sounds).Set("_parent", pool).Set("_prefab", effect)
                .Set("menuMusic", menuMusic).Set("gameMusic", gameMusic);
        }

        /// <summary>
        /// Only a text label; no camera is made here.
        /// </summary>
        private void Preloader() => Build.Text("Loading", null, "Loading...");

        private void Map()
        {
            MainCamera("Main Camera");
            // The EventSystem lets the UI buttons below receive clicks.
            Build.Obj("EventSystem").Add<EventSystem>();

            // HackPanel holds the Name, System and IP texts at x -4, 0 and 4, with the Hack button
            // below them.
            GameObject mapUi = Build.Obj("MapUI", rect: true);
            GameObject panel = Build.Obj("HackPanel", mapUi.transform, 0f, -3.5f, true);
            mapUi.Add<MapUIController>().Set("hackPanel", panel)
                .Set("userNameText", Build.Text("Name", panel.transform, "", -4f))
                .Set("userSystemText", Build.Text("System", panel.transform, "", 0f))
                .Set("userIPText", Build.Text("IP", panel.transform, "", 4f))
                .Set("hackButton", Build.Button("Hack", panel.transform, 0f, -1f))
                .Set("exitButton", Build.Button("Exit", mapUi.transform, 8f, 4.5f));

            // The hacked-users window starts hidden. The Close and Hackers buttons below switch it
            // off and on through their lambdas.
            GameObject hacked = Build.Obj("HackedUsers", mapUi.transform, 0f, 0f, true);
            hacked.SetActive(false);
            GameObject viewport = Build.Obj("Viewport", hacked.transform, 0f, 0f, true);
            ((RectTransform)viewport.transform).sizeDelta = new Vector2(600f, 400f);
            GameObject content = Build.Obj("Content", viewport.transform, 0f, 0f, true);
            ((RectTransform)content.transform).sizeDelta = new Vector2(600f, 400f);
            // The UserEntry prefab places its three texts at x -4, 0 and 4, matching the hack
            // panel's layout.
            GameObject entry = Build.Prefab("UserEntry", true);
            ((RectTransform)entry.transform).sizeDelta = new Vector2(600f, 60f);
            entry.Add<UserUI>().Set("_userName", Build.Text("Name", entry.transform, "", -4f))
                .Set("_userSystem", Build.Text("System", entry.transform, "", 0f))
                .Set("_userTime", Build.Text("Time", entry.transform, "", 4f));
            hacked.Add<HackedUsersUI>().Set("_list", users).Set("_container", content.transform)
                .Set("_hackedUsersSlider", Build.Obj("Scroll", hacked.transform, 5f, 0f, true).Add<Slider>())
                .Set("_prefab", entry).Set("_viewport", viewport.transform);
            Build.Button("Close", hacked.transform, 5f, 4f, () => hacked.SetActive(false));
            // Kept so MapController receives this same button as hackersButton.
            Button hackers = Build.Button("Hackers", mapUi.transform, -8f, 4.5f, () => hacked.SetActive(true));

            GameObject map = Build.Obj("MapController");
            var edge = map.Add<EdgeCollider2D>();
            // Places sixteen points on an ellipse with half-axes 6 and 3, stepping π/8. For
            // example, i = 0 gives (6, 0), i = 4 gives (0, 3) and i = 8 gives (-6, 0).
            edge.points = Enumerable.Range(0, 16)
                .Select(i => new Vector2(6f * (float)Math.Cos(i * Math.PI / 8), 3f * (float)Math.Sin(i * Math.PI / 8))).ToArray();
            GameObject devices = Build.Obj("Devices", map.transform);
            GameObject device = Build.Prefab("Device");
            device.Sprite(1.6f, 1f, Color.cyan);
            device.Box(1.6f, 1f);
            // The Device prefab's Map.User component takes the TextMesh added on the same object.
            device.Add<Map.User>().Set("textMesh", device.Add<TextMesh>());
            // MapController reuses mapUi's MapUIController rather than getting a second one.
            map.Add<MapController>().Set("parentEdge", edge).Set("usersContainer", devices.transform).Set("userPrefab", device)
                .Set("UIController", mapUi.GetComponent<MapUIController>()).Set("list", users).Set("hackersButton", hackers);

            GameObject satellite = Build.Obj("Satellite", null, 0f, 0.5f);
            satellite.Sprite(0.5f, 0.5f, Color.white);
            satellite.Add<FloatingObject>().Set("moveOffset", new Vector2(0.5f, 0.3f));
        }

        private void Hud()
        {
            Camera camera = MainCamera("HUD Camera");
            GameObject hud = Build.Obj("HUD", rect: true);
            Transform t = hud.transform;
            var animator = hud.Add<Animator>();

            GameObject finish = Build.Obj("FinishPanel", t, 0f, -2f, true);
            GameObject score = Build.Obj("Score", t, 6f, 4f, true);
            var scoreController = score.Add<ScoreController>()
                .Set("scoreText", Build.Text("ScoreText", score.transform, "0"))
                .Set("bestScoreText", Build.Text("BestScoreText", score.transform, "", 0f, -0.5f))
                .Set("bestScoreIcon", Build.Obj("BestScoreIcon", score.transform, -1.5f, -0.5f, true));
            // Engine.AnimationEvent ties the IS_ON animation on the HUD's animator, with 1f, to
            // scoreController.InvokeOnHUDShowed.
            Engine.AnimationEvent(animator, "IS_ON", 1f, scoreController.InvokeOnHUDShowed);

            var descriptionPanel = Build.Obj("DescriptionPanel", t, 0f, 0f, true).Add<Image>();
            // The final window starts inactive. Its two fade images and its text all start fully
            // transparent (alpha 0).
            GameObject final = Build.Obj("FinalWindow", t, 0f, 0f, true);
            final.SetActive(false);
            var finalFade = Build.Obj("FinalFade", final.transform, 0f, 0f, true).Add<Image>();
            finalFade.color = new Color(0f, 0f, 0f, 0f);
            var finalTextFade = Build.Obj("FinalTextFade", final.transform, 0f, 0f, true).Add<Image>();
            finalTextFade.color = new Color(0f, 0f, 0f, 0f);
            TextMeshProUGUI finalText = Build.Text("FinalText", final.transform, "");
            finalText.color = new Color(1f, 1f, 1f, 0f);
            GameObject pausePanel = Build.Obj("PausePanel", t, 0f, 0f, true);

            // The Next and Map buttons look up HUDController when clicked rather than capturing
            // it. Pause, Resume and Menu get no listener here.
            hud.Add<HUDController>().Set("finishPanel", finish)
                .Set("nextLevelButton", Build.Button("Next", finish.transform, 2f, 0f, () => hud.GetComponent<HUDController>().LoadNextLevel()).gameObject)
                .Set("loseButton", Build.Button("Map", finish.transform, -2f, 0f, () => hud.GetComponent<HUDController>().GoToMap()).gameObject)
                .Set("levelsPathText", Build.Text("LevelsPath", t, "", -5f, 4.5f))
                .Set("levelsPathProgress", Build.Obj("LevelsPathProgress", t, -5f, 4f, true).Add<Image>())
                .Set("animator", animator)
                .Set("timer", Build.Obj("Timer", t, 0f, 4.5f, true).Add<Slider>())
                .Set("scoreController", scoreController)
                .Set("cameraHUD", camera)
                .Set("descriptionPanel", descriptionPanel)
                .Set("descriptionText", Build.Text("Description", descriptionPanel.transform, ""))
                .Set("descriptionTextPosition", Build.Obj("DescriptionTarget", t, 0f, 3.5f, true).transform)
                .Set("finalWindowContainer", final).Set("finalFade", finalFade).Set("finalTextFade", finalTextFade)
                .Set("finalText", finalText).Set("winColor", Color.green).Set("loseColor", Color.red)
                .Set("pauseButton", Build.Button("Pause", t, 8f, 4.5f)).Set("pausePanel", pausePanel)
                .Set("resumeButton", Build.Button("Resume", pausePanel.transform, 0f, 0.5f))
                .Set("menuButton", Build.Button("Menu", pausePanel.transform, 0f, -0.5f));
        }

        /// <summary>
        /// What the editor's "Start Level" context menu works in: the SoundManager and a main camera
        /// beside the level's scene; LevelCamera is set as GameController sets it, and the result printed.
        /// </summary>
        private void Editor(string level)
        {
            // Editor builds the SoundManager itself, as Splash does.
            MainCamera("Main Camera");
            AddSoundManager();
            // scene is assigned right after AddComponent, before Unity calls Start, so Start sees
            // the level name.
            Build.Obj("EditorLevel").Add<EditorLevel>().scene = level;
        }
    }

    /// <summary>Loads the level's scene, then starts it as the editor's "Start Level" context menu does.</summary>
    internal sealed class EditorLevel : MonoBehaviour
    {
        public string scene;

        /// <summary>
        /// Running Start as a coroutine lets it wait for the additive load to finish, so the
        /// level's LevelController exists when it is searched for.
        /// </summary>
        private System.Collections.IEnumerator Start()
        {
            yield return SceneManager.LoadSceneAsync(scene, LoadSceneMode.Additive);
            var controller = FindObjectOfType<LevelController>();
            // Camera.main is the camera made by Editor, which is tagged MainCamera.
            controller.LevelCamera = Camera.main;
            // The finish callback only prints the result.
            controller.SubscribeToFinish(result => print($"level finished: {result}"));
            controller.StartEditorLevel();
        }
    }
}
