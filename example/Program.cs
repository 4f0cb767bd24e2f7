// The start: plays the engine's and the editor's part for the game's scripts, on the engine
// stand-in in stubs/. It builds in code the scene a designer would lay out, plays frames as the
// editor's Play button would, does what a person does in the inspector, at the keyboard and with
// the mouse, and prints the log. The game's own logic is all in src/.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.Splines;
using UnityEngine.UIElements;
using static SceneBuilder;
using Part = Body.Part;

EngineHost.NewScene();
// Set so that any script checking it takes the path it would take inside the editor.
Application.isEditor = true;

// ---------------------------------------------------------------- Body
Console.WriteLine("== Body: parts, freezer, decay, stats, grades ==");
var brawny = Asset<PartSubCategory>("Brawny", s => s.synergyBonus = new[] { 0.1f, 0.2f, 0.3f });
var brainy = Asset<PartSubCategory>("Brainy", s => s.decayMultiplier = 0.5f);
var human = Asset<PartCategory>("Human", c => { c.allowedSubCategories = new List<PartSubCategory> { brawny, brainy }; c.synergyBonus = new[] { 0.05f, 0.1f, 0.2f }; });
// Beast allows only Brawny, which the odd part further down uses to show OnValidate dropping a
// subcategory.
var beast = Asset<PartCategory>("Beast", c => { c.allowedSubCategories = new List<PartSubCategory> { brawny }; c.decayMultiplier = 1.5f; });

(Part, Vector3)[] TorsoJoints(float width) => new[]
{
    (Part.Head, new Vector3(0, 0.6f, 0)), (Part.RightArm, new Vector3(0.5f * width, 0.4f, 0)), (Part.LeftArm, new Vector3(-0.5f * width, 0.4f, 0)),
    (Part.RightLeg, new Vector3(0.2f * width, -0.6f, 0)), (Part.LeftLeg, new Vector3(-0.2f * width, -0.6f, 0)),
};
// A part's slot sits at its torso joint less its own joint: the human head goes to (0, 0.6, 0) −
// (0, −0.3, 0) = (0, 0.9, 0). TorsoJoints(1.5f) spreads the arm and leg joints half as wide again
// for the bear torso.
var head = MakePart("Human head", Part.Head, human, brainy, new PartStats(2, 3, 10, 4), (Part.Torso, new Vector3(0, -0.3f, 0)));
var torso = MakePart("Human torso", Part.Torso, human, brawny, new PartStats(8, 10, 0, 0), TorsoJoints(1));
var rArm = MakePart("Human right arm", Part.RightArm, human, brawny, new PartStats(6, 3, 0, 5), (Part.Torso, new Vector3(-0.1f, 0.3f, 0)));
var lArm = MakePart("Human left arm", Part.LeftArm, human, brawny, new PartStats(5, 3, 0, 6), (Part.Torso, new Vector3(0.1f, 0.3f, 0)));
var rLeg = MakePart("Human right leg", Part.RightLeg, human, brawny, new PartStats(4, 8, 0, 1), (Part.Torso, new Vector3(0, 0.4f, 0)));
var lLeg = MakePart("Human left leg", Part.LeftLeg, human, brawny, new PartStats(4, 8, 0, 1), (Part.Torso, new Vector3(0, 0.4f, 0)));
var headTest = MakePart("Wolf head", Part.Head, beast, brawny, new PartStats(6, 4, 3, 2), (Part.Torso, new Vector3(0, -0.4f, 0)));
var torsoTest = MakePart("Bear torso", Part.Torso, beast, brawny, new PartStats(14, 12, 0, 0), TorsoJoints(1.5f));
var rArmTest = MakePart("Gorilla right arm", Part.RightArm, beast, brawny, new PartStats(12, 5, 0, 2), (Part.Torso, new Vector3(-0.2f, 0.4f, 0)));

// The body as laid out in the scene: six slots showing the starting parts.
var bodyScript = LayOutBody(new[] { head, torso, rArm, lArm, rLeg, lLeg });
var body = bodyScript.gameObject;
// These strings name Body's fields as written, so a rename there must be followed here. They are
// set before the body is switched on below.
EngineHost.SetField(bodyScript, "headTest", headTest);
EngineHost.SetField(bodyScript, "torsoTest", torsoTest);
EngineHost.SetField(bodyScript, "rArmTest", rArmTest);
EngineHost.SetField(bodyScript, "preferedCategory", human);
EngineHost.SetField(bodyScript, "preferedSubCategory", brainy);
// In the grading test's order: strength, endurance, intelligence, precision.
EngineHost.SetField(bodyScript, "goalStats", new PartStats(40, 40, 10, 20));
body.SetActive(true);
// One frame, so the body's own start-up runs before it is printed.
EngineHost.Step();
PrintBody("at start");

// Each tester swaps its test part in and sends the part it replaces to the freezer, so this order
// decides the freezer's order.
foreach (var tester in new[] { "headTester", "torsoTester", "rArmTester" })
{
    Tick(tester);
    PrintBody("after " + tester);
}
Tick("gradeTester");
// Each step is scaled by the category, subcategory and part multipliers. Brainy's 0.5 halves it
// for the human head, and Beast's 1.5 raises it for the beast parts.
for (int i = 1; i <= 4; i++)
{
    Tick("decayTester");
    PrintBody($"after decay {i}");
}
Console.WriteLine("-- inspector: zombieTester ticked, so zombies are the preferred subcategory");
// This is set without a frame of its own and is read on the grade tick that follows.
EngineHost.SetField(bodyScript, "zombieTester", true);
Tick("gradeTester");

Console.WriteLine("-- FinishBuild, then one more replace");
// FinishBuild needs a head and a torso. After it, the replace below is refused and only logs.
bodyScript.FinishBuild();
bodyScript.ReplacePart(lArm);

var pickings = Asset<BodyPartsPickings>("Pickings", p => p.availableParts = new List<PartInfo> { head.partInfo, rArmTest.partInfo, torsoTest.partInfo });
Console.WriteLine("   random part picked: " + pickings.getRandomPart().name);
var odd = Asset<PartInfo>("Odd part", i => { i.category = beast; i.subCategory = brainy; });
// Sent by hand, as the editor does after an inspector edit.
EngineHost.SendMessage(odd, "OnValidate");
Console.WriteLine($"   {odd.name}: Beast does not allow Brainy, so after OnValidate its subcategory is {(odd.subCategory ? odd.subCategory.name : "none")}");

// ---------------------------------------------------------------- Camera
Console.WriteLine();
Console.WriteLine("== Camera: focus points and splines ==");
bool arrived = false;
var counter = Point("Counter", new Vector3(0, 1.6f, -4), Quaternion.identity, 60, Report);
var freezer = Point("Freezer", new Vector3(3, 1.6f, 0), Quaternion.Euler(0, 90, 0), 50, Report);
var table = Point("Table", new Vector3(0, 3, 2), Quaternion.Euler(60, 0, 0), 40, Report);
freezer.overrideSpeed = freezer.overrideCurve = true;
freezer.speedOverride = 3;
// At half time this curve is already at 0.8, against 0.5 on the linear curve given to the manager.
freezer.curveOverride = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 0.8f), new Keyframe(1, 1));
table.lerpTowardsRotation = true;
Link(counter, freezer);
Link(freezer, table);

var cameraObject = new GameObject("Main Camera");
// The object stays inactive while its components are added and filled in. AddComponent wakes a
// component at once on an active object, before start and the other fields are set.
cameraObject.SetActive(false);
var cameraLens = cameraObject.AddComponent<Camera>();
var manager = cameraObject.AddComponent<CameraManager>();
manager.start = counter;
manager.baseMoveSpeed = 2;
manager.moveCurve = AnimationCurve.Linear(0, 0, 1, 1);
foreach (var point in new[] { counter, freezer, table }) { point.gameObject.SetActive(true); }
cameraObject.SetActive(true);
EngineHost.Step();
PrintCamera();
Console.WriteLine("-- gizmo pass");
EngineHost.DrawGizmos();

Console.WriteLine("-- inspector: changeFocus, newFocusIndex 0");
Travel(() => { manager.newFocusIndex = 0; manager.changeFocus = true; });
Console.WriteLine("-- inspector: changeFocus, newFocusIndex 0");
Travel(() => { manager.newFocusIndex = 0; manager.changeFocus = true; });
Console.WriteLine("-- inspector: goBack");
Travel(() => manager.goBack = true);

// ---------------------------------------------------------------- Dialogue
Console.WriteLine();
Console.WriteLine("== Dialogue ==");
var dialogueUI = DialogueView(3, Asset<AnimatedUIData>("Option frames", d =>
{
    d.initial_animation = Frames("appear", 2);
    d.enter_animation = Frames("enter", 1);
    d.hover_animation = Frames("hover", 2);
    d.exit_animation = Frames("exit", 1);
    d.finish_animation = Frames("finish", 2);
}));

// The numbers in each Node call index this array, so inserting a node shifts every later
// reference. Irritation starts at 2 and node 5 adds 2, so node 7 sees 4: more than 3, and not 0.
var nodes = new RDialogueNode[]
{
    /* 0 */ Node(new RDialogueNode(), DialogueNodeType.Start, 1),
    /* 1 */ Text("Evening. I hear you build bodies.", 2),
    /* 2 */ Callback(DialogueCallback.Debug, e => ((DebugEvent)e).Message = "[callback] debug event ran", 3),
    /* 3 */ Callback(DialogueCallback.Wait, e => ((WaitEvent)e).Time = 0.5f, 4),
    /* 4 */ Callback(DialogueCallback.RevealPreference, e => ((RevealPreferenceEvent)e).preference = "strong arms", 5),
    /* 5 */ Node(new RModifierNode { character_eid = CharacterEnum.test_character, variable = CharacterVariables.irritation, operation = Operator.Modifier.Addition, value = 2 }, DialogueNodeType.Modifier, 6),
    /* 6 */ Node(new RDialogueNode(), DialogueNodeType.Branch, 7),
    /* 7 */ Condition(new List<RBranchCondition> { Irritation(Operator.Comparison.MoreThan, 3), new LogicalCondition { operation = Operator.Logical.Not, children = new List<RBranchCondition> { Irritation(Operator.Comparison.Equal, 0) } } }, 8, 9),
    /* 8 */ Text("And you are keeping me waiting.", 10),
    /* 9 */ Text("Take your time.", 10),
    /* 10 */ Node(new RDialogueNode(), DialogueNodeType.PlayerInput, 11, 12, 13),
    /* 11 */ Node(new RBranchOptionNode { text = "Sorry, here it is." }, DialogueNodeType.BranchOption, 14),
    /* 12 */ Condition(new List<RBranchCondition> { new LogicalCondition { operation = Operator.Logical.Or, children = new List<RBranchCondition> { Irritation(Operator.Comparison.MoreThan, 3), Irritation(Operator.Comparison.LessThan, 0) } } }, 15),
    /* 13 */ Condition(new List<RBranchCondition> { Irritation(Operator.Comparison.LessThan, 3) }, 16),
    /* 14 */ Text("Fine. Send it over.", 17),
    /* 15 */ Node(new RBranchOptionNode { text = "Calm down, it is ready." }, DialogueNodeType.BranchOption, 14),
    /* 16 */ Node(new RBranchOptionNode { text = "Shown only to a calm customer." }, DialogueNodeType.BranchOption, 14),
    /* 17 */ Node(new RDialogueNode(), DialogueNodeType.End),
};
var character = Asset<CharacterData>("Mortimer", c =>
{
    // This must match CharacterEnum.test_character, which the modifier and every condition name.
    c.eid = "test_character";
    c.displayName = "Mortimer";
    c.baseIrritation = 2;
    c.dialogueContainer = Asset<DialogueContainer>("Test dialogue", d => d.nodes = nodes);
});
var customer = new GameObject("Customer");
customer.AddComponent<CharacterComponent>().characterData = character;
var talk = customer.AddComponent<Animation>();
var managerObject = new GameObject("Dialogue Manager");
// Inactive for the same reason as the camera: the registry and customer must be set before the
// manager wakes.
managerObject.SetActive(false);
var dialogueManager = managerObject.AddComponent<DialogueManager>();
dialogueManager.registry = Asset<CharacterRegistry>("Registry", r => r.characters = new List<CharacterData> { character });
dialogueManager.customer = customer.GetComponent<CharacterComponent>();
managerObject.SetActive(true);

var root = dialogueUI.GetComponent<UIDocument>().rootVisualElement;
EngineHost.RunRealTime(0.2f);
PrintView("before space");
Press();
EngineHost.RunRealTime(0.3f);
PrintView("typing");
EngineHost.RunRealTime(1.5f);
PrintView("typed");
Press();
// 2.5 s leaves room for the Wait callback's 0.5 s.
EngineHost.RunRealTime(2.5f);
PrintView("after the callbacks, the modifier and the branch");
var options = root.Q<ScrollView>("OptionHolder").Children().ToList();
Console.WriteLine("   options shown: " + string.Join(" | ", options.Select(o => o.Q<Label>("OptionLabel").text)));
// With irritation 4, option 12 (more than 3) is shown and option 13 (less than 3) is not. That
// makes this one "Calm down, it is ready."
var chosen = options[1];
Console.WriteLine("   option image after its initial frames: " + FrameOf(chosen));
Console.WriteLine("-- mouse: over option 2");
chosen.SendEvent(new MouseEnterEvent());
Console.WriteLine("   option image: " + FrameOf(chosen));
EngineHost.RunRealTime(0.6f);
Console.WriteLine("   option image: " + FrameOf(chosen));
Console.WriteLine("-- mouse: leaves option 2, then back over it");
chosen.SendEvent(new MouseLeaveEvent());
Console.WriteLine("   option image: " + FrameOf(chosen));
// The mouse enters again so that the click lands on a hovered option.
chosen.SendEvent(new MouseEnterEvent());
Console.WriteLine("-- mouse: click option 2");
chosen.Q<Button>().SendEvent(new ClickEvent());
Console.WriteLine("   option image: " + FrameOf(chosen));
EngineHost.RunRealTime(1.5f);
PrintView("after the choice");
Press();
// Cleared because the camera trips left it true. The loop then waits up to 20 × 0.5 = 10 s of real
// time for the next arrival.
arrived = false;
for (int i = 0; i < 20 && !arrived; i++) { EngineHost.RunRealTime(0.5f); }
PrintView("after the end node");
PrintCamera();

// ---------------------------------------------------------------- helpers: what the editor and the player do
T Asset<T>(string name, Action<T> fill) where T : ScriptableObject
{
    var asset = ScriptableObject.CreateInstance<T>();
    asset.name = name;
    fill(asset);
    return asset;
}

void Tick(string field)
{
    Console.WriteLine($"-- inspector: {field} ticked");
    // The field is set, then one frame runs so the body's update sees it.
    EngineHost.SetField(bodyScript, field, true);
    EngineHost.Step();
}

void PrintBody(string when)
{
    Console.WriteLine($"   body {when}:");
    var parts = new[] { bodyScript.head, bodyScript.torso, bodyScript.rArm, bodyScript.lArm, bodyScript.rLeg, bodyScript.lLeg };
    for (int i = 0; i < parts.Length; i++)
    {
        // Child i is taken as the slot of parts[i], so the body's slots must be laid out in this
        // same order.
        var slot = body.transform.GetChild(i);
        var part = parts[i];
        Console.WriteLine($"     {slot.name,-2} {(part ? $"{part.partInfo.name}, decay {part.decay} ({part.decayTier})" : "empty"),-40} mesh '{slot.GetComponent<MeshFilter>().mesh?.name}' at {slot.localPosition}");
    }
    Console.WriteLine("     freezer: " + string.Join(", ", PartInventory.findParts(_ => true, PartInventory.Type.Freezer).Select(p => p.partInfo.name)));
}

void Report(string cameraEvent)
{
    // With |= it stays true after any arrival until Travel or the dialogue section clears it.
    arrived |= cameraEvent.StartsWith("arrival");
    Console.WriteLine("   [event] " + cameraEvent);
}

void PrintCamera() => Console.WriteLine($"   camera at {cameraObject.transform.position}, facing {cameraObject.transform.rotation * Vector3.forward}, fov {cameraLens.fieldOfView:F1}");

void Travel(Action press)
{
    arrived = false;
    press();
    // The 1000-frame cap ends the loop if no arrival ever comes. Every 15th frame is printed.
    for (int frame = 1; !arrived && frame < 1000; frame++)
    {
        EngineHost.Step();
        if (frame % 15 == 0) { PrintCamera(); }
    }
    PrintCamera();
}

List<Texture> Frames(string name, int count) => Enumerable.Range(1, count).Select(i => new Texture { name = $"{name} {i}" }).ToList();

T Node<T>(T node, DialogueNodeType type, params int[] next) where T : RDialogueNode
{
    node.type = type;
    // Branch and input nodes take several indices. The end node takes none.
    node.next_indices = next;
    return node;
}

RTextNode Text(string text, int next) => Node(new RTextNode { text = text }, DialogueNodeType.Text, next);

// The event made as the editor makes it, from the callback type.
RCallBackNode Callback(DialogueCallback type, Action<DialogueEvent> fill, int next)
{
    // The cast inside fill must match the type GetEventType gives, such as DebugEvent for Debug.
    var callback = (DialogueEvent)Activator.CreateInstance(DialogueEvent.GetEventType(type));
    fill(callback);
    return Node(new RCallBackNode { callback = callback }, DialogueNodeType.Callback, next);
}

RConditionalNode Condition(List<RBranchCondition> conditions, params int[] next) => Node(new RConditionalNode { conditions = conditions }, DialogueNodeType.BranchCondition, next);

ComparisonCondition Irritation(Operator.Comparison operation, int value) =>
    new ComparisonCondition { character_eid = CharacterEnum.test_character, variable = CharacterVariables.irritation, operation = operation, value = value };

void Press()
{
    Console.WriteLine("-- keyboard: space");
    Keyboard.current.spaceKey.Press();
}

void PrintView(string when) =>
    Console.WriteLine($"   [view {when}] visible {dialogueUI.visible}, name '{root.Q<Label>("NameLabel").text}', text '{root.Q<Label>("DialogueLabel").text}', talk animation playing {talk.isPlaying}");

// An option with no image set shows as "base image".
string FrameOf(VisualElement option) => option.Q<Image>().image?.name ?? "base image";
