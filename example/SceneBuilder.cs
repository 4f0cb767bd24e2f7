using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Splines;
using UnityEngine.UIElements;
using Part = Body.Part;

/// <summary>What the designer lays out in the editor, done in code: shared by the example and the tests.</summary>
public static class SceneBuilder
{
    /// <summary>A mesh and its material, and a Connection from the part on a joint child for each (to, local position); with no parent, an inactive prefab.</summary>
    public static GameObject Shape(GameObject parent, string name, string mesh, Part part, (Part to, Vector3 at)[] joints)
    {
        var go = new GameObject(name);
        if (parent == null) { go.SetActive(false); } else { go.transform.SetParent(parent.transform, false); }
        go.AddComponent<MeshFilter>().mesh = new Mesh { name = mesh };
        go.AddComponent<MeshRenderer>().sharedMaterials = new[] { new Material { name = mesh + " skin" } };
        foreach (var (to, at) in joints)
        {
            var joint = new GameObject("joint to " + to);
            joint.transform.SetParent(go.transform, false);
            joint.transform.localPosition = at;
            var connection = joint.AddComponent<Connection>();
            (connection.from, connection.to) = (part, to);
        }
        return go;
    }

    /// <summary>A part on an object of its own, with its PartInfo asset and a prefab holding the given joints.</summary>
    public static BodyPart MakePart(string name, Part slot, PartCategory category, PartSubCategory subCategory, PartStats stats, params (Part to, Vector3 at)[] joints)
    {
        var part = new GameObject(name).AddComponent<BodyPart>();
        var info = part.partInfo = ScriptableObject.CreateInstance<PartInfo>();
        (info.name, info.bodyPart, info.category, info.subCategory, info.stats) = (name, slot, category, subCategory, stats);
        info.prefab = Shape(null, name + " prefab", name + " mesh", slot, joints);
        return part;
    }

    /// <summary>An inactive body whose six slots H, T, RA, LA, RL, LL show the given parts as the scene lays them out (their meshes and joints), with Body holding them.</summary>
    public static Body LayOutBody(BodyPart[] parts)
    {
        var root = new GameObject("Body");
        root.SetActive(false);
        var slots = new[] { "H", "T", "RA", "LA", "RL", "LL" };
        for (int i = 0; i < slots.Length; i++)
        {
            var prefab = parts[i].partInfo.prefab;
            Shape(root, slots[i], prefab.GetComponent<MeshFilter>().mesh.name, parts[i].partInfo.bodyPart,
                prefab.GetComponentsInChildren<Connection>().Select(c => (c.to, c.transform.localPosition)).ToArray());
        }
        var body = root.AddComponent<Body>();
        (body.head, body.torso, body.rArm, body.lArm, body.rLeg, body.lLeg) = (parts[0], parts[1], parts[2], parts[3], parts[4], parts[5]);
        return body;
    }

    /// <summary>An inactive focus point whose events are reported as "arrival X", "leave X" and "going to X".</summary>
    public static CameraFocusPoint Point(string name, Vector3 position, Quaternion rotation, float fov, Action<string> report)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        (go.transform.position, go.transform.rotation) = (position, rotation);
        var point = go.AddComponent<CameraFocusPoint>();
        point.fov = fov;
        point.nextPoints = new List<CameraFocusPoint>();
        (point._onArrival, point._onLeave, point._onGoingTo) = (new UnityEvent(), new UnityEvent(), new UnityEvent());
        point._onArrival.AddListener(() => report("arrival " + name));
        point._onLeave.AddListener(() => report("leave " + name));
        point._onGoingTo.AddListener(() => report("going to " + name));
        return point;
    }

    /// <summary>A spline from one point to the next, straight out of the first and into the second; the editor pass of CameraFocusPoint places its end knots.</summary>
    public static Spline Link(CameraFocusPoint from, CameraFocusPoint to)
    {
        from.nextPoints.Add(to);
        to.previousPoint = from;
        var spline = new Spline();
        spline.Add(new BezierKnot(Vector3.zero, new Vector3(0, 0, -1), new Vector3(0, 0, 1)));
        spline.Add(new BezierKnot(Vector3.zero, new Vector3(0, 0, -1), new Vector3(0, 0, 1)));
        var container = from.GetComponent<SplineContainer>();
        container.Splines = container.Splines.Append(spline).ToList();
        return spline;
    }

    /// <summary>A view of the src/UI folder, copied beside the program.</summary>
    public static VisualTreeAsset Uxml(string name) => VisualTreeAsset.Load(Path.Combine(AppContext.BaseDirectory, "UI", name + ".uxml"));

    /// <summary>The dialogue view, active, with its document, option template and option frames.</summary>
    public static DialogueUI DialogueView(int textSpeed, AnimatedUIData optionFrames)
    {
        var go = new GameObject("Dialogue UI");
        go.SetActive(false);
        var document = go.AddComponent<UIDocument>();
        document.visualTreeAsset = Uxml("DialogueUI");
        var view = go.AddComponent<DialogueUI>();
        (view.textSpeed, view.optionTemplateData) = (textSpeed, optionFrames);
        EngineHost.SetField(view, "uiDocument", document);
        EngineHost.SetField(view, "optionTemplate", Uxml("DialogueOption"));
        go.SetActive(true);
        return view;
    }
}
