/*
 * Asset holding a pool of PartInfo entries and handing out one of them, chosen uniformly at
 * random.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "BodyPartsPickings", menuName = "Scriptable Objects/BodyPartsPickings")]
public class BodyPartsPickings : ScriptableObject
{
    public List<PartInfo> availableParts = new List<PartInfo>();

    public PartInfo getRandomPart()
    {
        // The integer overload of Range excludes its upper bound, so the index falls in
        // 0..Count-1.
        int randomIndex = UnityEngine.Random.Range(0, availableParts.Count);
        return availableParts[randomIndex];
    }

}
