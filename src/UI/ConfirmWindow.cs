/*
 * Shows a message in the confirmation window of the current scene: the main menu's window when the
 * active scene is named MainMenu, otherwise the in-game canvas's. The static StartConfirm picks
 * the window, and _StartConfirm activates it and sets its text.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

using TELVEREN.Foundation;

namespace TELVEREN.UI {
    public class ConfirmWindow : MonoBehaviour {
        [SerializeField] private Text message;

        public static void StartConfirm(string message) {
            ConfirmWindow window = null;

            if (SceneManager.GetActiveScene().name == "MainMenu") {
                window = MainMenuUI.ConfirmWindow;
            }
            else {
                window = InGameCanvas.ConfirmWindow;
            }

            window._StartConfirm(message);
        }

        private void _StartConfirm(string message) {
            gameObject.SetActive(true);
            this.message.text = message;
        }
    }
}
