/*
 * A server content entry: a file URL and its size in bytes.
 */
namespace App.Gateways.Server.Entities
{
	public struct ContentItem
	{
		public string Url;
		public int Size; // bytes
	}
}
