/*
 * Steers the ball, not this object, in world space along rightDir at speed toward a target X,
 * stopping exactly on that target. Start seeds the target with the ball's current X. MoveToX and
 * MoveXDistance set a new target and restart movement.
 */
using UnityEngine;
using TELVEREN.Foundation;

namespace TELVEREN.Game {
    public class HorizontalMove : MonoBehaviour {
        [SerializeField] private Vector3 rightDir;
        [SerializeField] private float speed;

        private bool isMoving;
        private float targetX;

        public bool IsMoving { get {
            return isMoving;
        } }

        public float TargetX { get {
            return targetX;
        } }

        public void MoveToX(float x) {
            targetX = x;
            StartMoving();
        }

        /// <summary>
        /// Adds to the pending target rather than to the ball's current X, so repeated calls during
        /// one move accumulate.
        /// </summary>
        public void MoveXDistance(float dist) {
            targetX += dist;
            StartMoving();
        }

        private void StartMoving() {
            isMoving = true;
        }

        private void Start() {
            isMoving = false;
            targetX = GameLevel.Ball.position.x;
        }

        private void Update() {
            if (!isMoving) {
                return;
            }

            Transform ball = GameLevel.Ball;
            Vector3 pos = ball.position;
            float ballX = pos.x;

            float moveDist = targetX - ballX;

            // This is the per-frame step. The overshoot checks compare only its x part, though the
            // whole vector is applied. For example, with the ball at 1, a target of 1.2 and a step
            // of 0.3, 1.3 passes 1.2, so the ball snaps to 1.2.
            Vector3 dir = rightDir.normalized * Time.deltaTime * speed;
            if (moveDist < 0) {
                if (ballX - dir.x < targetX) {
                    pos.x = targetX;
                    ball.position = pos;

                    isMoving = false;
                    return;
                }
                ball.position -= dir;
            }
            else {
                if (ballX + dir.x > targetX) {
                    pos.x = targetX;
                    ball.position = pos;

                    isMoving = false;
                    return;
                }
                ball.position += dir;
            }
        }
    }
}
