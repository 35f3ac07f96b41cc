// A plain stand-in for Unity's SceneManagement: one scene at a time, built by the host.
using System;

namespace UnityEngine.SceneManagement;
public struct Scene { public string name; }

public static class SceneManager
{
    static Scene active;
    public static event Action<Scene> sceneLoaded;
    public static Scene GetActiveScene() => active;

    // Destroys every object, then the host builds the scene's objects.
    public static void LoadScene(string sceneName)
    {
        Engine.objects.Clear();
        active = new Scene { name = sceneName };
        sceneLoaded?.Invoke(active);
    }
}
