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
