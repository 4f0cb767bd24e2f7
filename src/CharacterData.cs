using UnityEngine;

/// <summary>
/// Character information.
/// </summary>
[CreateAssetMenu(menuName = "Character/New Character", fileName = "Character")]
public class CharacterData : ScriptableObject
{
    /// <summary>
    /// Kept as a string; it is meant to match CharacterState.eid.
    /// </summary>
    public string eid;

    public string displayName;

    /// <summary>
    /// Level of irritation the player would start with.
    /// If it is 0, the character would agree to EVERY coversation.
    /// If it is 5, the character might just hang up immediately.
    /// </summary>
    public int baseIrritation;

    public string speechAnimationName;

    public DialogueContainer dialogueContainer;

}
