/*
 * Loads an asset through UnityWebRequest from a path produced by the injected mapping function.
 * The requested type decides the result: a configured Texture2D, or the response bytes decoded as
 * UTF-8 text.
 */
using UniRx.Async;
using UnityEngine.Networking;
using UnityEngine;
using System;
using System.Text;

namespace App.Gateways.AssetAccessors
{
  public class AssetAccessor : Gateways.IAssetAccessor
  {
    private readonly Func<string, string> shortToFullPath;

    public AssetAccessor(Func<string, string> shortToFullPath)
    {
      this.shortToFullPath = shortToFullPath;
    }

    public async UniTask<T> GetAsset<T>(string destination)
    {
      var path = shortToFullPath(destination);

      if (typeof(T) == typeof(Texture2D))
      {
        // Textures come back with clamped wrapping, bilinear filtering and anisotropic level 1.
        using var uwr = UnityWebRequestTexture.GetTexture(path);
        await uwr.SendWebRequest();
        ThrowIfUwrError(uwr);

        var texture = DownloadHandlerTexture.GetContent(uwr);
        texture.anisoLevel = 1;
        texture.wrapMode = TextureWrapMode.Clamp;
        texture.filterMode = FilterMode.Bilinear;

        return (T) (object) texture;
      }

      if (typeof(T) == typeof(string))
      {
        using var uwr = UnityWebRequest.Get(path);
        await uwr.SendWebRequest();
        ThrowIfUwrError(uwr);

        return (T) (object) Encoding.UTF8.GetString(uwr.downloadHandler.data);
      }

      // Any other T fails here, and the defaulting overload below turns that failure into its
      // default value too.
      throw new NotSupportedException($"AssetAccessor :: Type {typeof(T)} is not supported");
    }

    private void ThrowIfUwrError(UnityWebRequest uwr)
    {
      // Both HTTP and network errors are logged before being thrown, so they still reach the log
      // when the defaulting overload swallows them.
      if (!uwr.isHttpError && !uwr.isNetworkError)
        return;

      var e = new Exception("AssetAccessor :: GetAsset " + uwr.error);
      Debug.LogException(e);
      throw e;
    }

    public async UniTask<T> GetAsset<T>(string destination, T defaultValue)
    {
      try
      {
        return await GetAsset<T>(destination);
      }
      catch (Exception)
      {
        return defaultValue;
      }
    }
  }
}
