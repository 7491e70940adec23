/*
 * Holds network jitter settings behind a static Settings property that creates a default instance
 * on first read. LSNetworkSettingsSaver replaces that shared instance with its own saved object
 * when applied.
 */
using System;
namespace Lockstep {
    [Serializable]
    public class LSNetworkSettings {
        private static LSNetworkSettings _settings;

        public JitterSettings JitterSettings = new JitterSettings(2f, 0.1f, 0.004f);

        public static LSNetworkSettings Settings {
            get {
                // Assigning null makes the next read create a fresh default instance.
                return LSNetworkSettings._settings ?? (LSNetworkSettings._settings = new LSNetworkSettings());
            }
            set {
                LSNetworkSettings._settings = value;
            }
        }

        public LSNetworkSettings() {
        }
    }

    [Serializable]
    public struct JitterSettings {
        public float JitterCompensation;

        public float JitterSensitivity;

        public float JitterDegrade;

        public JitterSettings(float compensation, float sensitivity, float degrade) {
            this.JitterCompensation = compensation;
            this.JitterSensitivity = sensitivity;
            this.JitterDegrade = degrade;
        }
    }

    public class LSNetworkSettingsSaver : EnvironmentSaver {
        public LSNetworkSettings SavedSettings = new LSNetworkSettings();

        protected override void OnApply() {
            // The saver's own object becomes the shared settings, so later edits to SavedSettings
            // show through Settings.
            LSNetworkSettings.Settings = this.SavedSettings;
        }
    }
}
