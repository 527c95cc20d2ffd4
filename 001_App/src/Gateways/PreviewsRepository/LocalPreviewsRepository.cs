/*
 * Caches preview textures locally. Save writes a texture as a PNG file, Has checks that the file
 * exists, and Get loads it back as a texture.
 */
using System;
using Domain;
using Domain.Contracts;
using UniRx.Async;
using UnityEngine;
using UnityEngine.Networking;
using Zenject;
using Logger = Utils.Logger;


namespace App.Gateways.PreviewsRepository
{
	public class LocalPreviewsRepository
		: ILocalPreviewImageRepository
		, IRemotePreviewImageRepository
	{

		[Inject]
		private Server.Api api;

		[Inject]
		private IPersistencePathsEvaluator evaluator;

		public async UniTask<Texture2D> Get(string previewName)
		{
			
			// Get needs the path in URI form for UnityWebRequest, while Has and Save use the plain
			// file path for the same name.
			var uri = evaluator.EvalForUwrLocal(previewName);

			using var uwr = UnityWebRequestTexture.GetTexture(uri);
			await uwr.SendWebRequest();

			return DownloadHandlerTexture.GetContent(uwr);
		}

		public bool Has(string previewName)
		{
			return System.IO.File.Exists(
				evaluator.EvalForFile(previewName)
			);
		}
		
		public void Save(string previewName, Texture2D texture)
		{
			var bytes = texture.EncodeToPNG();
			var path = evaluator.EvalForFile(previewName);
			
			var dir = System.IO.Path.GetDirectoryName(path);
			if (!System.IO.Directory.Exists(dir))
			{
				System.IO.Directory.CreateDirectory(dir);
			}

			System.IO.File.WriteAllBytes(
				path, 
				bytes
			);
		}
	}
}
