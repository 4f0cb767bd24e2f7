using System.Collections.Generic;
using UnityEngine;


/*
The asset file for the Part Categories used for things like body building and other decay effects.

This file contains info such as:
    synergy bonus at 3, 5, and 6 body parts (float from 0 to 1.0, treated like a percentage)
    allowed sub categories
    decay multiplier
*/
[CreateAssetMenu(menuName = "Scriptable Objects/Body/PartCategory", fileName = "PartCategory")]
public class PartCategory : ScriptableObject
{
        

    public List<PartSubCategory> allowedSubCategories; //only PartSubCategory's in this list can be used on this PartCategory

    [Header("Stats or smth")]
    public float decayMultiplier = 1.0f; //multiplies the normal decay amount, should be between 0 and 1.0
    /// <summary>
    /// Indices 0, 1, 2 are the bonus at 3-4, 5 and 6 matching parts; each matching part adds its
    /// base stats times the bonus.
    /// </summary>
    public float[] synergyBonus = new float[3]; //stats will+1% for every body part matching * the percentage float (the others do the same but and add)
}
