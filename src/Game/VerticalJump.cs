/*
 * Lifts the ball along a parabola over a stretch of forward Z travel. PerformJump freezes physics,
 * computes the arc's centre and duration, and schedules StopJump. Each Update sets the ball's
 * height from its Z distance to that centre. StopJump puts the ball back at its starting Y and
 * hands it back to physics. OnJump reports true at the start and false at the end.
 */
using System;
using TELVEREN.Foundation;
using UnityEngine;

namespace TELVEREN.Game {
    public class VerticalJump : MonoBehaviour {
        [SerializeField] private AutoMove autoMove;

        private bool isJumping;
        public bool IsJumping { get {
            return isJumping;
        } }

        private float steepness;
        private float height;

        private float originZ;
        private float originalY;

        public Action<bool> OnJump;

        public void PerformJump(float steepness, float height) {
            if (isJumping) {
                Log.Trace("The ball is already jumping.");
                return;
            }
            Rigidbody rigidbody = GameLevel.BallRigidbody;

            rigidbody.useGravity = false;
            rigidbody.isKinematic = true;

            isJumping = true;

            this.steepness = steepness;
            this.height = height;

            // b is added to the ball's Z to place the arc's centre, and the jump lasts as long as
            // AutoMove's speed takes to cover 2b. For example, a b of 3 at a speed of 6 gives one
            // second.
            float a, b;
            QuadraticUtils.Formula(steepness, 0, height, out a, out b);
            originZ = GameLevel.Ball.position.z + b;
            float time = b * 2 / autoMove.Speed;

            // StopJump is invoked by name, so renaming it breaks the timer without a compile
            // error.
            Invoke("StopJump", time);

            Log.Trace("Starting jump.");

            if (OnJump != null) {
                OnJump(true);
            }
        }

        public void CancelJump() {
            CancelInvoke();
        }

        private void StopJump() {
            Log.Trace("Finish jump.");

            if (OnJump != null) {
                OnJump(false);
            }

            Transform ball = GameLevel.Ball;
            isJumping = false;
            Vector3 pos = ball.position;
            // Restores the Y captured at Start, not the Y the ball had when the jump began.
            pos.y = originalY;
            ball.position = pos;

            Rigidbody rigidbody = GameLevel.BallRigidbody;
            rigidbody.useGravity = true;
            rigidbody.isKinematic = false;
        }

        private void Start() {
            originalY = GameLevel.Ball.position.y;
        }

        private void Update() {
            if (!isJumping) {
                return;
            }
            Transform ball = GameLevel.Ball;
            float dist = ball.position.z - originZ;
            float deltaY = QuadraticUtils.CalcY(steepness, 0, height, dist);
            Vector3 pos = ball.position;
            pos.y = originalY + deltaY;
            ball.position = pos;
        }
    }
}
