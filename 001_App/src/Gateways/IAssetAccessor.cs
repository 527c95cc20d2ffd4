/*
 * Loads an asset of a requested type by path, optionally with a fallback value.
 */
using UniRx.Async;

namespace App.Gateways
{
	public interface IAssetAccessor
	{
		UniTask<T> GetAsset<T>(string destination);
		UniTask<T> GetAsset<T>(string destination, T defaultValue);
	}
}
