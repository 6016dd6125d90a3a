// The scene builders: each creates the root objects of one scene, as the game's scene file holds
// them, with the components whose code uses them. Tests build the same scenes through Register.
using UnityEngine;

public static partial class Scenes
{
    public static void Register()
    {
        Engine.RegisterScene("SplashScene", BuildSplashScene);
        Engine.RegisterScene("Main", BuildMain);
    }

    static void BuildSplashScene()
    {
        Engine.CreateSceneObject("SplashScene", typeof(SplashScene));
    }

    static void BuildMain()
    {
        Engine.CreateSceneObject("MainUnity_Root", typeof(MainUnity_RootScript));
    }
}
