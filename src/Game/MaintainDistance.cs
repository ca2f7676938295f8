/*
 * Keeps this object at fixed Y and Z offsets from the ball, measured at Start. It can optionally
 * copy the ball's X, with no offset.
 */
using UnityEngine;

namespace TELVEREN.Game {
    public class MaintainDistance : MonoBehaviour {
        [SerializeField] private bool maintainX;
        [SerializeField] private bool maintainY;
        [SerializeField] private bool maintainZ = true;

        private float deltaY;
        private float deltaZ;

        private void Start() {
            deltaY = transform.position.y - GameLevel.Ball.position.y;
            deltaZ = transform.position.z - GameLevel.Ball.position.z;
        }

        /// <summary>
        /// Runs in LateUpdate so it reads the ball's position after this frame's Update calls have
        /// moved it.
        /// </summary>
        private void LateUpdate() {
            Vector3 pos = transform.position;
            if (maintainX) {
                pos.x = GameLevel.Ball.position.x;
            }

            if (maintainY) {
                pos.y = GameLevel.Ball.position.y + deltaY;
            }

            if (maintainZ) {
                pos.z = GameLevel.Ball.position.z + deltaZ;
            }

            transform.position = pos;
        }
    }
}
