// Stand-in for UnityEngine.SystemInfo: the device's unique identifier, made once and kept in the
// data folder, so each data folder is one device.
using System;
using System.IO;

namespace UnityEngine
{
    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier
        {
            get
            {
                string path = Path.Combine(Application.persistentDataPath, "device_unique_identifier");
                if (!File.Exists(path))
                {
                    File.WriteAllText(path, Guid.NewGuid().ToString("N"));
                }
                return File.ReadAllText(path).Trim();
            }
        }
    }
}
