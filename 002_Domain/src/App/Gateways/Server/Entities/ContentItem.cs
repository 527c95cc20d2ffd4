/*
 * Holds a content item's size and URL as two public mutable fields.
 */
namespace App.Gateways.Server.Entities
{
    public struct ContentItem
    {
        public int Size;
        public string Url;
    }
}
