/*
 * Reports whether Unity's XR settings see an active XR device.
 */
using UnityEngine.XR;

namespace App.Gateways
{
	public class HasHeadsetRepository
	{
		public bool Has => XRSettings.isDeviceActive;
	}
}
