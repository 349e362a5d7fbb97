/*
 * Pans and zooms a perspective camera by touch: one moving finger not over UI pans it in the world
 * XZ plane, and two fingers pinch to change the field of view. Pan speed is field of view over
 * screen DPI, recomputed after each zoom, and position is clamped to a fixed rectangle after each
 * pan or zoom.
 */
using UnityEngine;

namespace mercApp.town
{
    public class CameraController : MonoBehaviour
    {
        private Camera _camera;
        private float speed = 0.1f;
        private float _perspectiveZoomSpeed = 0.02f;

        void Awake()
        {
            _camera = GetComponent<Camera>();
            // Sets speed from the starting field of view, replacing the initial 0.1.
            UpdateMovementSpeed();
        }

        // Update is called once per frame
        void Update ()
        {
            // Movement mode
            if (Input.touchCount == 1 && Input.GetTouch(0).phase == TouchPhase.Moved && !mercApp.core.Utilities.IsPointerOverUIObject())
            {
                Vector2 touchDelta = Input.GetTouch(0).deltaPosition;
                this.transform.Translate(touchDelta.x * speed, 0, touchDelta.y * speed, Space.World);
                CheckBoundaries();
            }

            // Zoom mode
            if (Input.touchCount == 2)
			{
				Touch touchZero = Input.GetTouch (0);
				Touch touchOne = Input.GetTouch (1);

				Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
				Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;

				float prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude; //distance between touches on last frame
				float touchDeltaMag = (touchZero.position - touchOne.position).magnitude; //distance between touches on this frame

				float deltaMagnitudeDiff = prevTouchDeltaMag - touchDeltaMag;

                // Pinching in gives a positive difference and widens the view: fingers going from
                // 300 to 250 pixels apart add 50 * 0.02 = 1 degree.
                _camera.fieldOfView += deltaMagnitudeDiff * _perspectiveZoomSpeed;

                _camera.fieldOfView = Mathf.Clamp(_camera.fieldOfView, 15f, 25f);

                UpdateMovementSpeed();
                CheckBoundaries();
            }
        }

        void UpdateMovementSpeed()
        {
            // A wider view pans faster per pixel: at 20 degrees and 400 dpi, speed is 0.05.
            speed = _camera.fieldOfView / Screen.dpi;
        }

        void CheckBoundaries()
        {
            transform.position = new Vector3(
                Mathf.Clamp(transform.position.x, -40f, -17f),
                transform.position.y,
                Mathf.Clamp(transform.position.z, 27f, 49f)
            );
        }
    }
}
