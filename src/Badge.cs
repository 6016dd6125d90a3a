/*
 * Shows and records unlocked achievement badges. Start fills the badge catalogue, and
 * AchievementUnlocked looks up a badge by its enum value, loads its texture through Resources, and
 * sets the label and the texture. It then appends the badge id to a per-email list kept in
 * PlayerPrefs.
 */
using UnityEngine;


public class Badge : MonoBehaviour
{
    public UILabel Text;
    public UITexture texture;
    public string Email = "jane.doe@mail.example";
    public enum BADGES
    {
        BADGE1 = 1,
        BADGE2 = 2,
        BADGE3 = 3,
        BADGE4 = 4
    }

    public struct BadgeData
    {
        public string BadgeTitle;
        public string BadgeTexture;
        public BADGES badge;

        public BadgeData(string title, string texture, BADGES badge)
        {
            BadgeTitle = title;
            BadgeTexture = texture;
            this.badge = badge;
        }
    }
    public System.Collections.Generic.List<BadgeData> AvailableBadges = new System.Collections.Generic.List<BadgeData>();
    private int AchievementsUnlocked;
    public void Start()
    {
        AvailableBadges.Add(new BadgeData("Great hit!", "_Textures/test_badge_01", BADGES.BADGE1));
        AvailableBadges.Add(new BadgeData("Hit the ball over 200 yards!", "_Textures/test_badge_02", BADGES.BADGE2));
        AvailableBadges.Add(new BadgeData("You won a nearest 'pin to' game!", "_Textures/test_badge_03", BADGES.BADGE3));
        AvailableBadges.Add(new BadgeData("This is an awesome achievement!", "_Textures/test_badge_04", BADGES.BADGE4));

    }


    void Save(string Email, int badgeid)
    {

        AchievementsUnlocked = 0;
        // The -1 default marks a missing key, so the count starts at 0; the stored count doubles
        // as the index of the last saved badge.
        if (PlayerPrefs.GetInt(Email + "AchievementsUnlocked", -1) == -1)
            AchievementsUnlocked = 0;
        else
            AchievementsUnlocked = PlayerPrefs.GetInt(Email + "AchievementsUnlocked", -1);
        AchievementsUnlocked++;
        PlayerPrefs.SetInt(Email + "AchievementsUnlocked", AchievementsUnlocked);
        // Keys are numbered from 1: after two unlocks, the second badge id is stored under Email +
        // "BadgeID2".
        PlayerPrefs.SetInt(Email + "BadgeID" + AchievementsUnlocked, badgeid);


    }

    public void Load(string Email)
    {

    }

    public void AchievementUnlocked(BADGES achievement)
    {
        // Find searches the list that Start fills, so Start must have run first.
        BadgeData newBadge = AvailableBadges.Find(b => b.badge == achievement);
        Texture newTex = (Texture)Resources.Load(newBadge.BadgeTexture);
        Text.text = newBadge.BadgeTitle;
        texture.mainTexture = newTex;
        // Save stores the enum's integer value, 1 to 4, not the list position.
        Save(Email, (int)newBadge.badge);
    }

    public void Test()
    {
        AchievementUnlocked(BADGES.BADGE3);
    }
}
