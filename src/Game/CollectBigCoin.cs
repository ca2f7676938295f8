using UnityEngine;

namespace TELVEREN.Game {

    /// <summary>
    /// A big coin of the level; the ball reaching it puts its index in the run's cache,
    /// unless the level's record already holds it.
    /// </summary>
    public class CollectBigCoin : MonoBehaviour {
        private int index;

        public void Init(int index) {
            this.index = index;
        }

        private void OnTriggerEnter(Collider other) {
            if (PlayerProperties.GetBigCoinRecord()[index] != '1') {
                PlayerProperties.AddToBigCoinCache(index);
            }
            gameObject.SetActive(false);
        }
    }
}
