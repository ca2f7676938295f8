/*
 * Activates the tablet canvas on tablets and the phone canvas on any other device type. The choice
 * is made once, in Awake, so only one layout is active at start.
 */
using UnityEngine;

namespace TELVEREN.UI {
    public class CanvasSwitcher : MonoBehaviour {
        [SerializeField] private GameObject canvasPhone;
        [SerializeField] private GameObject canvasTablet;

        private void Awake() {
            UITools.DeviceTypes deviceType = UITools.GetDeviceType();
            if (deviceType == UITools.DeviceTypes.Tablet) {
                canvasTablet.SetActive(true);
                canvasPhone.SetActive(false);
                return;
            }

            canvasTablet.SetActive(false);
            canvasPhone.SetActive(true);
        }
    }
}
