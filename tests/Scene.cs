using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UIElements;
using Xunit;
using static SceneBuilder;
using Part = Body.Part;

// The engine stand-in and the scripts keep static state (singletons, the freezer): one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Lays out on the engine stand-in the few objects a test needs, as a designer would.</summary>
static class Scene
{
    /// <summary>An empty scene, an empty freezer, and the log to read.</summary>
    public static StringWriter New()
    {
        EngineHost.NewScene();
        Application.isEditor = false;
        foreach (var part in PartInventory.findParts(_ => true, PartInventory.Type.Freezer)) { PartInventory.removePart(part, PartInventory.Type.Freezer); }
        var log = new StringWriter();
        Console.SetOut(log);
        return log;
    }

    public static T Asset<T>(Action<T> fill) where T : ScriptableObject
    {
        var asset = ScriptableObject.CreateInstance<T>();
        fill(asset);
        return asset;
    }

    public static PartCategory Category(float decayMultiplier = 1, params float[] synergy) =>
        Asset<PartCategory>(c => { c.decayMultiplier = decayMultiplier; c.synergyBonus = synergy.Length > 0 ? synergy : new float[3]; c.allowedSubCategories = new List<PartSubCategory>(); });

    public static PartSubCategory SubCategory(float decayMultiplier = 1, params float[] synergy) =>
        Asset<PartSubCategory>(s => { s.decayMultiplier = decayMultiplier; s.synergyBonus = synergy.Length > 0 ? synergy : new float[3]; });

    // ---------------------------------------------------------------- body

    /// <summary>Where a torso of that width holds each of the other five parts.</summary>
    public static (Part to, Vector3 at)[] TorsoJoints(float width) => new[]
    {
        (Part.Head, new Vector3(0, 1, 0)), (Part.RightArm, new Vector3(width, 0.5f, 0)), (Part.LeftArm, new Vector3(-width, 0.5f, 0)),
        (Part.RightLeg, new Vector3(width / 2, -1, 0)), (Part.LeftLeg, new Vector3(-width / 2, -1, 0)),
    };

    /// <summary>A part whose prefab joins the torso from (0, size, 0), or a torso of that width.</summary>
    public static BodyPart MakePart(string name, Part slot, PartCategory category = null, PartSubCategory subCategory = null, PartStats stats = default, float size = 0.5f) =>
        SceneBuilder.MakePart(name, slot, category, subCategory, stats, slot == Part.Torso ? TorsoJoints(size) : new[] { (Part.Torso, new Vector3(0, size, 0)) });

    /// <summary>The laid-out body, filled in by the inspector and started by one frame.</summary>
    public static Body MakeBody(BodyPart[] parts, Action<Body> inspector = null)
    {
        var body = LayOutBody(parts);
        // Start puts the three test parts in the freezer, so they are always filled in.
        EngineHost.SetField(body, "headTest", MakePart("spare head", Part.Head));
        EngineHost.SetField(body, "torsoTest", MakePart("spare torso", Part.Torso));
        EngineHost.SetField(body, "rArmTest", MakePart("spare right arm", Part.RightArm));
        inspector?.Invoke(body);
        body.gameObject.SetActive(true);
        EngineHost.Step();
        return body;
    }

    public static BodyPart[] HumanParts(PartCategory category = null, PartSubCategory subCategory = null, PartStats stats = default) =>
        Enum.GetValues<Part>().Select(p => MakePart("human " + p, p, category, subCategory, stats)).ToArray();

    public static Transform Slot(Body body, string name) => Enumerable.Range(0, 6).Select(body.transform.GetChild).Single(t => t.name == name);

    // ---------------------------------------------------------------- camera

    /// <summary>A camera with CameraManager started at the first point, the points linked in a row; the editor places the knots.</summary>
    public static CameraManager Camera(params CameraFocusPoint[] points)
    {
        Application.isEditor = true;
        for (int i = 0; i + 1 < points.Length; i++) { Link(points[i], points[i + 1]); }
        var go = new GameObject("Camera");
        go.SetActive(false);
        go.AddComponent<UnityEngine.Camera>();
        var manager = go.AddComponent<CameraManager>();
        (manager.start, manager.baseMoveSpeed, manager.moveCurve) = (points[0], 2, AnimationCurve.Linear(0, 0, 1, 1));
        foreach (var point in points) { point.gameObject.SetActive(true); }
        go.SetActive(true);
        EngineHost.Step();
        return manager;
    }

    /// <summary>Frames until the list gets an arrival, at most ten seconds of game time.</summary>
    public static void UntilArrival(List<string> events)
    {
        int before = events.Count(e => e.StartsWith("arrival"));
        for (int i = 0; i < 600 && events.Count(e => e.StartsWith("arrival")) == before; i++) { EngineHost.Step(); }
    }

    public static void Near(Vector3 expected, Vector3 actual) => Assert.True((expected - actual).magnitude < 1e-3f, $"expected {expected}, was {actual}");

    // ---------------------------------------------------------------- dialogue

    public static T Node<T>(T node, DialogueNodeType type, params int[] next) where T : RDialogueNode
    {
        (node.type, node.next_indices) = (type, next);
        return node;
    }

    public static RDialogueNode Plain(DialogueNodeType type, params int[] next) => Node(new RDialogueNode(), type, next);
    public static RTextNode Text(string text, params int[] next) => Node(new RTextNode { text = text }, DialogueNodeType.Text, next);
    public static RBranchOptionNode Option(string text, params int[] next) => Node(new RBranchOptionNode { text = text }, DialogueNodeType.BranchOption, next);
    public static RConditionalNode If(RBranchCondition condition, params int[] next) => Node(new RConditionalNode { conditions = new List<RBranchCondition> { condition } }, DialogueNodeType.BranchCondition, next);

    public static ComparisonCondition Irritation(Operator.Comparison operation, int value) =>
        new ComparisonCondition { character_eid = CharacterEnum.test_character, variable = CharacterVariables.irritation, operation = operation, value = value };

    public static CharacterRegistry Registry(RDialogueNode[] nodes, int startIndex = 0) => Asset<CharacterRegistry>(r => r.characters = new List<CharacterData>
    {
        Asset<CharacterData>(c => (c.eid, c.displayName, c.baseIrritation, c.dialogueContainer) = ("test_character", "Mortimer", 2, Asset<DialogueContainer>(d => (d.nodes, d.start_index) = (nodes, startIndex)))),
    });

    /// <summary>The dialogue view, showing text at once (textSpeed 0).</summary>
    public static DialogueUI View() => DialogueView(0, Asset<AnimatedUIData>(_ => { }));

    /// <summary>A view, a customer with a talk animation, and a DialogueManager waiting for space.</summary>
    public static (DialogueUI view, Animation talk) Dialogue(RDialogueNode[] nodes, int startIndex = 0)
    {
        var view = View();
        var customer = new GameObject("Customer");
        var registry = Registry(nodes, startIndex);
        customer.AddComponent<CharacterComponent>().characterData = registry.characters[0];
        var talk = customer.AddComponent<Animation>();
        var go = new GameObject("Dialogue Manager");
        go.SetActive(false);
        var manager = go.AddComponent<DialogueManager>();
        (manager.registry, manager.customer) = (registry, customer.GetComponent<CharacterComponent>());
        go.SetActive(true);
        return (view, talk);
    }

    public static void PressSpace()
    {
        UnityEngine.InputSystem.Keyboard.current.spaceKey.Press();
        EngineHost.Step();
    }

    public static VisualElement Root(DialogueUI view) => view.GetComponent<UIDocument>().rootVisualElement;

    public static string Shown(DialogueUI view, string label) => Root(view).Q<Label>(label).text;
}
