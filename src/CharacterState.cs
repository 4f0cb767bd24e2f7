using UnityEngine;

#region States Declaration

/// <summary>
/// A container for a character's state.
/// </summary>
public class CharacterState
{
    public string eid;
    public string display_name;
    /// <summary>
    /// Current irritation, on the same scale as CharacterData.baseIrritation.
    /// </summary>
    public int irritation;
}

#endregion
