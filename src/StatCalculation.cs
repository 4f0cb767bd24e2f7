using System.Collections.Generic;
using UnityEngine;
using static DecayLookup;

public class StatCalculation : MonoBehaviour
{
    /// <summary>
    /// Needs all six parts filled. Base stats are summed, decay penalties subtracted, then synergy
    /// bonuses added on base stats.
    /// </summary>
    public static PartStats CalculateBodyStats(Body body)
    {
        //adds up all the base stats of all he body parts together
        PartStats stats;
        // Every slot must be non-null; an empty limb throws.
        stats.strength = body.head.partInfo.stats.strength + body.torso.partInfo.stats.strength + body.rArm.partInfo.stats.strength + body.lArm.partInfo.stats.strength + body.rLeg.partInfo.stats.strength + body.lLeg.partInfo.stats.strength;
        stats.endurance = body.head.partInfo.stats.endurance + body.torso.partInfo.stats.endurance + body.rArm.partInfo.stats.endurance + body.lArm.partInfo.stats.endurance + body.rLeg.partInfo.stats.endurance + body.lLeg.partInfo.stats.endurance;
        stats.intelligence = body.head.partInfo.stats.intelligence + body.torso.partInfo.stats.intelligence + body.rArm.partInfo.stats.intelligence + body.lArm.partInfo.stats.intelligence + body.rLeg.partInfo.stats.intelligence + body.lLeg.partInfo.stats.intelligence;
        stats.precision = body.head.partInfo.stats.precision + body.torso.partInfo.stats.precision + body.rArm.partInfo.stats.precision + body.lArm.partInfo.stats.precision + body.rLeg.partInfo.stats.precision + body.lLeg.partInfo.stats.precision;


        //dictionary for storing lists of all the parts so i can just loop through it idk
        Dictionary<PartCategory, List<BodyPart>> categories = new Dictionary<PartCategory, List<BodyPart>>();
        Dictionary<PartSubCategory, List<BodyPart>> subCategories = new Dictionary<PartSubCategory, List<BodyPart>>();
        List<BodyPart> zombies = new List<BodyPart>();

        //loop through all the body parts and sort them into their categories and subcategories plus if zombie count that then
            //if the body parts decay tier is not good then remove the correct stats to account for that

        foreach(BodyPart part in new BodyPart[] { body.head, body.torso, body.rArm, body.lArm, body.rLeg, body.lLeg })
        {
            //category sort
            if (categories.ContainsKey(part.partInfo.category))
            {
                categories[part.partInfo.category].Add(part);
            }
            else
            {
                categories.Add(part.partInfo.category, new List<BodyPart>());
                categories[part.partInfo.category].Add(part);
            }      
            
            //sub category sort
            if(part.decayTier == DecayTier.Zombie)
            {
                zombies.Add(part);
            }
            else if (subCategories.ContainsKey(part.partInfo.subCategory))
            {
                subCategories[part.partInfo.subCategory].Add(part);
            }
            else
            {
                // A null subcategory as a Dictionary key throws.
                subCategories.Add(part.partInfo.subCategory, new List<BodyPart>());
                subCategories[part.partInfo.subCategory].Add(part);
            }

            //decay penalty
            switch (part.decayTier)
            {
                case DecayTier.Pristine:
                    // Penalty is base times (1 - multiplier): a Rotted part with strength 10 loses
                    // 3.5.
                    stats -= part.partInfo.stats * (1 - pristineMultiplier);
                    continue;
                case DecayTier.Fresh:
                    stats -= part.partInfo.stats * (1 - freshMultiplier);
                    continue;
                case DecayTier.Rotted:
                    stats -= part.partInfo.stats * (1 - rottedMultiplier);
                    continue;
                case DecayTier.Decayed:
                    stats -= part.partInfo.stats * (1 - decayedMultiplier);
                    continue;
                case DecayTier.Zombie:
                    stats -= part.partInfo.stats * (1 - zombieMultiplier); //note this doesnt check for the zombie synergy since that is done below after this
                    continue;
                case DecayTier.None:
                default:
                    continue;
            }
        }

        //for each category where the list of parts exist, if the count matches the part category synergy count add extra stats for being the same category
        foreach(KeyValuePair<PartCategory, List<BodyPart>> category in categories)
        {
            // Four parts get the same bonus as three, since only 5 and 6 pick a higher index.
            if(category.Value.Count >= 3)
            {
                float bonus = category.Key.synergyBonus[0];

                if(category.Value.Count == 5)
                {
                    bonus = category.Key.synergyBonus[1];
                } 
                else if(category.Value.Count == 6)
                {
                    bonus = category.Key.synergyBonus[2];
                }

                foreach (BodyPart part in category.Value)
                {
                    // Bonus applies to base stats, not decayed stats, so it is the same at every
                    // tier.
                    stats += part.partInfo.stats * bonus;
                }
            }
        }

        //does the same thing as category but with subcategory
        foreach (KeyValuePair<PartSubCategory, List<BodyPart>> subCategory in subCategories)
        {
            if (subCategory.Value.Count >= 3)
            {
                float bonus = subCategory.Key.synergyBonus[0];

                if (subCategory.Value.Count == 5)
                {
                    bonus = subCategory.Key.synergyBonus[1];
                }
                else if (subCategory.Value.Count == 6)
                {
                    bonus = subCategory.Key.synergyBonus[2];
                }

                foreach (BodyPart part in subCategory.Value)
                {
                    stats += part.partInfo.stats * bonus;
                }
            }
        }

        //zombie synergy if the zombienergy is 3 or more
        //seperate from category and subcategory cuz didnt have it going when they were built yk
        if(zombies.Count >= 3)
        {
            float bonus = zombieSynergy[0];
            if (zombies.Count == 5)
            {
                bonus = zombieSynergy[1];
            }
            else if (zombies.Count == 6)
            {
                bonus = zombieSynergy[2];
            }

            foreach (BodyPart part in zombies)
            {
                stats += part.partInfo.stats * bonus;
            }
        }


        //some debug logging so i can see the final stats rounded to the nearest int
        Debug.Log("Strength: " + Mathf.Round(stats.strength));
        Debug.Log("Endurance: " + Mathf.Round(stats.endurance));
        Debug.Log("Intelligence: " + Mathf.Round(stats.intelligence));
        Debug.Log("Precision: " + Mathf.Round(stats.precision));

        return stats;
    }
}
