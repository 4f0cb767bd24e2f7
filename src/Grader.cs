/*
 * Scores a Body against targets, where each score is a penalty and a higher number means further
 * from the goal. The stat grade sums each stat's shortfall below its goal; the category and
 * subcategory grades add 20 for each part short of a minimum count. Body adds the three together
 * for a total grade.
 */
using UnityEngine;

public class Grader : MonoBehaviour
{
    public static float GetStatGrade(PartStats goal, PartStats stats)
    {
        // A goal stat of -1 is skipped; otherwise the shortfall is clamped to 0..goal, so a
        // surplus earns nothing. A goal strength of 10 against a strength of 7 adds 3.
        return Mathf.Round(0.0f + (goal.strength == -1.00f ? 0 : Mathf.Clamp(goal.strength - stats.strength, 0, goal.strength)) + (goal.endurance == -1.00f ? 0 : Mathf.Clamp(goal.endurance - stats.endurance, 0, goal.endurance)) + (goal.intelligence == -1.00f ? 0 : Mathf.Clamp(goal.intelligence - stats.intelligence, 0, goal.intelligence)) + (goal.precision == -1.00f ? 0 : Mathf.Clamp(goal.precision - stats.precision, 0, goal.precision)));
    }

    //leave unwanted or unknown properties as null for everything
    //else set to prefered categories(probably should be 4 when being used but still put how many u need when calling)
    //returns the difference in prefered categories from minimum to prefered
    public static float GetCategoryGrade(PartCategory prefered, int min, Body body)
    {
        // A null preference returns 0 before any part is read.
        if(prefered == null)
        {
            return 0.0f;
        }

        int count = 0;

        // All six slots are read, so each slot must hold a part with a PartInfo.
        count += body.head.partInfo.category == prefered ? 1 : 0;
        count += body.torso.partInfo.category == prefered ? 1 : 0;
        count += body.rArm.partInfo.category == prefered ? 1 : 0;
        count += body.lArm.partInfo.category == prefered ? 1 : 0;
        count += body.rLeg.partInfo.category == prefered ? 1 : 0;
        count += body.lLeg.partInfo.category == prefered ? 1 : 0;

        float grade = 0.0f;

        if (count < min)
        {
            // With min 6 and four matching parts, the grade is (6 - 4) * 20 = 40; at or above min
            // it stays 0.
            grade += (min - count) * 20;
        }

        return grade;
    }

    //same as category but with the option of prefering zombies instead
    public static float GetSubCategoryGrade(bool preferZombie, PartSubCategory prefered, int min, Body body)
    {
        if(prefered == null && !preferZombie)
        {
            return 0.0f;
        }

        int count = 0;

        // When preferZombie is set, Zombie-tier parts are counted and prefered is ignored.
        if (preferZombie)
        {
            count += body.head.decayTier == DecayLookup.DecayTier.Zombie ? 1 : 0;
            count += body.torso.decayTier == DecayLookup.DecayTier.Zombie ? 1 : 0;
            count += body.rArm.decayTier == DecayLookup.DecayTier.Zombie ? 1 : 0;
            count += body.lArm.decayTier == DecayLookup.DecayTier.Zombie ? 1 : 0;
            count += body.rLeg.decayTier == DecayLookup.DecayTier.Zombie ? 1 : 0;
            count += body.lLeg.decayTier == DecayLookup.DecayTier.Zombie ? 1 : 0;
        }
        else
        {
            count += body.head.partInfo.subCategory == prefered ? 1 : 0;
            count += body.torso.partInfo.subCategory == prefered ? 1 : 0;
            count += body.rArm.partInfo.subCategory == prefered ? 1 : 0;
            count += body.lArm.partInfo.subCategory == prefered ? 1 : 0;
            count += body.rLeg.partInfo.subCategory == prefered ? 1 : 0;
            count += body.lLeg.partInfo.subCategory == prefered ? 1 : 0;
        }

        float grade = 0.0f;

        if (count < min)
        {
            grade += (min - count) * 20;
        }

        return grade;
    }
}
