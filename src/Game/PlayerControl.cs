/*
 * Turns a single touch into sideways ball movement through a HorizontalMove. Start disables
 * multi-touch and mouse simulation and selects MethodTwo. While the level runs, each Update
 * dispatches on the current method. MethodTwo nudges the ball by scaled finger motion and switches
 * to MethodOne once the finger's world point comes within the switch distance of the ball. After
 * that, MethodOne sends the ball straight to the finger's X.
 */
using UnityEngine;

namespace TELVEREN.Game {
    public class PlayerControl : MonoBehaviour {
        public enum ControlMethods {
            MethodOne = 998,
            MethodTwo = 997
        }

        [SerializeField] private Camera myCamera;
        [SerializeField] private HorizontalMove horizontalMove;

        [SerializeField] private float editorMapDist;
        [SerializeField] private float mobileMapDist;
        [SerializeField] private float editorSensitivity;
        [SerializeField] private float mobileSensitivity;
        [SerializeField] private float minEditorSens;
        [SerializeField] private float minMobileSens;
        [SerializeField] private float editorSwitchDist;
        [SerializeField] private float mobileSwitchDist;

        private ControlMethods method;

        /// <summary>
        /// These getters, with the setters below, expose the mobile tuning values so they can be
        /// read and changed at run time.
        /// </summary>
        public float MobileMapDist { get {
            return mobileMapDist;
        } }

        public float MobileSensitivity { get {
            return mobileSensitivity;
        } }

        public float MinMobileSens { get {
            return minMobileSens;
        } }

        public float MobileSwitchDist { get {
            return mobileSwitchDist;
        } }

        public void SetMapDist(float value) {
            mobileMapDist = value;
        }

        public void SetSwitchDist(float value) {
            mobileSwitchDist = value;
        }

        public void SetSensitivity(float value) {
            mobileSensitivity = value;
        }

        public void SetMinSens(float value) {
            minMobileSens = value;
        }

        public void SetControlMethod(ControlMethods method) {
            this.method = method;
        }

        private void Start() {
            Input.multiTouchEnabled = false;
            Input.simulateMouseWithTouches = false;

            SetControlMethod(ControlMethods.MethodTwo);
        }

        private void Update() {
            if (!GameLevel.I.Started) {
                return;
            }

            ControlMethodUpdate();
        }

        private void ControlMethodUpdate() {
            switch (method) {
                case ControlMethods.MethodOne:
                // Any value other than the two named methods falls back to MethodOne.
                default:
                    ControlMethodOneUpdate();
                    break;

                case ControlMethods.MethodTwo:
                    ControlMethodTwoUpdate();
                    break;
            }
        }

        private bool IsStartingInput() {
            return Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began;
        }

        /// <summary>
        /// Only frames where touch 0 is in the Moved phase count, so a stationary or just-begun
        /// touch moves nothing.
        /// </summary>
        private bool IsInputting() {
            return Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Moved;
        }

        private float GetSwitchDist() {
            return mobileSwitchDist;
        }

        private float GetInputDeltaX() {
            // The touch's sideways move in pixels is divided by dpi/400, so at 800 dpi a swipe counts
            // half as much as at 400; an unknown dpi (0) counts as 400.
            return (Input.GetTouch(0).deltaPosition.x / (Screen.dpi > 0 ? Screen.dpi / (400.0f) : 1.0f));
        }

        private Vector3 GetInputPosition() {
            Touch touch = Input.GetTouch(0);
            var touchPos = touch.position;
            return new Vector3(touchPos.x, touchPos.y);
        }

        private Vector3 GetWorldPointFromInput() {
            Vector3 point = GetInputPosition();

            // ScreenToWorldPoint takes z as the distance in front of the camera, so mobileMapDist
            // sets the depth at which the touch meets the world.
            point.z = mobileMapDist;

            return myCamera.ScreenToWorldPoint(point);
        }

        private void ControlMethodOneUpdate() {
            if (!IsInputting()) {
                return;
            }
            Vector3 point = GetWorldPointFromInput();
            horizontalMove.MoveToX(point.x);
        }

        /// <summary>
        /// Sensitivity depends on which side of the ball the finger is. A swipe further toward that
        /// side gets mobileSensitivity, and a swipe back toward the ball gets minMobileSens. For
        /// example, with the finger left of the ball, a deltaX of -10 and a sensitivity of 0.05
        /// shift the target by -0.5, while a deltaX of +10 with a minimum of 0.01 shifts it by
        /// +0.1.
        /// </summary>
        private void ControlMethodTwoUpdate() {
            if (!IsInputting()) {
                return;
            }

            Vector3 point = GetWorldPointFromInput();
            float deltaX = GetInputDeltaX();

            float appliedSens = 0.0f;

            float minSens = minMobileSens;
            float sensitivity = mobileSensitivity;

            Transform ball = GameLevel.Ball;
            if (point.x < ball.position.x) {
                if (deltaX < 0) {
                    appliedSens = sensitivity;
                }
                else {
                    appliedSens = minSens;
                }
            }
            else {
                if (deltaX < 0) {
                    appliedSens = minSens;
                }
                else {
                    appliedSens = sensitivity;
                }
            }

            horizontalMove.MoveXDistance(deltaX * appliedSens);

            // Once the finger's world X is within the switch distance of the ball, control hands
            // over to absolute positioning.
            if (Mathf.Abs(point.x - ball.position.x) < GetSwitchDist()) {
                SetControlMethod(ControlMethods.MethodOne);
            }
        }
    }
}
