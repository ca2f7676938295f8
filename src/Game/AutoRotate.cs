/*
 * Spins its object every frame by the normalized direction times speed, as Euler degrees per
 * second, without waiting for the level to start.
 */
using UnityEngine;

namespace TELVEREN.Game {
    public class AutoRotate : MonoBehaviour {
        [SerializeField] private float speed;
        [SerializeField] private Vector3 direction;

        public float Speed { get {
            return speed;
        } }

        public void SetSpeed(float speed) {
            this.speed = speed;
        }

        private void Update() {
            transform.Rotate(direction.normalized * speed * Time.deltaTime);
        }
    }
}
