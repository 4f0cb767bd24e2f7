/*
 * Marks a camera stop and, in the editor, keeps its splines attached to the stops that follow it.
 * Spline i of the SplineContainer is the path to nextPoints[i], and CameraManager relies on the
 * same pairing, so both lists must match in length and order. Each editor frame pins the first
 * knot to this object's origin and the last knot to the next point, in local space.
 */
using UnityEngine.Splines;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;

[RequireComponent(typeof(SplineContainer))]
[ExecuteAlways]
public class CameraFocusPoint : MonoBehaviour
{
    public SplineContainer splineCollection;

    public float fov = 60f;


    /// <summary>
    /// Read on the destination point: when set, the camera interpolates toward that point's
    /// rotation instead of following the spline, and the end knot's rotation is left alone.
    /// </summary>
    public bool lerpTowardsRotation = false;


    [SerializeField] public CameraFocusPoint previousPoint;
    [SerializeField] public List<CameraFocusPoint> nextPoints;
    [Header("Overrides")]
    public bool overrideSpeed = false;
    public bool overrideCurve = false;
    public AnimationCurve curveOverride = null;
    public float speedOverride = 5f;

    [Header("Events")]
    public UnityEvent _onArrival;
    public UnityEvent _onLeave;
    public UnityEvent _onGoingTo;



    private void OnEnable()
    {
        splineCollection = GetComponent<SplineContainer>();
    }

    void Update()
    {
        if (Application.isEditor && nextPoints.Count != 0)
        {
            splineCollection = GetComponent<SplineContainer>();
            if (nextPoints.Count != splineCollection.Splines.Count)
            {
                Debug.LogError($"Need to be same amount of next points and splines. \n" + $"Next Points: {nextPoints.Count}\n"+ $"Splines: {splineCollection.Splines.Count}");
                return;
            }


            for(int i = 0; i < splineCollection.Splines.Count; i++)
            {
                 var spline = splineCollection.Splines[i];
                var count = spline.Count;
                var next = nextPoints[i];

                if(next == null)
                {
                    Debug.LogError($"One of the next points are null.");
                    return;
                }


                // A spline without knots yet has nothing to place.
                if(count == 0)
                {
                    continue;
                }

                var first_point = spline[0];
                var end_point = spline[count-1];

                // Knots are structs copied out of the spline, so these edits take effect only
                // through the SetKnot calls below; on a one-knot spline both calls hit knot 0 and
                // the end value wins.
                first_point.Position = Vector3.zero;
                end_point.Position = transform.InverseTransformPoint(next.transform.position);

                if (!next.lerpTowardsRotation)
                {
                    first_point.Rotation = Quaternion.identity;
                    // Expresses the next point's rotation relative to this transform, so the path
                    // ends facing the way that point faces.
                    end_point.Rotation = Quaternion.Inverse(transform.rotation) * next.transform.rotation;
                }


                splineCollection.Splines[i].SetKnot(0, first_point);
                splineCollection.Splines[i].SetKnot(count-1, end_point);
            }
        }

    }


    private void OnDrawGizmos()
    {
        // Subtracting black times 0.9 lowers only the alpha, giving a faint frustum: pink when the
        // point leads somewhere, blue at a dead end.
        Gizmos.color = (nextPoints.Count > 0 ? Color.hotPink : Color.dodgerBlue) - Color.black * 0.9f;
        Gizmos.matrix = transform.localToWorldMatrix;


        Gizmos.DrawFrustum(Vector3.zero, fov, 0.3f, 5f, 1.77777f);
    }




}
