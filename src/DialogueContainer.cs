using UnityEngine;

/// <summary>
/// Stores all the data of a dialogue graph.
/// </summary>
public class DialogueContainer : ScriptableObject
{
    [SerializeReference] public RDialogueNode[] nodes;
    /// <summary>
    /// Index into nodes where the dialogue starts.
    /// </summary>
    public int start_index;
}
