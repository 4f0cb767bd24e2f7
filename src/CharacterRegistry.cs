using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This is a registry of all the characters in the game.
/// The ONLY reason this exists is that Unity sucks
/// and does not implement the ability to reference scriptable objects
/// and set their fields to generated values for you without this.
/// In nodes, all you have to remember is the index in this array.
/// </summary>
[CreateAssetMenu(fileName = "CharacterRegistry", menuName = "Character/Character Registry")]
public class CharacterRegistry : ScriptableObject
{
    /// <summary>
    /// Nodes refer to characters by index here, so reordering the list changes which character a
    /// node points to.
    /// </summary>
    public List<CharacterData> characters;
}
