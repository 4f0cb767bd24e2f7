/*
 * Drives the camera manager between focus points built by SceneBuilder.Point. It checks the events
 * the points raise, the camera's field of view and pose during and after a trip, going back, the
 * targets the manager ignores, and how a focus point rewrites its spline's end knot in the editor.
 * The points report into one shared events list, so the order of its strings is the order in which
 * they fired.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Splines;
using Xunit;
using static SceneBuilder;

public class CameraTests
{
    [Fact]
    public void CameraTravelsToNextPointsWithItsEventsAndComesBack()
    {
        Scene.New();
        var events = new List<string>();
        var (a, b, c) = (Point("A", Vector3.zero, Quaternion.identity, 60, events.Add), Point("B", new Vector3(0, 0, 4), Quaternion.identity, 40, events.Add), Point("C", new Vector3(4, 0, 4), Quaternion.Euler(0, 90, 0), 90, events.Add));
        c.lerpTowardsRotation = true;
        var manager = Scene.Camera(a, b, c);
        var lens = manager.GetComponent<Camera>();
        Assert.Same(a, manager.currentFocus);

        // Index 0 picks the first of the current point's next points, which is B; B's going-to
        // event is raised before A's leave event.
        manager.ChangeFocusPoint(0);
        Assert.Equal(new[] { "going to B", "leave A" }, events);
        // After 30 frames the trip is under way: the field of view lies strictly between B's 40
        // and A's 60, and z lies between the points' 0 and 4 with half a unit of margin.
        EngineHost.Steps(30);
        Assert.InRange(lens.fieldOfView, 40.5f, 59.5f);
        Assert.InRange(manager.transform.position.z, 0.5f, 3.5f);
        Scene.UntilArrival(events);
        Assert.Equal("arrival B", events.Last());
        Assert.Same(b, manager.currentFocus);
        Scene.Near(b.transform.position, manager.transform.position);
        Scene.Near(Vector3.forward, manager.transform.rotation * Vector3.forward);
        Assert.Equal(40, lens.fieldOfView, 3);

        manager.ChangeFocusPoint(c);
        Scene.UntilArrival(events);
        // The first three events belong to the trip to B, so Skip(3) leaves only those of the trip
        // to C.
        Assert.Equal(new[] { "going to C", "leave B", "arrival C" }, events.Skip(3));
        Scene.Near(c.transform.position, manager.transform.position);
        // Euler(0, 90, 0) turns forward (0, 0, 1) onto right (1, 0, 0), so the camera has taken
        // C's rotation, which only C asks for through lerpTowardsRotation.
        Scene.Near(Vector3.right, manager.transform.rotation * Vector3.forward);
        Assert.Equal(90, lens.fieldOfView, 3);

        manager.GoBack();
        Scene.UntilArrival(events);
        Assert.Equal("arrival B", events.Last());
        Assert.Same(b, manager.currentFocus);
        Scene.Near(b.transform.position, manager.transform.position);
        Assert.Equal(40, lens.fieldOfView, 3);
    }

    [Fact]
    public void CameraIgnoresUnknownTargetsAndGoingBackFromTheFirstPoint()
    {
        var log = Scene.New();
        var events = new List<string>();
        var (a, b) = (Point("A", Vector3.zero, Quaternion.identity, 60, events.Add), Point("B", new Vector3(0, 0, 4), Quaternion.identity, 40, events.Add));
        var manager = Scene.Camera(a, b);

        // None of these move the camera: indices 1 and -1 lie outside A's one next point, A is
        // already the focus, and A has no earlier point to go back to, whether through GoBack or
        // through the goBack flag.
        manager.ChangeFocusPoint(1);
        manager.ChangeFocusPoint(-1);
        manager.ChangeFocusPoint(a);
        manager.GoBack();
        manager.goBack = true;
        EngineHost.Steps(60);
        Assert.Empty(events);
        Assert.Same(a, manager.currentFocus);
        Scene.Near(Vector3.zero, manager.transform.position);

        // A second next point with no spline for it.
        a.nextPoints.Add(b);
        EngineHost.Step();
        Assert.Contains("[error] Need to be same amount of next points and splines", log.ToString());
    }

    [Fact]
    public void FocusPointKeepsItsSplineEndsOnThePointsInTheEditor()
    {
        Scene.New();
        // The knot sync is checked with Application.isEditor on; the last step turns it off and
        // checks again.
        Application.isEditor = true;
        var events = new List<string>();
        var (a, b) = (Point("A", new Vector3(1, 0, 0), Quaternion.Euler(0, 90, 0), 60, events.Add), Point("B", new Vector3(1, 0, 5), Quaternion.Euler(0, 180, 0), 60, events.Add));
        var spline = Link(a, b);
        a.gameObject.SetActive(true);
        b.gameObject.SetActive(true);
        EngineHost.Step();

        // In A's frame, turned a quarter to the right, B lies 5 to the left and faces A's right.
        Scene.Near(Vector3.zero, spline[0].Position);
        Scene.Near(new Vector3(-5, 0, 0), spline[1].Position);
        Scene.Near(Vector3.right, spline[1].Rotation * Vector3.forward);

        // B moves to 9 forward, which is 9 to A's left in A's frame; its knot is first replaced
        // with one of identity rotation, so the identity after the frame shows that the position
        // is written back and the rotation is not once lerpTowardsRotation is set.
        b.transform.position = new Vector3(1, 0, 9);
        b.lerpTowardsRotation = true;
        spline.SetKnot(1, new BezierKnot(spline[1].Position, Vector3.zero, Vector3.zero));
        EngineHost.Step();
        Scene.Near(new Vector3(-9, 0, 0), spline[1].Position);
        Assert.Equal(Quaternion.identity, spline[1].Rotation);

        // Outside the editor, moving B to 2 forward leaves the knot at -9.
        Application.isEditor = false;
        b.transform.position = new Vector3(1, 0, 2);
        EngineHost.Step();
        Scene.Near(new Vector3(-9, 0, 0), spline[1].Position);
    }
}
