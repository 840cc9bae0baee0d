/*
 * Runs the game from launch to the end of each session. Start plays sounds, loads the Preloader
 * and Map scenes, and hooks the map buttons to OnUserStartHack. Choosing a user starts a session:
 * levels are drawn at random into levelsQueqe, then the HUD scene and the first level scene are
 * loaded. Each finished level passes through FinishLevelHandler, the HUD's shown callback and
 * LoadNewLevel. These either load the next queued level or show the final window. Winning every
 * level records the user into usersList and into three semicolon-joined PlayerPrefs strings, which
 * ParseUsers reads back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Map;
using Sound;
using UnityEngine;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class GameController : MonoBehaviour
{
    [SerializeField] private SceneLoader sceneLoader;
    [SerializeField] private LevelConfig config;

    private HUDController HUD;

    /// <summary>
    /// Levels still to play in the session; GetLevelFromQueqe takes the front entry, and the
    /// remaining count drives the progress value.
    /// </summary>
    private List<LevelConfig.Model> levelsQueqe = new List<LevelConfig.Model>();
    private LevelConfig.Model currentLevel;
    [SerializeField] private UsersList usersList;
    private UserInfo currentUser;
    /// <summary>
    /// Number of levels drawn per session, and the divisor in CalculateLevelsProgression.
    /// </summary>
    [SerializeField] private int levelsAmount = 2;
    [SerializeField] private float delayToStartGame = 1.5f;
    /// <summary>
    /// Running total over won levels of each level's time minus the controller's CurrentTime.
    /// </summary>
    private float hackingTime;
    /// <summary>
    /// Scene of the level before the last dequeue; ReturnToMap falls back to it once currentLevel
    /// has become null.
    /// </summary>
    private string prevSceneName;

    private LevelController currentLevelController;

    private void Awake()
    {
        // Keeps this controller and its session state alive while scenes are loaded and unloaded.
        DontDestroyOnLoad(this);
        usersList.users = ParseUsers();
    }

    private IEnumerator Start()
    {
        SoundManager.Instance.MakeSound(SoundType.GameLaunch);
        yield return new WaitForSeconds(3);
        SoundManager.Instance.MakeSound(SoundType.Loading);
        yield return StartCoroutine(sceneLoader.LoadScene(Scenes.Preloader));
        yield return new WaitForSeconds(1);
        sceneLoader.UnloadPreviewScene();
        SoundManager.Instance.PlayMenuMusic();
        yield return StartCoroutine(sceneLoader.LoadScene(Scenes.Map));
        sceneLoader.UnloadPreviewScene();
        // FindObjectOfType only sees loaded objects, so the buttons are hooked after the Map load
        // finishes.
        FindObjectOfType<Map.MapController>().SubscribeAllButtons(OnUserStartHack);
    }

    private void OnUserStartHack(UserInfo user) 
    {
        currentUser = user;
        StartSession();
    }

    public void StartSession()
    {
        List<LevelConfig.Model> listForChooseLevels = new List<LevelConfig.Model>();

        // Clears state left by an earlier session so time and scene names don't carry over.
        currentLevel = null;
        currentLevelController = null;
        prevSceneName = "";
        hackingTime = 0;

        levelsQueqe.Clear();

        foreach(var level in config.levels) 
        {
            // A separate pick list lets RemoveAt below draw without repeats while config.levels
            // stays untouched.
            listForChooseLevels.Add(new LevelConfig.Model(level));
        }

        // With fewer configured levels than levelsAmount, the queue stays empty.
        if (config.levels.Count >= levelsAmount)
        {
            for (int i = 0; i < levelsAmount; i++)
            {
                // The int overload excludes the maximum; with 5 levels and levelsAmount 2, picks
                // come from 0–4, then 0–3.
                var randomLevelIndex = UnityEngine.Random.Range(0, listForChooseLevels.Count);
                levelsQueqe.Add(listForChooseLevels[randomLevelIndex]);
                listForChooseLevels.RemoveAt(randomLevelIndex);
            }
        }

        levelsQueqe = levelsQueqe.Shuffle().ToList();
        StartCoroutine(LoadSesion());
    }

    private IEnumerator LoadSesion()
    {
        SoundManager.Instance.MakeSound(SoundType.Loading);
        yield return StartCoroutine(sceneLoader.LoadScene(Scenes.Preloader));
        sceneLoader.UnloadPreviewScene();
        yield return StartCoroutine(sceneLoader.LoadScene(Scenes.HUD));

        HUD = FindObjectOfType<HUDController>();
        HUD.Init();
        // The path is built before the first dequeue, so it lists every queued level.
        HUD.UpdateLevelsPath(GeneratePathFromLevel());
        currentLevel = GetLevelFromQueqe();

        yield return StartCoroutine(sceneLoader.LoadScene(currentLevel.sceneName));
        yield return new WaitForSeconds(1);

        SoundManager.Instance.PlayGameMusic();
        HUD.SetCurrentLevel(currentLevel);
        HUD.SubscribeOnGoMap(() => StartCoroutine(ReturnToMap()));
        HUD.SubscribeOnHide(()=> sceneLoader.UnloadSceneByName(currentLevel.sceneName));
        // The coroutine runs until its wait, then StartNewLevel below sets currentLevelController
        // before the delay ends and StartLevel is called on it.
        StartCoroutine(ShowingHintBeforeStart());
        HUD.UpdateLevelsPathProgress(0);
        sceneLoader.UnloadSceneByName(Scenes.Preloader);
        StartNewLevel();
    }

    private LevelConfig.Model GetLevelFromQueqe()
    {
        // Recorded before the caller overwrites currentLevel.
        prevSceneName = currentLevel?.sceneName ?? "";

        if (levelsQueqe.Count == 0)
        {
            return null;
        }

        LevelConfig.Model model = new LevelConfig.Model(levelsQueqe[0]);
        levelsQueqe.RemoveAt(0);
        return model;
    }

    private string GeneratePathFromLevel() 
    {
        // With queued labels "a" and "b" the result is "a/b/root".
        var levelsArray = levelsQueqe.ToArray();
        string path = "";

        for (int i = 0; i < levelsQueqe.Count; i++)
        {
            path += levelsArray[i].pathLabel + "/";
        }

        path += "root";
        return path;
    }

    private float CalculateLevelsProgression() 
    {
        // The float cast avoids integer division; with levelsAmount 2 and one level left this
        // gives 0.5, and with none left it gives 1.
        return 1 - (float) levelsQueqe.Count / levelsAmount;
    }

    public bool TryLoadNextLevel() 
    {
        // Taken before currentLevel is replaced, so the finished level's scene can be unloaded.
        string unloadSceneName = currentLevel.sceneName;

        HUD.RemoveListenersOnHide();
        // From the second level on, hiding the HUD starts the hint instead of unloading a scene.
        HUD.SubscribeOnHide(() => StartCoroutine(ShowingHintBeforeStart()));
        HUD.RemoveListenersOnGoMap();
        HUD.SubscribeOnGoMap(() => StartCoroutine(ReturnToMap()));
        
        currentLevel = GetLevelFromQueqe();

        // Null means the queue is empty; the caller then shows the final window.
        if (currentLevel == null)
        {
            return false;
        }

        StartCoroutine(LoadingNextLevel());
        // The next scene starts loading before the old one is unloaded.
        sceneLoader.UnloadSceneByName(unloadSceneName);
        return true;
    }

    public void StartNewLevel()
    {
        HUD.SetCurrentLevel(currentLevel);
        // Looks up the controller in the level scene that was just loaded.
        currentLevelController = FindObjectOfType<LevelController>();
        currentLevelController.LevelCamera = HUD.CameraHUD;
        currentLevelController.Init(new LevelConfig.Model(currentLevel));
        currentLevelController.SubscribeToFinish(FinishLevelHandler);
    }

    private void FinishLevelHandler(bool result)
    {
        if (result) 
        {
            // With time 60 and CurrentTime 45, 15 is added.
            float levelHackingTime = currentLevel.time - currentLevelController.CurrentTime;
            hackingTime += levelHackingTime;
        }

        // The old controller is destroyed so the next lookup in StartNewLevel can't return it.
        Destroy(currentLevelController.gameObject);
        if (result)
        {
            // The finished level was already dequeued, so after the first of two wins this gives
            // 0.5.
            HUD.UpdateLevelsPathProgress(CalculateLevelsProgression());
        }
        HUD.ShowFinishLevel(result, false);
        // Clearing first stops an earlier level's handler from firing with a stale result.
        HUD.RemoveListenersOnHUDShowed();
        HUD.SubscribeOnHUDShowed(() => LoadNewLevel(result));
    }

    private IEnumerator ReturnToMapPause()
    {
        SoundManager.Instance.MakeSound(SoundType.Loading);
        yield return StartCoroutine(sceneLoader.LoadScene(Scenes.Preloader));
        yield return new WaitForSeconds(1);
        // Same steps as ReturnToMap, but without the prevSceneName fallback.
        sceneLoader.UnloadSceneByName(currentLevel.sceneName);
        sceneLoader.UnloadSceneByName(Scenes.HUD);
        SoundManager.Instance.PlayMenuMusic();
        yield return StartCoroutine(sceneLoader.LoadScene(Scenes.Map));
        FindObjectOfType<Map.MapController>().SubscribeAllButtons(OnUserStartHack);
        sceneLoader.UnloadSceneByName(Scenes.Preloader);
    }

    private IEnumerator ReturnToMap()
    {
        SoundManager.Instance.MakeSound(SoundType.Loading);
        yield return StartCoroutine(sceneLoader.LoadScene(Scenes.Preloader));
        yield return new WaitForSeconds(1);
        // After the last level currentLevel is null, so prevSceneName names the scene still
        // loaded.
        sceneLoader.UnloadSceneByName(currentLevel?.sceneName ?? prevSceneName);
        sceneLoader.UnloadSceneByName(Scenes.HUD);
        SoundManager.Instance.PlayMenuMusic();
        yield return StartCoroutine(sceneLoader.LoadScene(Scenes.Map));
        FindObjectOfType<Map.MapController>().SubscribeAllButtons(OnUserStartHack);
        sceneLoader.UnloadSceneByName(Scenes.Preloader);
    }

    private IEnumerator ShowingHintBeforeStart() 
    {
        HUD.ShowDescription(currentLevel.description);
        yield return new WaitForSeconds(delayToStartGame);
        currentLevelController.StartLevel();
        // The HUD timer starts together with the level, using the level's time limit.
        HUD.StartLevelTimer(currentLevel.time);
    }

    private void LoadNewLevel(bool result)
    {
        if (result)
        {
            HUD.AddScore(currentLevel.score);
            // False means every queued level is won, so the user is recorded only on a full run.
            if (!TryLoadNextLevel())
            {
                HUD.ShowMapButton();
                AddHackedUser();
                HUD.ShowBestScore();
                HUD.ShowFinalWindow(result);
            }
        }
        else
        {
            HUD.ShowBestScore();
            HUD.ShowMapButton();
            HUD.ShowFinalWindow(result);
        }
    }

    private IEnumerator LoadingNextLevel()
    {
        HUD.ShowNextLevelButton();
        yield return StartCoroutine(sceneLoader.LoadScene(currentLevel.sceneName));
        // The level starts one second after its scene has loaded.
        yield return new WaitForSeconds(1);
        StartNewLevel();
    }

    private void AddHackedUser() 
    {
        // Cleared at the end, so a user is recorded at most once per choice on the map.
        if (currentUser == null) 
        {
            return;
        }

        currentUser.time = (int) hackingTime;
        // Newest first, matching the prepending in SetUserParam.
        usersList.users.Insert(0, currentUser);

        SetUserParam("UserNames", currentUser.name);
        SetUserParam("UserSystems", currentUser.system);
        SetUserParam("UserTimes", currentUser.time.ToString());

        currentUser = null;
    }

    private void SetUserParam(string playerPrefs, string value) 
    {
        if (!PlayerPrefs.HasKey(playerPrefs))
        {
            PlayerPrefs.SetString(playerPrefs, value ?? "");
        }
        else
        {
            // Prepends the value: existing "x" with new "y" becomes "y;x", keeping the three keys
            // aligned by index.
            PlayerPrefs.SetString(playerPrefs, value + ";" + PlayerPrefs.GetString(playerPrefs, ""));
        }
    }

    private List<UserInfo> ParseUsers() 
    {
        // Returning early avoids splitting an empty string into one blank entry.
        if (PlayerPrefs.GetString("UserNames", "") == "")
        {
            return new List<UserInfo>();
        }

        List<UserInfo> users = new List<UserInfo>();
        List<string> userNames = PlayerPrefs.GetString("UserNames", "").Split(";").ToList<string>();
        List<string> userSystems = PlayerPrefs.GetString("UserSystems", "").Split(";").ToList<string>();
        List<string> userTimes = PlayerPrefs.GetString("UserTimes", "").Split(";").ToList<string>();

        for (int i = 0; i < userNames.Count; i++)
        {
            // The same index in all three lists forms one user; int.Parse throws if a time entry
            // isn't a number.
            users.Add(new UserInfo() { name = userNames[i], system = userSystems[i], time = int.Parse(userTimes[i]) });
        }

        return users;
    }
}
