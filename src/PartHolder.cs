/*
 * Attaches a PartInfo asset to a scene object through one public field.
 */
using UnityEngine;

public class PartHolder : MonoBehaviour
{
    public PartInfo PartInfo;
}
