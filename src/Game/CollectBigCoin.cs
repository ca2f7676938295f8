using UnityEngine;

namespace TELVEREN.Game {

    /// <summary>
    /// A big coin of the level; the ball reaching it puts its index in the run's cache.
    /// </summary>
    public class CollectBigCoin : MonoBehaviour {
        private int index;

        public void Init(int index) {
            this.index = index;
        }

        private void OnTriggerEnter(Collider other) {
            PlayerProperties.AddToBigCoinCache(index);
            gameObject.SetActive(false);
        }
    }
}
