using UnityEngine;

namespace TELVEREN.Game {
    public class FadeObjectInOut : MonoBehaviour {
    }
}
