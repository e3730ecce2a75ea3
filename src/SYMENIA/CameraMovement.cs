/*
 * Moves a camera rig from keyboard and mouse input whenever Movement is called; there is no Update
 * here, so input is read only on those calls. Input never moves the transforms directly. It
 * changes target position, rotation and zoom values, and the rig and its child camera then ease
 * toward those targets. While a follow target is set, the rig copies its position and all input
 * handling is skipped. Mouse zoom, rotation and drag are also skipped when buildMode is true.
 */
using UnityEngine;

namespace SYMENIA
{
    public class CameraMovement : MonoBehaviour
    {
        /// <summary>
        /// While this is set, the rig's position is copied from it on each call and no input is
        /// read. Escape clears it.
        /// </summary>
        public Transform followTransform;
        private static CameraMovement instance;

        /// <summary>
        /// Child transform whose local position acts as the zoom offset from the rig.
        /// </summary>
        public Transform cameraTransform;

        /// <summary>
        /// Replaced on every movement call by normalSpeed, or by fastSpeed while Shift is held, so
        /// any value set beforehand is overwritten.
        /// </summary>
        public float movementSpeed;
        /// <summary>
        /// Multiplier for the Lerp factor. With movementTime 5 at 60 frames per second, t is about
        /// 0.083, so each frame closes roughly 8% of the gap to the target.
        /// </summary>
        public float movementTime;
        public float normalSpeed;
        public float fastSpeed;
        public float rotationAmount;
        public Vector3 zoomAmount;

        /// <summary>
        /// Targets that input adjusts and that the transforms ease toward in HandleMovementInput.
        /// </summary>
        public Vector3 newPosition;
        public Quaternion newRotation;
        public Vector3 newZoom;
        public Vector3 dragStartPos;
        public Vector3 dragCurrentPos;
        public Vector3 rotateStartPos;
        public Vector3 rotateCurrentPos;

        public Camera gameCamera;

        public float cameraMovementSpeed = 5f;
        private bool isDragging;

        void Start()
        {
            instance = this;
            gameCamera = GetComponent<Camera>();

            // The targets start at the current pose, so the first Lerp does not pull the rig
            // toward the origin.
            newPosition = transform.position;
            newRotation = transform.rotation;
            newZoom = cameraTransform.localPosition;
        }

        public void Movement(bool buildMode)
        {
            if (Input.GetKeyDown(KeyCode.B))
            {
                buildMode = !buildMode;
            }

            if (followTransform != null)
            {
                transform.position = followTransform.position;
            }
            else
            {
                // The keyboard pass also applies the easing. Mouse changes made after it in the
                // same call are eased starting with the next call.
                HandleMovementInput();
                if (!buildMode)
                {
                    HandleMouseInput();
                }
            }

            if (Input.GetKeyDown(KeyCode.Escape))
            {
                // This is checked after the follow branch, so clearing the target takes effect on
                // the next call.
                followTransform = null;
            }
        }

        void HandleMouseInput()
        {
            if (Input.mouseScrollDelta.y != 0)
            {
                // Each scroll notch adds one zoomAmount step. Unlike the R and F keys, scrolling
                // has no z limit.
                newZoom += Input.mouseScrollDelta.y * zoomAmount;
            }

            if (Input.GetMouseButtonDown(2))
            {
                rotateStartPos = Input.mousePosition;
            }

            if (Input.GetMouseButton(2))
            {
                rotateCurrentPos = Input.mousePosition;
                Vector3 diff = rotateStartPos - rotateCurrentPos;
                // The start point is reset to the current point on every frame, so rotation is
                // applied in steps between frames. Dragging 50 pixels right gives diff.x -50,
                // which adds 10 degrees of yaw.
                rotateStartPos = rotateCurrentPos;
                newRotation *= Quaternion.Euler(Vector3.up * (-diff.x / 5f));
            }

            if (Input.GetMouseButtonDown(0))
            {
                // The drag is measured on the horizontal plane at y 0, using the world point under
                // the cursor.
                Plane plane = new Plane(Vector3.up, Vector3.zero);
                Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

                if (plane.Raycast(ray, out float entry))
                {
                    dragStartPos = ray.GetPoint(entry);
                    isDragging = true;
                }
            }

            if (Input.GetMouseButton(0) && isDragging)
            {
                Plane plane = new Plane(Vector3.up, Vector3.zero);
                Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

                if (plane.Raycast(ray, out float entry))
                {
                    dragCurrentPos = ray.GetPoint(entry);
                    // Moving by start minus current keeps the grabbed ground point under the
                    // cursor. For example, if the start is (0,0,0) and the cursor now hits
                    // (2,0,0), the target shifts by -2 on x.
                    newPosition = transform.position + dragStartPos - dragCurrentPos;
                }

            }
            else
            {
                // Releasing the left button ends the drag, so a new press is needed to start
                // another.
                isDragging = false;
            }
        }

        void HandleMovementInput()
        {
            if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
            {
                movementSpeed = fastSpeed;
            }
            else
            {
                movementSpeed = normalSpeed;
            }
            
            if (Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.UpArrow))
            {
                // Each held key adds one speed step per call, with no deltaTime, so the distance
                // travelled depends on how often Movement runs.
                newPosition += (transform.forward * movementSpeed);
            }
            if (Input.GetKey(KeyCode.S) || Input.GetKey(KeyCode.DownArrow))
            {
                newPosition -= (transform.forward * movementSpeed);
            }
            if (Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.RightArrow))
            {
                newPosition += (transform.right * movementSpeed);
            }
            if (Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.LeftArrow))
            {
                newPosition -= (transform.right * movementSpeed);
            }

            if (Input.GetKey(KeyCode.Q))
            {
                // If Q and E are both held, Q wins because of the else branch.
                newRotation *= Quaternion.Euler(Vector3.up * rotationAmount);
            }
            else if (Input.GetKey(KeyCode.E))
            {
                newRotation *= Quaternion.Euler(Vector3.up * -rotationAmount);
            }

            // The limits test the eased current z, not the target. The target can therefore keep
            // growing while the camera is still catching up, and stops growing only once the
            // camera passes 7 or 5.
            if (Input.GetKey(KeyCode.R) && cameraTransform.localPosition.z < 7)
            {
                newZoom += zoomAmount;
            }
            else if (Input.GetKey(KeyCode.F) && cameraTransform.localPosition.z > 5)
            {
                newZoom -= zoomAmount;
            }
            // Apply movement
            transform.position = Vector3.Lerp(transform.position, newPosition, Time.deltaTime * movementTime);
            // Lerp clamps its factor to 1, so a very large movementTime or frame time snaps the
            // rig straight to the target.
            transform.rotation = Quaternion.Lerp(transform.rotation, newRotation, Time.deltaTime * movementTime);
            cameraTransform.localPosition = Vector3.Lerp(cameraTransform.localPosition, newZoom, Time.deltaTime * movementTime);
        }

        /// <summary>
        /// Lets other code stop a drag in progress. The held left button then moves nothing until a
        /// fresh press starts a new drag.
        /// </summary>
        public void CancelDrag()
        {
            isDragging = false;
            dragStartPos = Vector3.zero;
            dragCurrentPos = Vector3.zero;
        }
    }
}
