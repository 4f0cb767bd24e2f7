using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
using System.Linq;




// this probably shouldnt inherit from monobehaviour, but i cant think how to make it more generic
public class DialogueManager : MonoBehaviour {

    // this is just a temporary thing to get runner to work, runner should not depend on this obviously
    public CharacterRegistry registry;

    // we need a reference to some character I think
    public CharacterComponent customer; // TEST VARIABLE

    // TEST FUNCTION - CANNOT BE USED
    public async Task OnEnable() {
        // initialize context to register all the characters in the currently loaded scenes
        context.Initialize(registry);

        // Dialogue only starts after space is pressed once.
        await runner.WaitForInputTEMP();
        runner.BeginDialogue(customer, context);
    }

    private DialogueContext context = new DialogueContext();
    private DialogueRunner runner = new DialogueRunner();

}

public class DialogueRunner {

    private CharacterComponent current_character;
    private CharacterData current_data;
    private DialogueContext current_context;
    private DialogueContainer current_dialogue;
    private RDialogueNode current_node;

    private List<int> current_valid_indices;
    private bool is_running = false;


    //PUT THIS IN CHARACTER AS A STATE
    private Animation animation;


    /// <summary>
    /// async void, so exceptions thrown while handling nodes are not observed by the caller.
    /// </summary>
    public async void BeginDialogue(CharacterComponent _current_character, DialogueContext _context) {
        is_running = true;

        current_character = _current_character;
        current_data = current_character.characterData;
        current_dialogue = current_data.dialogueContainer;
        current_context = _context;


        // start_index must point to a valid node, or the indexer throws.
        current_node = current_dialogue.nodes[current_dialogue.start_index];

        animation = current_character.gameObject.GetComponent<Animation>();
        DialogueUI.instance.SetName(current_data.displayName);
        DialogueUI.instance.visible = true;


        // Either an End node or a node with no further indices ends the loop, via Continue
        // clearing current_node.
        while (is_running && current_node != null) {

            await HandleNode();

        }

    }


    // generally only applied when we want to continue to next node
    // we pass in an index only when we want to use branching
    private void Continue(int _index = 0) {
        // With no next index at _index the dialogue ends rather than throwing.
        if (current_node.next_indices.Length > _index) {
            int next_index = current_node.next_indices[_index];
            current_node = current_dialogue.nodes[next_index];
            return;
        }

        is_running = false;
        current_node = null;
    }

    private async Task HandleNode() {

        switch (current_node) {

            case RTextNode _text_node: {

                    // start talking animation
                    animation.Play();
                    await DialogueUI.instance.Dialogue(_text_node.text);
                    // stop talking animation
                    animation.Rewind();
                    // Rewind then Sample snaps the character back to the first frame before Stop,
                    // so it does not freeze mid-pose.
                    animation.Sample();
                    animation.Stop();

                    // Reads next_indices[0] directly, so a text node must have at least one
                    // successor; a following player input needs no space press because the options
                    // take the input.
                    if (current_dialogue.nodes[current_node.next_indices[0]].type != DialogueNodeType.PlayerInput) {
                        await WaitForInputTEMP();

                    }

                    Continue();
                    break;
                }

            case RCallBackNode _callback_node: {

                    // execute callback
                    await _callback_node.callback.Execute();
                    Continue();
                    break;
                }

            case RModifierNode _modifier_node: {
                    current_context.ApplyOperation(_modifier_node);
                    Continue();
                    break;
                }

            default: {

                    switch (current_node.type) {
                        case DialogueNodeType.PlayerInput: {
                                HandlePlayerOptions();
                                int selection = await DialogueUI.instance.OptionSelected();
                                // The selection is a position in the shown options, mapped back to
                                // a node index through current_valid_indices, which
                                // HandlePlayerOptions filled.
                                current_node = current_dialogue.nodes[current_valid_indices[selection]];
                                break;
                            }

                        case DialogueNodeType.Branch: {
                                // Takes the first valid branch in next_indices order, so edge
                                // order sets priority.
                                var _next_index = EvaluateBranches()[0];
                                current_node = current_dialogue.nodes[_next_index];
                                break;

                            }

                        case DialogueNodeType.End: {
                                DialogueUI.instance.visible = false;
                                // this isnt the right way to do this, but it works, replace when making the dialogue system proper
                                CameraManager.instance.ChangeFocusPoint(0);
                                Continue();
                                break;
                            }

                        default: {
                                Continue();
                                break;
                            }

                    }


                    break;

                }


        }
    }

    private void HandlePlayerOptions() {
        // get valid indices
        current_valid_indices = EvaluateBranches();
        // build options list based on valid indices
        List<string> options = new List<string>();
        foreach (int index in current_valid_indices) {
            var _node = current_dialogue.nodes[index];
            RBranchOptionNode node;

            // A conditional entry shows the text of the option node at its pass index.
            if (_node is RConditionalNode) { node = current_dialogue.nodes[_node.next_indices[0]] as RBranchOptionNode; }
            else {
                if (_node is not RBranchOptionNode) { Debug.LogError("player input node connected to something that isnt a branch option node"); }
                node = _node as RBranchOptionNode;
            }

            options.Add(node?.text ?? "");
        }

        // show options
        DialogueUI.instance.ShowDialogueOptions(options);

    }

    private List<int> EvaluateBranches() {
        var list = new List<int>();

        for (int i = 0; i < current_node.next_indices.Length; i++) {
            var n = current_dialogue.nodes[current_node.next_indices[i]];


            // Non-conditional successors are always offered.
            if (n.type != DialogueNodeType.BranchCondition) { list.Add(current_node.next_indices[i]); continue; }
            var node = n as RConditionalNode;

            bool all_passed = node.conditions.All(c => current_context.EvaluateCondition(c));

            // A failed condition adds its fail path only when the conditional node has a second
            // index.
            if (all_passed) { list.Add(node.passed); }
            else if (n.next_indices.Length > 1) { list.Add(node.failed); }
        }

        if (list.Count == 0) {
            Debug.Log("no requirements were met for any option in dialogue");
            // With nothing valid, node 0 is used as the fallback target.
            list.Add(0);
        }
        return list;
    }




    public async Task WaitForInputTEMP() {
        // Polls once per frame; wasPressedThisFrame is only true on the frame the key went down.
        while (!UnityEngine.InputSystem.Keyboard.current.spaceKey.wasPressedThisFrame) {
            await Task.Yield();
        }
    }

}
