using UnityEngine;
using static Body;

/* The struct storing the part stats
*/
[System.Serializable]
public struct PartStats
{
    public float strength;
    public float endurance;
    public float intelligence;
    public float precision;

    public PartStats(float str, float end, float inte, float pre)
    {
        strength = str;
        endurance = end;
        intelligence = inte;
        precision = pre;
    }

    /// <summary>
    /// Unary minus lets subtraction reuse the + operator.
    /// </summary>
    public static PartStats operator -(PartStats stats)
    {
        return new PartStats(-stats.strength, -stats.endurance, -stats.intelligence, -stats.precision);
    }

    public static PartStats operator +(PartStats lhs, PartStats rhs)
    {
        return new PartStats(lhs.strength + rhs.strength, lhs.endurance + rhs.endurance, lhs.intelligence + rhs.intelligence, lhs.precision + rhs.precision);
    }

    public static PartStats operator -(PartStats lhs, PartStats rhs)
    {
        return lhs + -rhs;
    }

    public static PartStats operator *(PartStats lhs, float rhs)
    {
        return new PartStats(lhs.strength * rhs, lhs.endurance * rhs, lhs.intelligence * rhs, lhs.precision * rhs);
    }

    public static PartStats operator /(PartStats lhs, float rhs)
    {
        // Dividing by 0 gives infinity, since floats do not throw.
        return lhs * (1 / rhs);
    }
}


/*
The asset file with all the info for stats or other details about a part or the prefab of the part. 
*/
[CreateAssetMenu(menuName = "Scriptable Objects/Body/PartInfo", fileName = "PartInfo")]
public class PartInfo : ScriptableObject
{
    public PartCategory category; //the main category, stored here so the asset can make sure all the values are correct
    public PartSubCategory subCategory; //the sub category, stored here so the asset can make sure all the values are correct
    public GameObject prefab; //the entire prefab for the part, its mesh, materials and connections are read from it
    public Part bodyPart; //which part this is, idk why its needed but basically needed for something else so eh
    public PartStats stats; //deez are the actual stats

    //makes it so sub categories not allowed in the part categories list arent allowed
    private void OnValidate()
    {
        // With no category, any subcategory is cleared, so the asset never holds an unchecked
        // pairing.
        if(category == null)
        {
            subCategory = null;
            return;
        }

        // Throws if allowedSubCategories is unassigned.
        if (!category.allowedSubCategories.Contains(subCategory))
        {
            subCategory = null;
        }
    }
    public float decayMultiplier = 1.0f; //multiplies the normal decay amount, should be between 0 and 1.0
}
