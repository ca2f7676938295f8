/*
 * Plays the Jump animation when the ball's jump starts and Move when it ends. It subscribes to
 * VerticalJump.OnJump at Start and unsubscribes on destroy.
 */
using UnityEngine;

namespace TELVEREN.Game {
    public class SidekickControl : MonoBehaviour {
        [SerializeField] private Animator anim;

        private void Start() {
            GameLevel.VerticalJump.OnJump += HandleOnJump;
        }

        private void OnDestroy() {
            GameLevel.VerticalJump.OnJump -= HandleOnJump;
        }

        private void HandleOnJump(bool start) {
            if (start) {
                anim.Play("Jump");
            }
            else {
                anim.Play("Move");
            }
        }
    }
}
