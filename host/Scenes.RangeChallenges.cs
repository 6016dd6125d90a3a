// The challenges' part of the range scene (Closest to Pin, Long Drive, Target): what they use beyond
// the base: the options wizard's panels, the distance line, the target rings and pre-shot button,
// the round cards, the leaderboard rows and the final results.
using UnityEngine;

public static partial class Scenes
{
    static partial void BuildRangeChallenges()
    {
        Transform ui = Obj("UI Root", null).transform;
        GameObject pin = Obj("PinManager", null);

        // The options wizard: the player count, one handedness switch a player, each challenge's settings. Its pages and
        // mode headers sit under Anchors, which hides them once play starts; UI_Options shows one page at a time and its
        // mode's header, so all but the first page start hidden.
        UI_Options options = Obj("Panel_UI_ChallengeSettings", ui).GetComponent<UI_Options>();
        options.Anchors = RangeChild(options.transform, "Anchors");
        Transform pages = options.Anchors.transform;
        options.playerSelectPanel = RangeChild(pages, "playerSelectPanel");
        options.numPlayersPanel = Obj("numPlayersPanel", pages, typeof(NumPlayerSelect));
        options.handnessPanel = Obj("handnessPanel", pages);
        options.handednessToggles = new Toggle[6];
        for (int i = 0; i < 6; i++)
        {
            options.handednessToggles[i] = RangeToggle(options.handnessPanel.transform, "Player" + (i + 1) + "Handness");
        }
        options.closestToPinSetting = Obj("closestToPinSetting", pages, typeof(SettingsButtons));
        options.longDriveSettings = Obj("longDriveSettings", pages, typeof(SettingsButtons));
        options.targetPracticeSettings = Obj("targetPracticeSettings", pages, typeof(SettingsButtons));
        options.closestToPinSettingMulti = Obj("closestToPinSettingMulti", pages, typeof(SettingsButtons));
        options.longDriveSettingsMulti = Obj("longDriveSettingsMulti", pages, typeof(SettingsButtons));
        options.targetPracticeSettingsMulti = Obj("targetPracticeSettingsMulti", pages, typeof(SettingsButtons));
        options.closestToPinHeader = RangeChild(pages, "closestToPinHeader");
        options.longDriveHeader = RangeChild(pages, "longDriveHeader");
        options.targetPracticeHeader = RangeChild(pages, "targetPracticeHeader");
        for (int i = 1; i < pages.childCount; i++)
        {
            pages.GetChild(i).gameObject.SetActive(false);
        }

        // The exit popup's three buttons (new challenge, repeat, exit) show their texts on their labels.
        GameExitPanelView exit = Obj("GameExitPanel", ui).GetComponent<GameExitPanelView>();
        foreach (string button in new[] { "_newGameButton", "_repeatGameButton", "_exitButton" })
        {
            Transform buttonObject = exit.transform.Find(button);
            if (buttonObject.Find("Label") == null)
            {
                RangeChild(buttonObject, "Label", typeof(UILabel));
            }
            RangeWire(exit, button, buttonObject.GetComponent<UIEventListener>());
        }

        // The best-ball markers of a multiplayer game follow their balls from the range camera into the GUI camera's view.
        Obj("Camera", null).tag = "MainCamera";
        Obj("UICamera", ui, typeof(Camera), typeof(UICamera));

        // Closest to Pin: the line from the ball to the pin; its stripes are a textured quad.
        DistanceLineManager line = Obj("DistanceLine", null, typeof(DistanceLineManager)).GetComponent<DistanceLineManager>();
        line.square = Obj("square", line.transform, typeof(MeshRenderer));
        line.lookAtTarget = pin;

        // Target: the rings around the pin glow in the ring hit; the button ends the pre-shot view.
        pin.GetComponent<PinManager>().targetRings = Obj("targetRings", pin.transform, typeof(MeshRenderer));
        Obj("TargetPractice_PreshotButton", ui, typeof(TargetPracticePreShotInerrupt));

        // The cards of the rounds played (full size, and small for six rounds).
        RangeRoundCard(Obj("GameRound_Master", null).GetComponent<UI_GameRoundPanelObjects>());
        RangeRoundCard(Obj("GameRound_Master_mini", null).GetComponent<UI_GameRoundPanelObjects>());

        // The leaderboard (its in-game button shows the panel for one player or several): multiplayer
        // rows are copies of a master row, the end-game panel names the winner; one player's results.
        UI_LeaderboardPanel_Manager board = Obj("Panel_Leaderboard", ui, typeof(UI_LeaderboardPanel_Manager)).GetComponent<UI_LeaderboardPanel_Manager>();
        board.inGame_MP_Leaderboard = Obj("MP_Leaderboard", board.transform);
        board.endGame_MP_Leaderboard = Obj("MP_Leaderboard_EndGame", board.transform, typeof(MPLeaderboardUIManager));
        board.endGame_MP_Leaderboard.SetActive(false);
        board.inGame_SP_Leaderboard = Obj("SP_FinalResults", board.transform);
        board.endGame_SP_Leaderboard = Obj("SP_FinalResults_EndGame", board.transform);
        RangeLeaderboardRow(Obj("LeaderboardEntry_Master", null), board.inGame_MP_Leaderboard.transform);
        RangeLeaderboardRow(Obj("LeaderboardEntry_Master_EndGame", null), board.endGame_MP_Leaderboard.transform);
        RangeFinalResults(board.inGame_SP_Leaderboard.GetComponent<CGFinalResultsUIManager>());
        RangeFinalResults(board.endGame_SP_Leaderboard.GetComponent<CGFinalResultsUIManager>());
    }

    /// <summary>A round card: its parts are found by name in panelObjects; the number and score sit on sprites.</summary>
    static void RangeRoundCard(UI_GameRoundPanelObjects card)
    {
        GameObject numberSprite = RangeChild(card.transform, "RoundNum", typeof(UISprite));
        GameObject scoreSprite = RangeChild(card.transform, "Texture_RoundScore", typeof(UISprite));
        card.panelObjects = new[]
        {
            RangeChild(numberSprite.transform, "Label_RoundNum", typeof(UILabel)),
            RangeChild(card.transform, "Texture_RoundScore_None", typeof(UISprite)),
            scoreSprite,
            RangeChild(scoreSprite.transform, "Label_RoundScore", typeof(UILabel)),
            RangeChild(scoreSprite.transform, "Label_RoundScoreType", typeof(UILabel))
        };
    }

    /// <summary>A ranked row: its labels are found by name; rows below the first hide their highlight.</summary>
    static void RangeLeaderboardRow(GameObject row, Transform panel)
    {
        row.transform.SetParent(panel, false);
        foreach (string label in new[] { "Rank", "PlayerName", "Score" })
        {
            RangeChild(row.transform, label, typeof(UILabel));
        }
        RangeChild(row.transform, "BackgroundHighlight", typeof(UISprite));
    }

    /// <summary>The single player's shots of this game and top scores: row and panel masters are sprites.</summary>
    static void RangeFinalResults(CGFinalResultsUIManager results)
    {
        results.RankScores_Master = RangeChild(results.transform, "RankScores_Master", typeof(UISprite), typeof(UIRankItem)).GetComponent<UIRankItem>();
        results.shotPanel_Master = RangeChild(results.transform, "shotPanel_Master", typeof(UISprite), typeof(UIShotItem)).GetComponent<UIShotItem>();
        results.shotPanel_Master.background = RangeChild(results.shotPanel_Master.transform, "background", typeof(UISprite));
    }

    /// <summary>A child of its own (Obj shares objects by name across the scene).</summary>
    static GameObject RangeChild(Transform parent, string name, params System.Type[] components)
    {
        GameObject child = new GameObject(name, components);
        child.transform.SetParent(parent, false);
        return child;
    }
}
