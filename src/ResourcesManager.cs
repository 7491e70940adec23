/*
 * Loads the game's scenes and resources by path: scenes through the SceneManager, prefabs and data
 * from Resources, and the heroes' data (which it makes CharacterManager.Instance).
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

    public static Lockstep.CharacterManager GetCharacterManager()
    {
        Lockstep.CharacterManager.Instance = ResourcesLoad("Asset/CharacterDatas") as Lockstep.CharacterManager;
        return Lockstep.CharacterManager.Instance;
    }
}
