/*
 * Adds synchronous existence checks and saves of named preview textures to the asynchronous
 * preview read.
 */
using UnityEngine;

namespace Domain.Contracts
{
	public interface ILocalPreviewImageRepository : IRemotePreviewImageRepository
	{
		bool Has( string previewName );
		void Save( string previewName, Texture2D texture );
	}
}
