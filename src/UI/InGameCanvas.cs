using UnityEngine;

namespace TELVEREN.UI {
    public class InGameCanvas : MonoBehaviour {
        [SerializeField] private ConfirmWindow confirmWindow;

        public static ConfirmWindow ConfirmWindow { get; private set; }

        private void Awake() {
            ConfirmWindow = confirmWindow;
        }
    }
}
