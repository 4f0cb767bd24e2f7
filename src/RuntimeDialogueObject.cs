/*
 * Serializable node types for a dialogue graph stored as a flat node array. Each node's
 * next_indices hold positions in that array, and the subclasses add text, callbacks, conditions or
 * modifiers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;



#region // dialogue nodes



[Serializable]
public class RDialogueNode {
    public int[] next_indices;              // indices of following nodes
    public DialogueNodeType type;   // node type
}


[Serializable]
public class RTextNode : RDialogueNode {
    public string text;
}

[Serializable]
public class RBranchOptionNode : RDialogueNode {
    public string text;
}


[Serializable]
public class RCallBackNode : RDialogueNode {
    [SerializeReference] public DialogueEvent callback;
}


[Serializable]
public class RConditionalNode : RDialogueNode {
    /// <summary>
    /// SerializeReference lets the list hold subclasses of RBranchCondition, such as comparison and
    /// logical conditions.
    /// </summary>
    [SerializeReference] public List<RBranchCondition> conditions;

    public int passed { get => next_indices[0]; }
    /// <summary>
    /// Requires a second successor; next_indices[1] is the route taken when the conditions fail.
    /// </summary>
    public int failed { get => next_indices[1]; }
}




[Serializable]
public class RModifierNode : RDialogueNode {
    public CharacterEnum character_eid;
    public CharacterVariables variable;
    public Operator.Modifier operation;
    public int value;
}
#endregion
