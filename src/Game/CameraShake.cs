using UnityEngine;

namespace TELVEREN.Game {
    public class CameraShake : MonoBehaviour {
    }
}
