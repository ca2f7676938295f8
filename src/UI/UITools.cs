using System;
using UnityEngine;

namespace TELVEREN.UI {
    public static class UITools {
        public enum DeviceTypes {
            Phone,
            Tablet
        }

        // A screen diagonal of 7 inches or more counts as a tablet.
        public static DeviceTypes GetDeviceType() {
            float width = Screen.width / Screen.dpi;
            float height = Screen.height / Screen.dpi;
            if (Math.Sqrt(width * width + height * height) >= 7.0) {
                return DeviceTypes.Tablet;
            }
            return DeviceTypes.Phone;
        }
    }
}
