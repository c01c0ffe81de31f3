namespace Fish
{
    /// <summary>
    /// What the platform bridge tells of the device: advertising id, unique id, phone type code
    /// (3 Mac, 4 Windows) and MAC address or its substitute; empty where the platform gives none.
    /// </summary>
    public class DeviceInfo
    {
        public string idfa;
        public string uuid;
        public string phoneType;
        public string mac;
    }
}
