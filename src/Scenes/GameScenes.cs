using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The game's own start: registers each scene, in build order, and the Resources prefabs with the
/// engine, as the editor's build settings and asset folders do. Each scene is built in code by the
/// partial files beside this one.
/// </summary>
public static partial class GameScenes
{
    public static void Register()
    {
        SceneManager.Register("SplashScreen", BuildSplash);
        SceneManager.Register("MainMenu", BuildMainMenu);
        SceneManager.Register("Game", BuildGame);
        RegisterGamePrefabs();
        SceneManager.Register("Result", BuildResult);
        SceneManager.Register("Onet", BuildOnet);
        SceneManager.Register("Samples", BuildSamples);
        OnyxPrefabs.Register();
    }
}
