using System.Collections;
using UnityEngine;

namespace TELVEREN.Foundation {

    public static class UnityTools {

        // Waits in real time, so it also ends while timeScale is 0.
        public static IEnumerator WaitForSeconds(float seconds) {
            float end = Time.realtimeSinceStartup + seconds;
            while (Time.realtimeSinceStartup < end) {
                yield return null;
            }
        }
    }
}
