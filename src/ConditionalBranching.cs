/*
 * Defines serializable branch conditions: a comparison of one character variable against an
 * integer, and a logical condition that combines child conditions.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds all condition types.
/// </summary>
[Serializable]
public abstract class RBranchCondition
{
}

#region Conditions

[Serializable]
public class ComparisonCondition : RBranchCondition
{
    public CharacterEnum character_eid;
    public CharacterVariables variable;
    public Operator.Comparison operation;
    public int value;
}

[Serializable]
public class LogicalCondition : RBranchCondition
{
    public Operator.Logical operation;
    /// <summary>
    /// SerializeReference keeps each child's concrete subclass, so conditions can nest.
    /// </summary>
    [SerializeReference] public List<RBranchCondition> children;
}

#endregion
