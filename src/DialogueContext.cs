/*
 * Holds the mutable per-character state that a dialogue reads and changes, keyed by character id.
 * Initialize rebuilds it from a CharacterRegistry. Modifier nodes then rewrite a CharacterState
 * field through reflection, and branch conditions read fields the same way, evaluating nested
 * logical conditions recursively.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;


public class DialogueContext {

    private Dictionary<string, CharacterState> characters = new Dictionary<string, CharacterState>();

    public void Initialize(CharacterRegistry _registry) {
        characters.Clear();
        foreach (CharacterData _data in _registry.characters) {
            // A repeated eid overwrites the earlier entry, so the last registry entry wins.
            characters[_data.eid] = new CharacterState { eid = _data.eid, display_name = _data.displayName, irritation = _data.baseIrritation };
        }
    }

    public void ApplyOperation(RModifierNode _modifier) {
        CharacterState character = GetCharacter(_modifier.character_eid);
        FieldInfo field = GetField(_modifier.variable);
        // The field's current value is passed as an object to the operator, and the result is
        // written back to the same field.
        var new_value = Operator.OPInstance.Calculate(_modifier.operation, field.GetValue(character), _modifier.value);
        field.SetValue(character, new_value);
    }

    public bool EvaluateCondition(RBranchCondition _condition) {
        switch (_condition) {
            case ComparisonCondition condition: {
                    CharacterState character = GetCharacter(condition.character_eid);
                    FieldInfo field = GetField(condition.variable);
                    return Operator.OPInstance.Compare(condition.operation, field.GetValue(character), condition.value);
                }
            case LogicalCondition condition: {
                    // An empty logical group is false, whatever its operation.
                    if (condition.children.Count == 0) { return false; }
                    switch (condition.operation) {
                        case Operator.Logical.And:
                            return condition.children.All(child => EvaluateCondition(child));
                        case Operator.Logical.Or:
                            return condition.children.Any(child => EvaluateCondition(child));
                        case Operator.Logical.Not:
                            // Not negates the conjunction of all children: with children true and
                            // false it returns true.
                            return !condition.children.All(child => EvaluateCondition(child));
                    }
                    break;
                }
        }
        return false;
    }

    public CharacterState GetCharacter(string _eid) { return characters[_eid]; }
    public CharacterState GetCharacter(CharacterEnum _enum) { return GetCharacter(_enum.ToString()); }
    /// <summary>
    /// The enum member's name must equal a public field of CharacterState; an unmatched name yields
    /// a null FieldInfo.
    /// </summary>
    public FieldInfo GetField(CharacterVariables _var) { return typeof(CharacterState).GetField(_var.ToString()); }

}
