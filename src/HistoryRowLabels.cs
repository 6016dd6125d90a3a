/*
 * A row in the session history list: it shows date, time, shot count and clubs text, shows one
 * icon for the row's kind of activity, and passes clicks on to HistoryManager. SetLabels fills the
 * text. SetPGAvailable, SetChallengeIcon and SetSkillsAssessmentIcon each choose which sprites are
 * visible and hide the rest. Each click handler sends this row's ActivityId to HistoryPanel,
 * together with either dateTime or a rules type.
 */
using UnityEngine;

public class HistoryRowLabels : MonoBehaviour
{
    public UILabel dateLabel;
    public UILabel timeLabel;
    public UILabel ShotCountLabel;
    public UILabel clubsLabel;
    public UILabel SpecialLabel;//Is the practice or instruction or normal session
    public HistoryPanel HistoryManager;
    /// <summary>
    /// Passed to ShowPGPerformance and ShowSkillsAssessmentPerformance. SetLabels does not set it,
    /// so the caller must.
    /// </summary>
    public System.DateTime dateTime;
    /// <summary>
    /// The key sent with every HistoryManager call from this row.
    /// </summary>
    public int ActivityId;

    public UISprite PgAvaialbeSprite;
    public UISprite ClosestToPinSprite;
    public UISprite LongDriveSprite;
    public UISprite TargetPracticeSprite;
    public UISprite SkillsAssessmentSprite;
    public HistoryActivityData HistoryActivityData;

    /// <summary>
    /// Writes text only. Icons, ActivityId and dateTime are left unchanged.
    /// </summary>
    public void SetLabels(string displayDate, string time, string clubsUsed, string shotsCount)
    {
        dateLabel.text = displayDate;
        timeLabel.text = time;
        ShotCountLabel.text = shotsCount;
        clubsLabel.text = clubsUsed;
    }

    public void OpenSessionHistory()
    {
        // The date is parsed from the label's text, so that text must be a form DateTime.Parse
        // accepts under the current culture; otherwise Parse throws FormatException.
        System.DateTime dateTimeToSend = System.DateTime.Parse(dateLabel.text);
        HistoryManager.OpenSessionHistory(this.ActivityId,
            dateTimeToSend, dateLabel.text, this.HistoryActivityData);
    }

    /// <summary>
    /// The four challenge and assessment icons are hidden first. Then exactly one of the PG sprite
    /// (true) or SpecialLabel (false) is shown.
    /// </summary>
    public void SetPGAvailable(bool specialAvailable)
    {
        //Activity may have player golf, and sometimes special sessions(practice round)
        ClosestToPinSprite.gameObject.SetActive(false);
        LongDriveSprite.gameObject.SetActive(false);
        TargetPracticeSprite.gameObject.SetActive(false);
        SkillsAssessmentSprite.gameObject.SetActive(false);

        if (specialAvailable)
        {
            PgAvaialbeSprite.gameObject.SetActive(true);
            SpecialLabel.gameObject.SetActive(false);
        }
        else
        {
            PgAvaialbeSprite.gameObject.SetActive(false);
            SpecialLabel.gameObject.SetActive(true);
        }
    }

    public void SetChallengeIcon(CGameManager.GAME_RULES_TYPE challengeType, bool disableIcon)
    {
        // SpecialLabel is not touched here, so it keeps whatever state it had before.
        PgAvaialbeSprite.gameObject.SetActive(false);
        SkillsAssessmentSprite.gameObject.SetActive(false);
        

        // Only the sprite matching the type is shown. Any other rules type leaves all three
        // hidden.
        ClosestToPinSprite.gameObject.SetActive(challengeType == CGameManager.GAME_RULES_TYPE.ClosestToPin);
        LongDriveSprite.gameObject.SetActive(challengeType == CGameManager.GAME_RULES_TYPE.LongDrive);
        TargetPracticeSprite.gameObject.SetActive(challengeType == CGameManager.GAME_RULES_TYPE.Bullseye);

        Color dimColor = new Color(0.10f, 0.10f, 0.10f, 0.3f);
        // Dimming applies only to the sprite that matches the type; the other two are reset to
        // white with their colliders on. Example: LongDrive with disableIcon true dims
        // LongDriveSprite and turns off its collider, and the other two become white.
        var dim = challengeType == CGameManager.GAME_RULES_TYPE.ClosestToPin && disableIcon;
        ClosestToPinSprite.color = dim ? dimColor : Color.white;
        // Turning the collider off along with the dim colour means clicks on the icon are not
        // picked up.
        ClosestToPinSprite.GetComponent<Collider>().enabled = !dim;

        dim = challengeType == CGameManager.GAME_RULES_TYPE.LongDrive && disableIcon;
        LongDriveSprite.color = dim ? dimColor : Color.white;
        LongDriveSprite.GetComponent<Collider>().enabled = !dim;

        dim = challengeType == CGameManager.GAME_RULES_TYPE.Bullseye && disableIcon;
        TargetPracticeSprite.color = dim ? dimColor : Color.white;
        TargetPracticeSprite.GetComponent<Collider>().enabled = !dim;
    }

    public void SetSkillsAssessmentIcon(bool disableIcon)
    {
        PgAvaialbeSprite.gameObject.SetActive(false);
        ClosestToPinSprite.gameObject.SetActive(false);
        LongDriveSprite.gameObject.SetActive(false);
        TargetPracticeSprite.gameObject.SetActive(false);
        SkillsAssessmentSprite.gameObject.SetActive(true);

        // Same dark grey at 30% alpha as in SetChallengeIcon.
        Color dimColor = new Color(0.10f, 0.10f, 0.10f, 0.3f);
        SkillsAssessmentSprite.color = disableIcon ? dimColor : Color.white;
        SkillsAssessmentSprite.GetComponent<Collider>().enabled = !disableIcon;
    }


    public void OnPGButtonClicked()
    {
        HistoryManager.ShowPGPerformance(this.ActivityId,
            this.dateTime);
    }

    public void OnCTPButtonClicked()
    {
        // The three challenge handlers differ only in the rules type they pass.
        HistoryManager.ShowChallengeLeaderboard(this.ActivityId,
            CGameManager.GAME_RULES_TYPE.ClosestToPin);
    }
    public void OnLDButtonClicked()
    {
        HistoryManager.ShowChallengeLeaderboard(this.ActivityId,
            CGameManager.GAME_RULES_TYPE.LongDrive);
    }
    public void OnTargetPracticeButtonClicked()
    {
        HistoryManager.ShowChallengeLeaderboard(this.ActivityId,
            CGameManager.GAME_RULES_TYPE.Bullseye);
    }

    public void OnSkillsAssessmentButtonClicked()
    {
        HistoryManager.ShowSkillsAssessmentPerformance(this.ActivityId,
            this.dateTime);
    }

}
