/*
 * Holds one player's account, contact and hand-measurement data as public string fields, all
 * starting empty. Handedness goes through a property that logs each write, and isLefty reads from
 * it. Paired helpers convert the GOLFER_TYPE and GENDER_TYPE enums to and from their string forms.
 * Key-name constants and two static name-to-integer tables sit alongside.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerProfile
{
    /// <summary>
    /// isLefty compares handedness against this value, so only "L" counts as lefty; "R", empty or
    /// anything else reads as not lefty.
    /// </summary>
    public const string SPlayerIsLefty = "L";
    public const string SPlayerIsRighty = "R";

    /// <summary>
    /// Every field starts as an empty string, so a field that has not been assigned reads as empty,
    /// not null.
    /// </summary>
    public string esnUserId = "";              // esn;
    public string customerID = "";             // selvizo userId
    public string dalviRelProfileName = "";     // DalviRel.profile_name
    public string dalviRelUserName = "";        // dalvirel.user_name
    public string dalviRelUserId = "";          // dalvirel.user_id
    public string selviZoUserName = "";        // username
    public string selviZoNickName = "";        // nickname
    public string firstName = "";              // firstname
    public string lastName = "";               // lastname
    public string status = "";                 // active
    public string email = "";                  // email
    /// <summary>
    /// Backing store for the handedness property; writing this field directly skips the log call in
    /// the setter.
    /// </summary>
    private string _handedness = "";            // handedness
    public string gender = "";                 // gender {male,female}
    public string birthdate = "";              // age
    public string Address1 = "";               // address1
    public string Address2 = "";               // address2
    public string City = "";                   // city
    public string Country = "";                // country
    public string State = "";                  // state
    public string Zip = "";                    // zip
    public string Phone = "";                  // phone
    public string DATE_CREATED = "";           // joined
    public string DATE_UPDATED = "";           // registered
    public string selviZoId = "";              // selvizo_id
    public string hdcp = "";                   // handicap
    public string height = "";                 // height
    public string wristToFloor = "";           // wriststofloor
    public string longestFinger = "";          // longestfinger
    public string handLength = "";             // handlength
    public string handsize = "";               // handsize
    public string locale = "";                 // local
    public string findus = "";                 // where did you find us
    public string Avatar = "";                 // avatar
    public string memberLevel = "";            // member_level
    public string isAccountPremium = "";       // is_premium
    public string isAccountPrivate = "";       // is_private
    public string customerRequestID = "";      // saved token userid

    #region hand_in_profile

    public string handedness
    {
        get
        {
            return _handedness;
        }

        set
        {
            // Logs every assignment through the Unity console, including repeats of the same
            // value.
            Debug.Log("Set hand in profile to: " + value);
            _handedness = value;
        }
    }


    public bool isLefty
    {
        get
        {
            // The string comparison is exact and case-sensitive, so "l" or "L " gives false.
            if (handedness == SPlayerIsLefty)
            {
                return true;
            }

            return false;
        }
    }

    #endregion

    #region Get Functions
    /// <summary>
    /// Maps "true" to PRIVATE and "false" to PUBLIC; any other input, such as "True", empty or
    /// null, falls to default and keeps the initial PRIVATE.
    /// </summary>
    public PlayerProfile.GOLFER_TYPE GetGolferType(string golfertype)
    {
        PlayerProfile.GOLFER_TYPE tempGolferType = PlayerProfile.GOLFER_TYPE.PRIVATE;

        switch (golfertype)
        {
            case "true":
                tempGolferType = PlayerProfile.GOLFER_TYPE.PRIVATE;
                break;
            case "false":
                tempGolferType = PlayerProfile.GOLFER_TYPE.PUBLIC;
                break;
            default:
                break;
        }

        return tempGolferType;
    }

    /// <summary>
    /// Inverse of GetGolferType, so PRIVATE to "true" and back gives PRIVATE again; an enum value
    /// outside the two members returns an empty string.
    /// </summary>
    public string GetGolferTypeString(PlayerProfile.GOLFER_TYPE golfertype)
    {
        string tempGolferType = string.Empty;

        switch (golfertype)
        {
            case PlayerProfile.GOLFER_TYPE.PRIVATE:
                tempGolferType = "true";
                break;
            case PlayerProfile.GOLFER_TYPE.PUBLIC:
                tempGolferType = "false";
                break;
            default:
                break;
        }

        return tempGolferType;
    }

    /// <summary>
    /// Only exact "M" and "F" are matched; "f", "male" or empty all fall through and return the
    /// initial M.
    /// </summary>
    public PlayerProfile.GENDER_TYPE GetGenderType(string gender)
    {
        PlayerProfile.GENDER_TYPE tempGenderType = PlayerProfile.GENDER_TYPE.M;

        switch (gender)
        {
            case "M":
                tempGenderType = PlayerProfile.GENDER_TYPE.M;
                break;
            case "F":
                tempGenderType = PlayerProfile.GENDER_TYPE.F;
                break;
            default:
                break;
        }

        return tempGenderType;
    }

    /// <summary>
    /// Inverse of GetGenderType; an integer cast to GENDER_TYPE outside 0 and 1 returns an empty
    /// string.
    /// </summary>
    public string GetGenderTypeChar(PlayerProfile.GENDER_TYPE gender)
    {
        string tempGenderType = string.Empty;

        switch (gender)
        {
            case PlayerProfile.GENDER_TYPE.M:
                tempGenderType = "M";
                break;
            case PlayerProfile.GENDER_TYPE.F:
                tempGenderType = "F";
                break;
            default:
                break;
        }

        return tempGenderType;
    }

    #endregion

    #region Player Profile Tags Strings
    /// <summary>
    /// Because these are const, their values are compiled into any code that references them.
    /// </summary>
    public const string SHandedness = "handedness";
    public const string STagId = "id";
    public const string STagUserName = "username";
    public const string STagEmail = "email";
    public const string STagMemberLevel = "member_level";
    public const string STagGender = "gender";
    public const string STagIsPremium = "is_premium";
    public const string STagUnitOfMeasurement = "unit_of_measure";
    public const string SIsPrivate = "is_private";
    #endregion

    /// <summary>
    /// Declaration order sets the values: PRIVATE is 0 and PUBLIC is 1.
    /// </summary>
    public enum GOLFER_TYPE { PRIVATE, PUBLIC };

    public enum ACCOUNT_TYPE { GUEST_USER, BASIC_USER, SUBSCRIPTION_USER, FAMILY_PLAN_USER };

    /// <summary>
    /// M is 0, so default(GENDER_TYPE) is M, the same value GetGenderType falls back to.
    /// </summary>
    public enum GENDER_TYPE { M, F };

    public enum HANDICAPPED_TYPE { YES, NO };

    #region User Profile Dictionary
    /// <summary>
    /// Several names share 0, and Administrator jumps to 9. Lookups use the default comparer, so
    /// "guest" does not match "Guest".
    /// </summary>
    private static Dictionary<string, int> accountLevels = new Dictionary<string, int>
    {
       {"WIN_LINUX_OSX_WEBGL_MAC", 0},
       {"Guest", 0},
       {"Basic", 1},
       {"Pro",2},
       {"Family",3},
       {"Administrator", 9},
    };


    /// <summary>
    /// Static, so one table is built when the type is first initialized and shared by all
    /// instances; it maps five source names to 0 through 4.
    /// </summary>
    private static Dictionary<string, int> findUsSources = new Dictionary<string, int>
    {
         {"Apple_original", 0},
         {"Radio_original", 1},
         {"Blog_or_press", 2},
         {"Facebook", 3},
         {"Google", 4},
    };
    #endregion

}
