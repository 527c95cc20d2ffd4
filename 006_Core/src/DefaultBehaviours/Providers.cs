using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Core.TourBuilder;
using Core.TourModules.ShadowModule;
using Core.Utils;
using Core.Utils.TourMetaDataDeserializing;
using Cysharp.Threading.Tasks;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Core.DefaultBehaviours
{
    /// <summary>Textures by URL; null when there is none.</summary>
    public interface ITextureProvider
    {
        UniRx.Async.UniTask<Texture2D> GetTexture(Uri uri, CancellationToken token = default);
    }

    /// <summary>Texts by URL; null when there is none.</summary>
    public interface IStringProvider
    {
        UniRx.Async.UniTask<string> GetString(Uri uri, CancellationToken token = default);
    }

    /// <summary>Files by URL; null when there is none.</summary>
    public interface IBytesProvider
    {
        UniRx.Async.UniTask<byte[]> GetBytes(Uri uri, CancellationToken token = default);
    }

    /// <summary>
    /// The points of a tour's meta, and how the view starts: at the start point, looking at the
    /// middle of its panorama, which faces the meta's x axis.
    /// </summary>
    public class DefaultTourDetailsProvider
    {
        public DefaultTourDetailsProvider(TourMetaData meta)
        {
            Points = meta.Points.ToDictionary(p => p.Key, p => new TourPoint
            {
                Id = p.Key, Floor = p.Value.FloorId, Title = p.Value.Title, Position = p.Value.Position, Rotation = p.Value.Rotation,
            });
            StartPointId = meta.StartTourPointId;
        }

        public Dictionary<int, TourPoint> Points { get; }

        public int StartPointId { get; }

        public Quaternion StartRotation =>
            Points[StartPointId].Rotation * Quaternion.LookRotation(ToUnitySpaceConverter.Vector3(1, 0, 0));
    }

    /// <summary>
    /// Creates the tour's objects under the root.
    /// </summary>
    public class DefaultTourEnviroment : ITourEnvironment
    {
        private readonly Transform root;
        private readonly List<GameObject> created = new List<GameObject>();

        public DefaultTourEnviroment(Transform root) => this.root = root;

        public GameObject Create(string name)
        {
            var go = new GameObject(name);
            go.transform.SetParent(root, false);
            created.Add(go);
            return go;
        }

        public void DestroyEverythingCreated()
        {
            foreach (var go in created) Object.Destroy(go);
            created.Clear();
        }
    }

    /// <summary>
    /// The panoramas of a tour at one resolution, and its model: a Wavefront OBJ (its v and f
    /// lines) in the meta's axes. The shadow variants would choose among panoramas; the meta has
    /// one a point, so the shadow controller leaves them as they are.
    /// </summary>
    public class DefaultTourAssetsProvider
    {
        private readonly TourMetaData meta;
        private readonly ITextureProvider textures;
        private readonly IStringProvider strings;
        private readonly int resolution;

        public DefaultTourAssetsProvider(TourMetaData meta, ITextureProvider textures, IStringProvider strings,
            int resolution, IShadowController shadowController)
        {
            this.meta = meta;
            this.textures = textures;
            this.strings = strings;
            this.resolution = resolution;
        }

        public async UniTask<Texture2D> GetPanorama(int pointId, CancellationToken token = default)
        {
            var uri = meta.Points[pointId].Panoramas[resolution];
            return await textures.GetTexture(uri, token) ?? throw new FileNotFoundException($"No panorama at {uri}");
        }

        /// <summary>Null for a tour without a model.</summary>
        public async UniTask<Mesh> GetModel(CancellationToken token = default)
        {
            if (meta.Model == null) return null;
            var obj = await strings.GetString(meta.Model, token) ?? throw new FileNotFoundException($"No model at {meta.Model}");
            var vertices = new List<Vector3>();
            var triangles = new List<int>();
            foreach (var line in obj.Split('\n').Select(l => l.Split(' ', StringSplitOptions.RemoveEmptyEntries)).Where(l => l.Length > 0))
            {
                float F(int i) => float.Parse(line[i], CultureInfo.InvariantCulture);
                if (line[0] == "v") vertices.Add(ToUnitySpaceConverter.Vector3(F(1), F(2), F(3)));
                if (line[0] != "f") continue;
                // A face is a fan of triangles; the turn of the axes keeps their winding.
                var face = line.Skip(1).Select(f => int.Parse(f.Split('/')[0]) - 1).ToArray();
                for (var i = 2; i < face.Length; i++) triangles.AddRange(new[] { face[0], face[i - 1], face[i] });
            }
            var mesh = new Mesh { vertices = vertices.ToArray(), triangles = triangles.ToArray() };
            mesh.RecalculateNormals();
            return mesh;
        }
    }

    /// <summary>
    /// The panoramas for the eyes: the meta has one a point, which both eyes get.
    /// </summary>
    public class DefaultBinocularTourAssetsProvider : DefaultTourAssetsProvider
    {
        public DefaultBinocularTourAssetsProvider(TourMetaData meta, ITextureProvider textures, int resolution,
            IShadowController shadowController) : base(meta, textures, null, resolution, shadowController)
        {
        }
    }

    /// <summary>
    /// The model for the dollhouse, and the smallest panoramas for it to wear.
    /// </summary>
    public class DefaultDollhouseModuleAssetsProvider : DefaultTourAssetsProvider
    {
        public DefaultDollhouseModuleAssetsProvider(ITextureProvider textures, IStringProvider strings, TourMetaData meta)
            : base(meta, textures, strings, meta.Resolutions.Min(), null)
        {
        }
    }

    /// <summary>
    /// The sounds of a tour: PCM WAV files (8 or 16 bits) read into clips.
    /// </summary>
    public class DefaultAudioModuleAssetsProvider
    {
        private readonly IBytesProvider files;

        public DefaultAudioModuleAssetsProvider(IBytesProvider files) => this.files = files;

        public async UniTask<AudioClip> GetClip(Uri uri, CancellationToken token = default)
        {
            var wav = await files.GetBytes(uri, token) ?? throw new FileNotFoundException($"No sound at {uri}");
            // The fmt chunk comes first (channels at 22, rate at 24, bits at 34); the samples are in the data chunk.
            int channels = BitConverter.ToInt16(wav, 22), rate = BitConverter.ToInt32(wav, 24), bytes = BitConverter.ToInt16(wav, 34) / 8;
            var at = 12;
            while (Encoding.ASCII.GetString(wav, at, 4) != "data") at += 8 + BitConverter.ToInt32(wav, at + 4);
            var samples = new float[BitConverter.ToInt32(wav, at + 4) / bytes];
            for (var i = 0; i < samples.Length; i++)
                samples[i] = bytes == 1 ? (wav[at + 8 + i] - 128) / 128f : BitConverter.ToInt16(wav, at + 8 + 2 * i) / 32768f;
            var clip = AudioClip.Create(uri.Segments.Last(), samples.Length / channels, channels, rate, false);
            clip.SetData(samples, 0);
            return clip;
        }
    }
}
