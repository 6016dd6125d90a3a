/*
 * Converts between the named bool flags and the packed byte array of the membership record.
 * FlagFields is built once by reflection and fixes each flag's index. GetBitArray walks it to set
 * bits, SetBitArray walks it to read them back through IsBitSet, and MembershipManager calls
 * IsBitSet directly with the raw array and a flag's enum value. Because indices follow declaration
 * order, inserting, removing or reordering a field shifts the bit of every later flag.
 */
using System;
using System.Linq;
using System.Reflection;

/// <summary>
/// Editable view of the membership feature flags: one bool per flag, declared in bit order, so the
/// field at position i is bit i of the packed array (bit i lives in byte i / 8, mask 1 &lt;&lt; (i % 8)).
/// </summary>
[Serializable]
public class MMSFeatureFlagsForInspector
{
    /// <summary>
    /// Module_Practice is bit 0 (byte 0, mask 1). The 112 fields give bits 0 to 111, so the packed
    /// array is 14 bytes long.
    /// </summary>
    public bool Module_Practice;
    public bool Module_Challenges;
    public bool Module_CoursePlay;
    public bool Module_GameImprovement;
    public bool Module_Profile;
    public bool Module_Menus;
    public bool Module_Settings;
    public bool Challenges_ClosestToPin;
    public bool Challenges_LongDrive;
    public bool Challenges_Targets;
    public bool Challenges_HitTheCartGuy;
    public bool Challenges_BreakingWindows;
    public bool Challenges_Battleship;
    public bool Menus_SessionHistory;
    public bool Menus_NumericDisplay;
    public bool Menus_Settings;
    public bool Settings_CameraAngle_Dynamic;
    public bool Settings_CameraAngle_FirstPerson;
    public bool Settings_CameraAngle_DownRange;
    public bool Settings_CameraAngle_FollowTheBall;
    public bool Settings_CameraAngle_45Degree;
    public bool Settings_Tracers_AllShots;
    public bool Settings_Tracers_Last5;
    public bool Settings_Tracers_SingleShot;
    public bool Settings_GroundConditions_Normal;
    public bool Settings_GroundConditions_Soft;
    public bool Settings_GroundConditions_Firm;
    public bool Settings_Environmental_Wind;
    public bool Settings_Environmental_Humidity;
    public bool Settings_Environmental_Altitude;
    public bool Settings_GolferOrientation;
    public bool Settings_SideSpinSideAxis;
    public bool Profile_Main;
    public bool Profile_History;
    public bool Profile_About;
    public bool Profile_Stats;
    public bool Profile_SelviZo360Link;
    public bool CoursePlay_WGT_CTTH_SingleCourse;
    public bool CoursePlay_WGT_CTTH_AllCourses;
    public bool CoursePlay_WGT_StrokePlay_AllCourses;
    public bool CoursePlay_WGT_FeatureFlag1;
    public bool CoursePlay_WGT_FeatureFlag2;
    public bool CoursePlay_TruGolf_TeaserWare;
    public bool CoursePlay_TruGolf_ConsumerSubscription;
    public bool CoursePlay_TruGolf_CommercialSubscribtion;
    public bool CoursePlay_TruGolf_Future;
    public bool CoursePlay_TruGolf_StandardPack0;
    public bool CoursePlay_TruGolf_CoursePack1;
    public bool CoursePlay_TruGolf_CoursePack2;
    public bool CoursePlay_TruGolf_CoursePack3;
    public bool CoursePlay_TruGolf_CoursePack4;
    public bool CoursePlay_TruGolf_CoursePack5;
    public bool CoursePlay_TruGolf_CoursePack6;
    public bool CoursePlay_TruGolf_CoursePack7;
    public bool CoursePlay_TruGolf_CoursePack8;
    public bool CoursePlay_TruGolf_CoursePack9_future;
    public bool CoursePlay_TruGolf_CoursePack10_future;
    public bool CoursePlay_TruGolf_CoursePack11_future;
    public bool CoursePlay_TruGolf_CoursePack12_future;
    public bool GameImprovement_FittingCenter;
    public bool GameImprovement_SkyPro;
    public bool CoursePlay_PerfectGolf_ConsumerMembership;
    public bool CoursePlay_PerfectGolf_FutureFlag1;
    public bool CoursePlay_PerfectGolf_FutureFlag2;
    public bool CoursePlay_PerfectGolf_FutureFlag3;
    public bool CoursePlay_ProTeeUnited_FullMembershipNoRestrictions;
    public bool CoursePlay_ProTeeUnited_FutureFlag1;
    public bool CoursePlay_ProTeeUnited_FutureFlag2;
    public bool CoursePlay_ProTeeUnited_FutureFlag3;
    public bool CoursePlay_ProTeeUnited_FutureFlag4;
    public bool CoursePlay_ProTeeUnited_FutureFlag5;
    public bool CoursePlay_TBD_1;
    public bool CoursePlay_TBD_2;
    public bool CoursePlay_TBD_3;
    public bool CoursePlay_TBD_4;
    /// <summary>
    /// Module_ClubCompare is bit 75, GameImprovement_SkillsAssessment bit 77 and
    /// Settings_SkillsAssessmentExportEnabled bit 78.
    /// </summary>
    public bool Module_ClubCompare;
    public bool Watch_Me;
    public bool GameImprovement_SkillsAssessment;
    public bool Settings_SkillsAssessmentExportEnabled;
    /// <summary>
    /// From here the number in each DalviRelFlag name equals its bit index: DalviRelFlag79 is field
    /// 79, and DalviRelFlag111 is the last one.
    /// </summary>
    public bool DalviRelFlag79;
    public bool DalviRelFlag80;
    public bool DalviRelFlag81;
    public bool DalviRelFlag82;
    public bool DalviRelFlag83;
    public bool DalviRelFlag84;
    public bool DalviRelFlag85;
    public bool DalviRelFlag86;
    public bool DalviRelFlag87;
    public bool DalviRelFlag88;
    public bool DalviRelFlag89;
    public bool DalviRelFlag90;
    public bool DalviRelFlag91;
    public bool DalviRelFlag92;
    public bool DalviRelFlag93;
    public bool DalviRelFlag94;
    public bool DalviRelFlag95;
    public bool DalviRelFlag96;
    public bool DalviRelFlag97;
    public bool DalviRelFlag98;
    public bool DalviRelFlag99;
    public bool DalviRelFlag100;
    public bool DalviRelFlag101;
    public bool DalviRelFlag102;
    public bool DalviRelFlag103;
    public bool DalviRelFlag104;
    public bool DalviRelFlag105;
    public bool DalviRelFlag106;
    public bool DalviRelFlag107;
    public bool DalviRelFlag108;
    public bool DalviRelFlag109;
    public bool DalviRelFlag110;
    public bool DalviRelFlag111;

    /// <summary>
    /// The flag fields in declaration (= bit) order; metadata tokens follow the declaration order.
    /// </summary>
    private static readonly FieldInfo[] FlagFields = typeof(MMSFeatureFlagsForInspector)
        .GetFields(BindingFlags.Public | BindingFlags.Instance)
        .Where(f => f.FieldType == typeof(bool))
        .OrderBy(f => f.MetadataToken)
        .ToArray();

    /// <summary>
    /// Packs the flags into bytes, eight flags a byte, lowest bit first.
    /// </summary>
    public byte[] GetBitArray()
    {
        // Rounds up so that a partly filled last byte still gets room: 112 flags give (112 + 7) /
        // 8 = 14 bytes, and 113 would give 15.
        byte[] bits = new byte[(FlagFields.Length + 7) / 8];
        for (int i = 0; i < FlagFields.Length; i++)
        {
            // FlagFields holds only bool fields, so unboxing to bool matches the field type.
            if ((bool)FlagFields[i].GetValue(this))
            {
                // The new array starts zeroed, so only true flags need writing. For example, i =
                // 10 sets byte 1 with mask 1 << 2 = 4.
                bits[i / 8] |= (byte)(1 << (i % 8));
            }
        }
        // Its length depends only on the flag count, never on how many flags are set.
        return bits;
    }

    /// <summary>
    /// Sets every flag from the packed bytes; flags past the end of a short (or null) array are
    /// cleared.
    /// </summary>
    public void SetBitArray(byte[] bits)
    {
        // Every flag is assigned true or false, so no earlier value survives the call.
        for (int i = 0; i < FlagFields.Length; i++)
        {
            FlagFields[i].SetValue(this, IsBitSet(bits, i));
        }
    }

    /// <summary>
    /// Returns false for a null array, a negative index or an index past the array's end. For
    /// example, index 120 against 14 bytes needs byte 15, which is out of range.
    /// </summary>
    public static bool IsBitSet(byte[] bits, int index)
    {
        // The null and range checks come before the indexing and stop at the first failure, so bad
        // input returns false instead of throwing.
        return bits != null && index >= 0 && index / 8 < bits.Length && (bits[index / 8] & (1 << (index % 8))) != 0;
    }
}
