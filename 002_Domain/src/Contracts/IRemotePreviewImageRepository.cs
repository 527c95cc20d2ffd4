/*
 * Contract that asynchronously loads a named preview image as a Unity Texture2D.
 */
using UnityEngine;
using UniRx.Async;

namespace Domain.Contracts
{
	public interface IRemotePreviewImageRepository
	{
		UniTask<Texture2D> Get( string previewName );
	}
}
