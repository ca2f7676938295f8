using UnityEngine;

namespace TELVEREN.Game {
    public class ClientInit : MonoBehaviour {
        // Use this for initialization
        void Start() {
            // timeScale persists across scene loads, so it is reset here in case a previous scene
            // paused time.
            Time.timeScale = 1;
        }
    }

}
