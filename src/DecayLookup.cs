/*
 * Holds shared decay constants: the amount one Decay call removes, each tier's decay range, each
 * tier's stat multiplier, and the zombie synergy bonus for three or four, five, and six zombie
 * parts.
 */
using UnityEngine;

public static class DecayLookup
{
    public static float baseDecay = 30;

    public static Range pristineRange = new Range(80, 100);
    public static Range freshRange = new Range(50, 79);
    public static Range rottedRange = new Range(25, 49);
    public static Range decayedRange = new Range(1, 24);
    public static Range zombieRange = new Range(0, 0);

    public static float pristineMultiplier = 1.00f;
    public static float freshMultiplier = 0.85f;
    public static float rottedMultiplier = 0.65f;
    public static float decayedMultiplier = 0.40f;
    public static float zombieMultiplier = 0.30f;

    public static float[] zombieSynergy = new float[3] { 0.15f, 0.30f, 0.45f };

    public enum DecayTier
    {
        /// <summary>
        /// BodyPart reports None when its decay value fits no range.
        /// </summary>
        None,
        Pristine,
        Fresh,
        Rotted,
        Decayed,
        Zombie
    }
}
