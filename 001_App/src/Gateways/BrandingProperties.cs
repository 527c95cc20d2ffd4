/*
 * Holds the quaternion used to rotate the lobby cubemap.
 */
using Core.Utils.TourMetaDataDeserializing;

namespace App.Gateways
{
	public class BrandingProperties
	{
		public JsonTourMetaData.VelvovexQuaternion LobbyCubemapQuaternion { get; set; }
	}
}
