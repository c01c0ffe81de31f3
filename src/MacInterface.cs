/*
 * Fills the base deviceInfo, using Utils.GetDeviceUUID for both uuid and mac, and setting
 * phoneType to "3".
 */
using System.Security.Cryptography;
using UnityEngine;

namespace Fish
{
	public class MacInterface : SDKInterface
    {		
		public MacInterface(){
			deviceInfo = new DeviceInfo();
			deviceInfo.idfa = "";
			deviceInfo.uuid = Utils.GetDeviceUUID();
			deviceInfo.phoneType = "3";
			deviceInfo.mac = Utils.GetDeviceUUID();
		}
    }

}
