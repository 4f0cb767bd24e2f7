/*
 * Moves the camera from stop to stop along CameraFocusPoint splines and exposes itself through a
 * static instance. ChangeFocusPoint starts a forward trip to one of the current point's next
 * points; GoBack makes the previous point current and replays the same spline in reverse. Update
 * advances the trip each frame, setting position, rotation and field of view. On arrival it
 * updates currentFocus and fires that point's arrival event. Both entry points do nothing while a
 * trip is running.
 */
using UnityEngine;
using UnityEngine.Splines;

public class CameraManager : MonoBehaviour
{
    private enum ManagerState { NotMoving, MovingForward, MovingBackwards }

    [Header("Debug Buttons")]
    public int newFocusIndex = 0;
    public bool changeFocus = false;
    public bool goBack = false;


    [Header("Settings")]
    [SerializeField] public CameraFocusPoint start;

    [Tooltip("Total amount of time it takes to move camera between focus points")]
    [SerializeField] public float baseMoveSpeed = 1f;

    [Tooltip("A curve over how far to move over time.")]
    [SerializeField] public AnimationCurve moveCurve;

    private int targetFocusIndex = 0;
    private float distanceMoved;
    private ManagerState state;
    public CameraFocusPoint currentFocus { get; private set; }

    private Camera _camera;

    public static CameraManager instance { get; private set; }


    /// <summary>
    /// Set from the constructor Unity calls, and again when the scene's instance wakes.
    /// </summary>
    private CameraManager()
    {
        instance = this;
    }

    void Awake()
    {
        instance = this;
    }


    void Start()
    {

        currentFocus = start;
        transform.position = start.transform.position;
        transform.rotation = start.transform.rotation;
        _camera = GetComponent<Camera>();
    }

    public void ChangeFocusPoint(CameraFocusPoint _focusPoint)
    {
        if(state == ManagerState.NotMoving)
        {
            var index = -1;
            for(int i = 0; i < currentFocus.nextPoints.Count; i++)
            {
                if(currentFocus.nextPoints[i] == _focusPoint)
                {
                    index = i;
                    break;
                }
            }

            if(index >= 0)
            {
                ChangeFocusPoint(index);
            }

        }
    }

    public void ChangeFocusPoint(int _focusPointIndex)
    {
        // Valid indices are 0..nextPoints.Count-1; out-of-range requests and requests made during
        // a trip are ignored.
        if (state == ManagerState.NotMoving && currentFocus.nextPoints.Count - 1 >= _focusPointIndex && _focusPointIndex >= 0)
        {
            // The destination's _onGoingTo fires before the departing point's _onLeave; GoBack
            // fires neither.
            targetFocusIndex = _focusPointIndex;

            // invoke all events
            currentFocus.nextPoints[targetFocusIndex]._onGoingTo.Invoke();
            currentFocus._onLeave.Invoke();
            

            state = ManagerState.MovingForward;
            distanceMoved = 0;
        }
    }

    public void GoBack()
    {
        if (state == ManagerState.NotMoving && currentFocus.previousPoint)
        {
            var index = -1;
            for (int i = 0; i < currentFocus.previousPoint.nextPoints.Count; i++)
            {
                if (currentFocus.previousPoint.nextPoints[i] == currentFocus)
                {
                    
                    index = i;
                    break;
                }
            }

            if (index >= 0)
            {
                // Going back reuses the previous point's spline toward the current one:
                // currentFocus becomes that previous point and targetFocusIndex points at the one
                // being left, so Update runs the same path with the curve reversed.
                state = ManagerState.MovingBackwards;
                targetFocusIndex = index;
                currentFocus = currentFocus.previousPoint;

                distanceMoved = 0;
            }
            else
            {
                
                Debug.LogError("This should not be able to happen?");
            }
        }
    }


    void LateUpdate()
    {
        // goBack wins when both flags are set in one frame; changeFocus stays set and runs on the
        // following frame.
        if (goBack)
        {
            goBack = false;
            GoBack();
        }
        else if (changeFocus)
        {
            changeFocus = false;
            ChangeFocusPoint(newFocusIndex);
        }
    }


    void Update()
    {
        // replace with camera events, so when the camera starts moving invoke event etc
        if(state == ManagerState.MovingForward || state == ManagerState.MovingBackwards)
        {
            int direction = state == ManagerState.MovingForward ? 1 : -1;

            // position


            var _ahead = currentFocus.nextPoints[targetFocusIndex];


            // On a backwards trip _ahead is the point being left, so its overrides govern the trip
            // in both directions.
            AnimationCurve _curve = (_ahead.overrideCurve ? _ahead.curveOverride : moveCurve);
            float _speed = _ahead.overrideSpeed ? _ahead.speedOverride : baseMoveSpeed;
            distanceMoved += Time.deltaTime * _speed;

            Spline path = currentFocus.splineCollection[targetFocusIndex];
            float fraction = distanceMoved / path.GetLength();

            // Backwards trips use 1 minus the curve, so with a linear curve a fraction of 0.25
            // places the camera at 0.75 along the spline, moving from its end toward its start.
            var evalValue = direction > 0 ? _curve.Evaluate(fraction) : 1 - _curve.Evaluate(fraction);

            transform.position = currentFocus.transform.TransformPoint(SplineUtility.EvaluatePosition(path, evalValue)); 



            if (_ahead.lerpTowardsRotation)
            {
                transform.rotation = Quaternion.LerpUnclamped(currentFocus.transform.rotation, _ahead.transform.rotation, evalValue);
            }
            else
            {
                
                transform.rotation = currentFocus.transform.rotation * Quaternion.LookRotation(SplineUtility.EvaluateTangent(path, evalValue), SplineUtility.EvaluateUpVector(path, evalValue));

            }


            // Going backwards evalValue runs from 1 to 0, so the FOV moves from the point being
            // left toward currentFocus.
            _camera.fieldOfView = Mathf.LerpUnclamped(currentFocus.fov, _ahead.fov, evalValue);
            // check if we arrived to focus point

            if (fraction > 1f)
            {

                // Arrival is detected on the first frame the fraction passes 1; a backwards trip
                // already set currentFocus in GoBack.
                if (state == ManagerState.MovingForward)
                {
                    currentFocus = currentFocus.nextPoints[targetFocusIndex];
                    targetFocusIndex = -1;

                }

                // invoke arrival event.
                currentFocus._onArrival.Invoke();

                state = ManagerState.NotMoving;

            }    

        }


    }



}
