/*
 * Tints an image by mapping position.x across a row of colors, where 0 gives the first color and 1
 * gives the last.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TELVEREN.UI {
    public class ColorLerp : MonoBehaviour {
        [SerializeField] private Color[] colors;
        [SerializeField] private Image targetSprite;

        private float interval;
        private int largestIdx;

        private void Start() {
            targetSprite.color = colors[0];
            // interval is the X width between neighbouring colors.
            interval = 1.0f / (colors.Length - 1);
            largestIdx = colors.Length - 1;
        }

        public void LerpColor(Vector2 position) {
            float posX = position.x;

            // With three colors, interval is 0.5, so an x of 0.75 gives idx 1, idx2 2 and an over
            // of 0.5, halfway between colors[1] and colors[2]. Color.Lerp clamps over to the range
            // 0 to 1.
            float idxFloat = posX / interval;
            int idx = Mathf.FloorToInt(idxFloat);
            if (idx < 0) {
                idx = 0;
            }
            if (idx > largestIdx) {
                idx = largestIdx;
            }

            int idx2 = Mathf.CeilToInt(idxFloat);
            // Clamped so x past 1 or below 0 does not read outside the colors.
            if (idx2 > largestIdx) {
                idx2 = largestIdx;
            }
            if (idx2 < 0) {
                idx2 = 0;
            }

            Color color = colors[idx];
            Color color2 = colors[idx2];
            float last = interval * idx;
            float over = (posX - last) / interval;

            Color result = Color.Lerp(color, color2, over);
            targetSprite.color = result;
        }
    }
}
