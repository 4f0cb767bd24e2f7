using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UIElements;
using Xunit;
using static Scene;
using static SceneBuilder;

public class DialogueTests
{
    /// <summary>
    /// Wraps an event in a Callback node with a single next index, as the Plain and Text helpers do
    /// for their node types.
    /// </summary>
    static RCallBackNode Callback(DialogueEvent callback, int next) => Node(new RCallBackNode { callback = callback }, DialogueNodeType.Callback, next);

    static LogicalCondition Logical(Operator.Logical operation, params RBranchCondition[] children) => new LogicalCondition { operation = operation, children = children.ToList() };

    /// <summary>
    /// A context over a registry whose one character has no dialogue nodes; this is enough to read
    /// and modify character state and to evaluate conditions.
    /// </summary>
    static DialogueContext Context()
    {
        var context = new DialogueContext();
        context.Initialize(Registry(new RDialogueNode[0]));
        return context;
    }

    [Fact]
    public void DialogueWaitsForSpaceShowsTextRunsCallbacksAndEndsByMovingTheCamera()
    {
        var log = New();
        var events = new List<string>();
        // Both focus points add their arrival and leave messages to the same list, so the order of
        // camera events can be asserted.
        var (counter, door) = (Point("Counter", Vector3.zero, Quaternion.identity, 60, events.Add), Point("Door", new Vector3(0, 0, 3), Quaternion.identity, 60, events.Add));
        var camera = Scene.Camera(counter, door);
        var (view, talk) = Dialogue(new RDialogueNode[]
        {
            Plain(DialogueNodeType.Start, 1),
            Text("Hi", 2),
            Callback(new DebugEvent { Message = "debug callback ran" }, 3),
            Callback(new WaitEvent { Time = 1 }, 4),
            Text("Bye", 5),
            Plain(DialogueNodeType.End),
        });
        // With no space pressed, the manager does not start, and the view stays hidden.
        EngineHost.Steps(3);
        Assert.False(view.visible);
        // A second view removes itself and leaves the first one in charge.
        Assert.True(View() == null);
        Assert.Same(view, DialogueUI.instance);

        // Typed slowly for one step, so the talk animation is seen playing.
        view.textSpeed = 1;
        PressSpace();
        Assert.True(view.visible);
        Assert.Equal("Mortimer", Shown(view, "NameLabel"));
        // At textSpeed 1 the text is still typing after one step, which keeps the customer's talk
        // animation playing.
        Assert.True(talk.isPlaying);
        view.textSpeed = 0;
        // With textSpeed 0, 0.3 seconds of real time finishes the line, and the animation stops
        // with it.
        EngineHost.RunRealTime(0.3f);
        Assert.Equal("Hi", Shown(view, "DialogueLabel"));
        Assert.False(talk.isPlaying);

        // The debug callback logs at once; the 1-second wait then holds "Hi" at 0.5 s and lets
        // "Bye" through at 1.1 s.
        PressSpace();
        Assert.Contains("debug callback ran", log.ToString());
        EngineHost.Step(0.5f);
        Assert.Equal("Hi", Shown(view, "DialogueLabel"));
        EngineHost.Step(0.6f);
        Assert.Equal("Bye", Shown(view, "DialogueLabel"));

        // Reaching End hides the view and sends the camera on from Counter to Door; "going to
        // Door" is recorded before "leave Counter".
        PressSpace();
        Assert.False(view.visible);
        Assert.Equal(new[] { "going to Door", "leave Counter" }, events);
        UntilArrival(events);
        Near(door.transform.position, camera.transform.position);
    }

    [Fact]
    public void ModifiersChangeACharacterAndConditionsReadIt()
    {
        var context = Context();
        var state = context.GetCharacter(CharacterEnum.test_character);
        // The character's state is built from the registry: eid, display name, and base irritation
        // 2.
        Assert.Equal(("test_character", "Mortimer", 2), (state.eid, state.display_name, state.irritation));

        // Addition applies 3 to the current value: 2 + 3 = 5, written on the same state object
        // returned above.
        context.ApplyOperation(new RModifierNode { character_eid = CharacterEnum.test_character, variable = CharacterVariables.irritation, operation = Operator.Modifier.Addition, value = 3 });
        Assert.Equal(5, state.irritation);
        Assert.True(context.EvaluateCondition(Irritation(Operator.Comparison.Equal, 5)));
        Assert.False(context.EvaluateCondition(Irritation(Operator.Comparison.LessThan, 5)));
    }

    [Fact]
    public void OperatorsCompareAndCalculateBoxedInts()
    {
        // With equal operands 4 and 4, only Equal holds.
        Assert.Equal(new[] { true, false, false, false }, new[] { Operator.Comparison.Equal, Operator.Comparison.NotEqual, Operator.Comparison.MoreThan, Operator.Comparison.LessThan }.Select(c => Operator.OPInstance.Compare(c, 4, 4)));
        Assert.True(Operator.OPInstance.Compare(Operator.Comparison.MoreThan, 5, 4) && Operator.OPInstance.Compare(Operator.Comparison.LessThan, 3, 4));
        // With 6 and 3, Set gives 3, and an undefined modifier (99) gives back the left value 6
        // unchanged.
        Assert.Equal(new object[] { 9, 3, 18, 3, 6 }, new[] { Operator.Modifier.Addition, Operator.Modifier.Subtraction, Operator.Modifier.Multiplication, Operator.Modifier.Set, (Operator.Modifier)99 }.Select(m => Operator.OPInstance.Calculate(m, 6, 3)));
        // Comparing a boxed string against an int throws instead of returning false.
        Assert.Throws<InvalidCastException>(() => Operator.OPInstance.Compare(Operator.Comparison.Equal, "Mortimer", 4));
    }

    [Fact]
    public void LogicalConditionsCombineTheirChildren()
    {
        var context = Context();
        // At irritation 2, yes holds and no fails.
        var (yes, no) = (Irritation(Operator.Comparison.Equal, 2), Irritation(Operator.Comparison.Equal, 3));
        Assert.True(context.EvaluateCondition(Logical(Operator.Logical.And, yes, yes)));
        Assert.False(context.EvaluateCondition(Logical(Operator.Logical.And, yes, no)));
        Assert.True(context.EvaluateCondition(Logical(Operator.Logical.Or, no, yes)));
        Assert.False(context.EvaluateCondition(Logical(Operator.Logical.Or, no, no)));
        // As asserted, Not is true when any child fails, false when every child holds, and false
        // with no children.
        Assert.True(context.EvaluateCondition(Logical(Operator.Logical.Not, yes, no)));
        Assert.False(context.EvaluateCondition(Logical(Operator.Logical.Not, yes)));
        Assert.False(context.EvaluateCondition(Logical(Operator.Logical.Not)));
    }

    [Fact]
    public void BranchTakesTheFailPathThenFallsBackToNodeZeroWhenNothingHolds()
    {
        var log = New();
        // Irritation 2 fails "> 2": node 4 takes its second index to "failed", then node 8 fails
        // too and has no second index, so the dialogue falls back to node 0.
        var (view, _) = Dialogue(new RDialogueNode[]
        {
            Text("fallback", 9),
            Plain(DialogueNodeType.Start, 2),
            Callback(new WaitEvent { Time = 0.1f }, 3),
            Plain(DialogueNodeType.Branch, 4),
            If(Irritation(Operator.Comparison.MoreThan, 2), 5, 6),
            Text("passed", 9),
            Text("failed", 7),
            Plain(DialogueNodeType.Branch, 8),
            If(Irritation(Operator.Comparison.MoreThan, 2), 5),
            Plain(DialogueNodeType.End),
        }, startIndex: 1);

        // The wait lets the press that starts the dialogue pass before the text asks for another.
        PressSpace();
        EngineHost.Step(0.2f);
        Assert.Equal("failed", Shown(view, "DialogueLabel"));
        PressSpace();
        Assert.Equal("fallback", Shown(view, "DialogueLabel"));
        Assert.Contains("no requirements were met for any option in dialogue", log.ToString());
    }

    [Fact]
    public void PlayerSeesValidOptionsAsButtonsAndTheClickLeadsOn()
    {
        New();
        // Node 1 offers three paths: option 2 directly, and options reached through conditionals 3
        // and 4. Only node 3 holds at irritation 2, so option 5 appears once and node 4 adds
        // nothing.
        var (view, _) = Dialogue(new RDialogueNode[]
        {
            Plain(DialogueNodeType.Start, 1),
            Plain(DialogueNodeType.PlayerInput, 2, 3, 4),
            Option("Plain", 6),
            If(Irritation(Operator.Comparison.Equal, 2), 5),
            If(Irritation(Operator.Comparison.MoreThan, 5), 5),
            Option("Only at irritation 2", 7),
            Text("plain chosen", 8),
            Text("conditional chosen", 8),
            Plain(DialogueNodeType.End),
        });

        PressSpace();
        var holder = Root(view).Q<ScrollView>("OptionHolder");
        var options = holder.Children().ToList();
        Assert.Equal(new[] { "Plain", "Only at irritation 2" }, options.Select(o => o.Q<Label>("OptionLabel").text));
        Assert.True(holder.visible);

        // Clicking the second button leads from option 5 to node 7. It also empties and hides the
        // option holder.
        options[1].Q<Button>().SendEvent(new ClickEvent());
        EngineHost.Step();
        Assert.Equal("conditional chosen", Shown(view, "DialogueLabel"));
        Assert.Empty(holder.Children());
        Assert.False(holder.visible);
    }

    [Fact]
    public void OptionsLeadingToANodeThatIsNotAnOptionAreAnErrorButStillLeadOn()
    {
        var log = New();
        // The PlayerInput node points straight at a Text node; an error is logged, but one button
        // with an empty label is still made.
        var (view, _) = Dialogue(new RDialogueNode[] { Plain(DialogueNodeType.Start, 1), Plain(DialogueNodeType.PlayerInput, 2), Text("not an option", 3), Plain(DialogueNodeType.End) });
        PressSpace();
        Assert.Contains("[error] player input node connected to something that isnt a branch option node", log.ToString());
        var option = Assert.Single(Root(view).Q<ScrollView>("OptionHolder").Children());
        Assert.Equal("", option.Q<Label>("OptionLabel").text);
        option.Q<Button>().SendEvent(new ClickEvent());
        EngineHost.Step();
        Assert.Equal("not an option", Shown(view, "DialogueLabel"));
    }

    [Fact]
    public void OptionButtonAnimatesThroughItsStatesAndSelectsOnceAfterFinishing()
    {
        New();
        View();
        List<Texture> Frames(string name, int count) => Enumerable.Range(1, count).Select(i => new Texture { name = name + i }).ToList();
        // At 10 fps each 0.1-second step advances one frame. The initial, enter, exit and finish
        // sequences each play once, and hover repeats.
        var data = Asset<AnimatedUIData>(d =>
        {
            d.fps = 10;
            (d.initial_animation, d.enter_animation, d.hover_animation, d.exit_animation, d.finish_animation) = (Frames("i", 2), Frames("e", 1), Frames("h", 2), Frames("x", 1), Frames("f", 2));
        });
        var element = Uxml("DialogueOption").CloneTree();
        int selected = 0;
        new OptionContainer(element, data, "Pick me", () => selected++);
        var image = element.Q<Image>();
        // A null image counts as the base state shown after a sequence ends.
        string Frame() => image.image?.name ?? "base";
        List<string> Play(int frames) => Enumerable.Range(0, frames).Select(_ => { EngineHost.Step(0.1f); return Frame(); }).ToList();

        Assert.Equal("Pick me", element.Q<Label>("OptionLabel").text);
        Assert.Equal("i1", Frame());
        // The initial frames play once, then the image stays at base.
        Assert.Equal(new[] { "i2", "base", "base" }, Play(3));

        element.SendEvent(new MouseEnterEvent());
        Assert.Equal("e1", Frame());
        // After the single enter frame, the hover frames keep cycling while the pointer stays over
        // the element.
        Assert.Equal(new[] { "h1", "h2", "h2", "h1", "h2" }, Play(5));
        element.SendEvent(new MouseLeaveEvent());
        Assert.Equal("x1", Frame());
        Assert.Equal(new[] { "base" }, Play(1));

        element.Q<Button>().SendEvent(new ClickEvent());
        // A click starts the finish sequence. A mouse enter during it does not interrupt it, and
        // the select callback runs only after the last finish frame.
        Assert.Equal("f1", Frame());
        element.SendEvent(new MouseEnterEvent());
        Assert.Equal(new[] { "f2" }, Play(1));
        Assert.Equal(0, selected);
        Assert.Equal(new[] { "base" }, Play(1));
        Assert.Equal(1, selected);
        // A second click after selection does not call the callback again.
        element.Q<Button>().SendEvent(new ClickEvent());
        Play(3);
        Assert.Equal(1, selected);
    }

    [Fact]
    public void EachCallbackTypeMapsToItsEvent()
    {
        Assert.Equal(typeof(DebugEvent), DialogueEvent.GetEventType(DialogueCallback.Debug));
        Assert.Equal(typeof(WaitEvent), DialogueEvent.GetEventType(DialogueCallback.Wait));
        Assert.Equal(typeof(RevealPreferenceEvent), DialogueEvent.GetEventType(DialogueCallback.RevealPreference));
        // None has no event type, and the lookup returns null rather than throwing.
        Assert.Null(DialogueEvent.GetEventType(DialogueCallback.None));
    }
}
