/*
 * Slides its object's local position along the normalized direction at a set speed each frame, but
 * only once the level has started. StartAutoMove and EndAutoMove toggle the component, so a
 * disabled one skips Update entirely.
 */
using UnityEngine;

namespace TELVEREN.Game {
    public class AutoMove : MonoBehaviour {
        [SerializeField] private float speed;
        [SerializeField] private Vector3 direction;

        public float Speed { get {
            return speed;
        } }

        public void SetDirection(Vector3 dir) {
            direction = dir;
        }

        public void SetSpeed(float speed) {
            this.speed = speed;
        }

        public void StartAutoMove() {
            enabled = true;
        }

        public void EndAutoMove() {
            enabled = false;
        }

        private void Update() {
            if (!GameLevel.I.Started) {
                return;
            }
            transform.localPosition += direction.normalized * speed * Time.deltaTime;
        }
    }
}
