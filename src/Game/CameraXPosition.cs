/*
 * Makes the camera trail the ball sideways in local X. Start records both starting X values, so
 * GameLevel.Ball must exist by then. Each Update, FindTargetX picks a new target only after the
 * ball has moved at least minMovement since the last accepted position. MoveCamera then slides the
 * camera toward that target at moveSpeed until it arrives.
 */
using UnityEngine;

namespace TELVEREN.Game {
    public class CameraXPosition : MonoBehaviour {
        [SerializeField] private float midpointX;
        [SerializeField] private float cameraXRange;
        [SerializeField] private float minMovement;
        [SerializeField] private float moveScale;
        [SerializeField] private float moveSpeed;

        private float ballStartX;
        private float cameraStartX;
        private float lastPosX;

        private float targetX;
        private bool isMovingToTarget;

        public void SetMidpointX(float value) {
            midpointX = value;
        }

        private void Start() {
            cameraStartX = transform.localPosition.x;
            Transform ball = GameLevel.Ball;
            ballStartX = ball.localPosition.x;
            lastPosX = ball.localPosition.x;
        }

        private void Update() {
            FindTargetX();
            MoveCamera();
        }

        private float GenerateLeftXLimit() {
            return midpointX - cameraXRange;
        }

        private float GenerateRightXLimit() {
            return midpointX + cameraXRange;
        }

        /// <summary>
        /// The target is the camera's start X plus the ball's offset from its own start times
        /// moveScale, clamped to midpointX ± cameraXRange. For example, a start of 0, a ball offset
        /// of 4 and a scale of 0.5 give 2, which a midpoint of 0 and a range of 1.5 clamp to 1.5.
        /// </summary>
        private void FindTargetX() {
            if (!HasSurpassedMinMovement()) {
                return;
            }

            float x = GameLevel.Ball.localPosition.x;
            float moveDist = x - ballStartX;
            x = cameraStartX + moveDist * moveScale;

            float leftLimit = GenerateLeftXLimit();

            if (x < leftLimit) { 
                x = leftLimit;
            }

            float rightLimit = GenerateRightXLimit();
            if (x > rightLimit) {
                x = rightLimit;
            }

            targetX = x;
            isMovingToTarget = true;
        }

        private void MoveCamera() {
            if (!isMovingToTarget) {
                return;
            }

            Vector3 localPos = transform.localPosition;

            float dist = Mathf.Abs(targetX - localPos.x);
            float travelDist = moveSpeed * Time.deltaTime;

            // Snaps when this frame's step would overshoot, so the camera does not oscillate
            // around the target.
            if (travelDist > dist) {
                localPos.x = targetX;
                transform.localPosition = localPos;

                isMovingToTarget = false;
            }
            else {
                Vector3 dir = Vector3.left;

                if (targetX > localPos.x) {
                    dir = Vector3.right;
                }

                transform.localPosition += dir * Time.deltaTime * moveSpeed;
            }
        }

        /// <summary>
        /// lastPosX only advances when the threshold is crossed, so slow drift accumulates until it
        /// adds up to minMovement.
        /// </summary>
        private bool HasSurpassedMinMovement() {
            Transform ball = GameLevel.Ball;

            float dist = ball.localPosition.x - lastPosX;

            if (Mathf.Abs(dist) < minMovement) {
                return false;
            }
            lastPosX = ball.localPosition.x;
            return true;
        }
    }
}
