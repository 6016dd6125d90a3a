// The scene builders: each creates the root objects of one scene, as the game's scene file holds
// them, with the components whose code uses them. Tests build the same scenes through Register.
// Each part of a scene is built in its own file (Scenes.<Part>.cs).
using System;
using UnityEngine;

public static partial class Scenes
{
    public const string Range = "OLD_DrivingRange_Mountain";

    public static void Register()
    {
        Engine.RegisterScene("SplashScene", BuildSplashScene);
        Engine.RegisterScene("Main", BuildMain);
        Engine.RegisterScene(Range, BuildRange);
    }

    static void BuildSplashScene()
    {
        new GameObject("SplashScene", typeof(SplashScene));
    }

    static void BuildMain()
    {
        new GameObject("MainUnity_Root", typeof(MainUnity_RootScript));
        BuildMainAccounts();
        BuildMainOverlays();
        BuildMainMenu();
        BuildMainClubs();
        BuildMainHistory();
    }

    static void BuildRange()
    {
        BuildRangeGame();
        BuildRangeOverlays();
        BuildRangeClubs();
        BuildRangeChallenges();
        BuildRangePracticeGreens();
        BuildRangeSkillsAssessment();
    }

    static partial void BuildMainAccounts();
    static partial void BuildMainOverlays();
    static partial void BuildMainMenu();
    static partial void BuildMainClubs();
    static partial void BuildMainHistory();
    static partial void BuildRangeGame();
    static partial void BuildRangeOverlays();
    static partial void BuildRangeClubs();
    static partial void BuildRangeChallenges();
    static partial void BuildRangeSkillsAssessment();
    static partial void BuildRangePracticeGreens();

    /// <summary>
    /// The scene object of that name (inactive ones too), made under parent when the scene has none
    /// yet, with the components it lacks added: parts of a scene that share an object both ask for it.
    /// </summary>
    public static GameObject Obj(string name, Transform parent, params Type[] components)
    {
        GameObject go = CManagerTrackedGameObjects.instance.FindGameObject(name);
        if (go == null)
        {
            go = new GameObject(name);
            if (parent != null)
            {
                go.transform.SetParent(parent, false);
            }
        }
        foreach (Type type in components)
        {
            if (go.GetComponent(type) == null)
            {
                go.AddComponent(type);
            }
        }
        return go;
    }
}
