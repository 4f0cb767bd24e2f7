using UnityEngine;

/*
The asset file for the Part SubCategories used for things like body building and what not

This file contains info such as:
    synergy bonus at 3, 5, and 6 body parts (float from 0 to 1.0, treated like a percentage)
    decay multiplier
*/
[CreateAssetMenu(menuName = "Scriptable Objects/Body/PartSubCategory", fileName = "PartSubCategory")]
public class PartSubCategory : ScriptableObject 
{
    [Header("Stats")]
    public float decayMultiplier = 1.0f;
    /// <summary>
    /// Indices match PartCategory.synergyBonus: 3-4, 5 and 6 parts.
    /// </summary>
    public float[] synergyBonus = new float[3];
}
