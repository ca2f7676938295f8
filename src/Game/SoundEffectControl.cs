using UnityEngine;

namespace TELVEREN.Game {
    public class SoundEffectControl : MonoBehaviour {
    }
}
