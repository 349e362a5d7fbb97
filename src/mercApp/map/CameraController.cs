/*
 * Moves a map camera from touch input: a one-finger drag pans it, a two-finger pinch moves it
 * along its local z axis, and otherwise it eases toward a target set by FocusPoint. After each
 * move the local position is clamped to a fixed box. The clamped position then becomes the new
 * target, so easing does not pull the camera back. Drags and pinches set the public moved flag,
 * and LateUpdate clears it when the first touch ends, which lets other scripts tell a drag from a
 * tap.
 */
using mercApp.core;
using mercApp.models;
using UnityEngine;

namespace mercApp.map
{
    public class CameraController : MonoBehaviour
    {
        //adjust this changes to alter zooming and movement speeds
        public float moveMaxSpeed;
        public float moveSpeedFactor;
        public float moveMinSpeed;

        public GameObject marker;

        /// <summary>
        /// Pixels a single touch must travel from its start point before it counts as a drag, so
        /// small jitter during a tap does not pan.
        /// </summary>
        private readonly float DEAD_TOUCH_DISTANCE = 15.0f;
        private float ZoomSpeed = 0.5f;

        public bool moved;

        private Vector3 _targetPosition;
        private Vector2 _touchStartPoint;

        void Awake()
        {
            moved = false;
        }

        void Update()
        {
            //touch checker
            if (Input.touchCount == 1)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Began)
                {
                    _touchStartPoint = Input.GetTouch(0).position;
                }
            }

            if (Input.touchCount == 1)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Moved &&
                    Vector2.Distance(Input.GetTouch(0).position, _touchStartPoint) > DEAD_TOUCH_DISTANCE)
                {
                    Vector2 touchDeltaPosition = Input.GetTouch(0).deltaPosition;
                    float moveSpeed = GetMovementSpeed();
                    // The camera moves opposite to the finger so the map appears to follow it,
                    // scaled by the height-dependent speed.
                    transform.Translate(-touchDeltaPosition.x*moveSpeed,
                        -touchDeltaPosition.y*moveSpeed, 0);
                    CheckBoundaries();
                    _targetPosition = transform.position;
                    moved = true;
                    // Returning here skips the easing step for this frame, so a drag is not fought
                    // by the Lerp toward the old target.
                    return;
                }
            }

            if (Input.touchCount == 2)
            {
                Touch touchZero = Input.GetTouch(0);
                Touch touchOne = Input.GetTouch(1);
                // Find the position in the previous frame of each touch.
                Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
                Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;
                // Find the magnitude of the vector (the distance) between the touches in each frame.
                float prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;
                float touchDeltaMag = (touchZero.position - touchOne.position).magnitude;
                // Find the difference in the distances between each frame.
                float deltaMagnitudeDiff = prevTouchDeltaMag - touchDeltaMag;
                //check bounds
                transform.Translate(0, 0, -deltaMagnitudeDiff*ZoomSpeed);
                CheckBoundaries();
                _targetPosition = transform.position;
                marker.transform.Rotate(0, 0, deltaMagnitudeDiff*.2f);
                moved = true;
            }
            else if (Vector3.Distance(_targetPosition, transform.position) > .4f)
            {
                transform.position = Vector3.Lerp(transform.position, _targetPosition, Time.deltaTime*5.0f);
                CheckBoundaries();
                marker.transform.Rotate(0, 0, .8f);
            }
        }

        void LateUpdate()
        {
            // Clearing here, after all Update calls of the frame, means scripts that read moved in
            // Update still see true on the frame a drag's touch ends.
            if (Input.touchCount > 0 &&
                Input.GetTouch(0).phase == TouchPhase.Ended)
            {
                moved = false;
            }
        }

        private float GetMovementSpeed()
        {
            // Speed is height times moveSpeedFactor, clamped to the range moveMinSpeed to
            // moveMaxSpeed. For example, y 100 with factor 0.01 gives 1 when 1 lies inside that
            // range.
            return Mathf.Max(moveMinSpeed, Mathf.Min(moveMaxSpeed, transform.position.y*moveSpeedFactor));
        }

        private void CheckBoundaries()
        {
            // Local-space box limits. The y maximum of 181.16 matches the start height
            // MapController uses in ResetViewport.
            transform.localPosition = new Vector3(
                Mathf.Clamp(transform.localPosition.x, -13.0f, 8.0f),
                Mathf.Clamp(transform.localPosition.y, 0.5f, 181.16f),
                Mathf.Clamp(transform.localPosition.z, -8.0f, 8.0f)
            );
        }

        public void FocusPoint(Vector3 target)
        {
            // Only sets the goal: Update moves toward it over later frames unless a drag or pinch
            // overwrites it.
            _targetPosition = target;
        }
    }
}
