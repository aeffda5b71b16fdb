using System;
using System.IO;
using UnityEngine;

namespace Cute
{
    /// <summary>
    /// 端末情報
    /// Answers the device queries from the machine the player runs on.
    /// </summary>
    public class DeviceManager : MonoBehaviour, IManager
    {
        void Awake()
        {
            Toolbox.DeviceManager = this;
        }

        public string GetModelName()
        {
            return Environment.MachineName;
        }

        public string GetDeviceName()
        {
            return Environment.MachineName;
        }

        public RuntimePlatform GetPlatform()
        {
            return Application.platform;
        }

        public string GetOsVersion()
        {
            return Environment.OSVersion.VersionString;
        }

        public string GetAppVersionName()
        {
            return Application.version;
        }

        public string GetDeviceUniqueIdentifier()
        {
            const string machineId = "/etc/machine-id";
            return File.Exists(machineId) ? File.ReadAllText(machineId).Trim() : Environment.MachineName;
        }

        /// <summary>
        /// A desktop machine has no mobile carrier.
        /// </summary>
        public string GetCarrier()
        {
            return string.Empty;
        }

        /// <summary>
        /// The player is not a signed package, so there is no signature.
        /// </summary>
        public string getSignature()
        {
            return string.Empty;
        }

        public bool isRootUser()
        {
            return Environment.IsPrivilegedProcess;
        }

        /// <summary>
        /// The player runs on the machine itself, not in a device emulator.
        /// </summary>
        public bool isEmulator()
        {
            return false;
        }
    }
}
