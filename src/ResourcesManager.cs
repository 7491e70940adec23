/*
 * Loads the game's scenes and resources by path: scenes through the SceneManager, prefabs and data
 * from Resources.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public static class ResourcesManager
{
    public static void LoadScene(string sceneName)
    {
        SceneManager.LoadScene(sceneName);
    }

    public static Object ResourcesLoad(string path)
    {
        return Resources.Load(path);
    }
}
