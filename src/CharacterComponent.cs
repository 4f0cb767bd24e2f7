/*
 * Attaches a CharacterData asset to a scene object through one public field.
 */
using UnityEngine;

public class CharacterComponent : MonoBehaviour
{
    public CharacterData characterData;
}
