/*
 * Loads and unloads scenes through Unity's async SceneManager. It remembers the last loaded scene
 * and the one before it, so the earlier scene can be unloaded. The LoadScene coroutines must be
 * run with StartCoroutine; they record the new scene only after loading finishes, then invoke the
 * optional callback.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneLoader : MonoBehaviour
{
    string currentScene;
    string previewScene;

    void Start()
    {
        currentScene = SceneManager.GetActiveScene().name;
    }
    private void SetCurrentScene(string name)
    {
        // Shifts the current name into previewScene, which is the name UnloadPreviewScene unloads.
        previewScene = currentScene;
        currentScene = name;
    }
    public void UnloadSceneByName(Scenes scene)
    {
        UnloadSceneByName(scene.ToString());
    }

    public AsyncOperation UnloadSceneByName(string name)
    {
        return SceneManager.UnloadSceneAsync(name);
    }

    public void UnloadPreviewScene()
    {
        // The returned operation is discarded, so callers cannot wait for this unload.
        _ = SceneManager.UnloadSceneAsync(previewScene);
    }

    public IEnumerator LoadScene(Scenes scene, Action callback = null, bool isAdditive = true)
    {
        // Loads by the enum's integer value as a build index, while the name recorded is the
        // member's text. The Scenes order must therefore match the build settings.
        var loadOperation = SceneManager.LoadSceneAsync((int)scene, isAdditive ? LoadSceneMode.Additive : LoadSceneMode.Single);

        yield return loadOperation;

        SetCurrentScene(scene.ToString());
        if(callback != null) callback();
    }
    public IEnumerator LoadScene(string scene, Action callback = null, bool isAdditive = true)
    {
        var loadOperation = SceneManager.LoadSceneAsync(scene, isAdditive ? LoadSceneMode.Additive : LoadSceneMode.Single);

        yield return loadOperation;

        SetCurrentScene(scene);
        if (callback != null) callback();
    }    
    
    public IEnumerator LoadScene(int scene, Action callback = null, bool isAdditive = true)
    {
        var loadOperation = SceneManager.LoadSceneAsync(scene, isAdditive ? LoadSceneMode.Additive : LoadSceneMode.Single);

        yield return loadOperation;

        // The name is looked up by build index once the scene has loaded.
        SetCurrentScene(SceneManager.GetSceneByBuildIndex(scene).name);
        if (callback != null) callback();
    }
}
