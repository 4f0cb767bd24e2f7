/*
 * Holds a part's PartInfo, its decay value running from 100 down to 0, and the decay tier that
 * value maps to in DecayLookup. Decay and SetDecay each change the value and then recompute the
 * tier, so the two stay in step.
 */
using UnityEngine;
using static DecayLookup;

public class BodyPart : MonoBehaviour
{
    public PartInfo partInfo;
    public float decay { get; private set; } = 100.00f;
    public DecayTier decayTier { get; private set; } = DecayTier.Pristine;

    public BodyPart(PartInfo info)
    {
        this.partInfo = info;
        decay = 100.0f;
        decayTier = DecayTier.Pristine;
    }

    //finds the decay tier that matches the current decay value
    DecayTier FindDecayTier()
    {
        // Ranges are checked from highest to lowest with inclusive whole-number bounds, so a value
        // such as 79.5 fits none of them and yields None.
        if (pristineRange.IsWithin(decay))
        {
            return DecayTier.Pristine;
        }
        if (freshRange.IsWithin(decay))
        {
            return DecayTier.Fresh;
        }
        if (rottedRange.IsWithin(decay))
        {
            return DecayTier.Rotted;
        }
        if (decayedRange.IsWithin(decay))
        {
            return DecayTier.Decayed;
        }
        if (zombieRange.IsWithin(decay))
        {
            return DecayTier.Zombie;
        }

        return DecayTier.None;
    }

    public void Decay()
    {
        // With baseDecay 30 and every multiplier 1, one call takes 100 to 70 (Fresh), and a fourth
        // call takes 10 to 0 after clamping, which is Zombie.
        decay = Mathf.Clamp(decay - baseDecay * partInfo.decayMultiplier * partInfo.category.decayMultiplier * partInfo.subCategory.decayMultiplier, 0.0f, 100.0f);
        decayTier = FindDecayTier();
    }

    //needed cuz decay is private so it can never be changed from another script manually
    public void SetDecay(float value)
    {
        decay = value;
        decayTier = FindDecayTier();
    }
}
