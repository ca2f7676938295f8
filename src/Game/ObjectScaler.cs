/*
 * Animates local scale toward a requested target at a fixed rate of 1.9 per second on every axis.
 */
using UnityEngine;

namespace TELVEREN.Game {
    public class ObjectScaler : MonoBehaviour {
        private bool isScaling;
        private Vector3 targetScale;
        private Vector3 rate = new Vector3(1.9f, 1.9f, 1.9f);

        public void ScaleTo(Vector3 targetScale) {
            isScaling = true;
            this.targetScale = targetScale;
        }

        /// <summary>
        /// Uses unscaled time, so scaling still runs while Time.timeScale is zero.
        /// </summary>
        private void Update() {
            if (!isScaling) {
                return;
            }

            if ((targetScale - transform.localScale).magnitude < rate.magnitude * Time.unscaledDeltaTime) {
                transform.localScale = targetScale;
                isScaling = false;
                return;
            }

            Vector3 velocity;
            // Grows or shrinks all axes together, choosing the direction by comparing overall
            // vector magnitudes. It snaps to the target once the remaining difference is under one
            // frame's step.
            if (targetScale.magnitude > transform.localScale.magnitude) {
                velocity = rate;
            }
            else {
                velocity = -rate;
            }

            transform.localScale += velocity * Time.unscaledDeltaTime;
        }
    }
}
