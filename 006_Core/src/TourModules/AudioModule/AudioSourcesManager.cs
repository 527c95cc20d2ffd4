using System;
using System.Collections.Generic;
using Core.DefaultBehaviours;
using Core.Utils.TourMetaDataDeserializing;
using Cysharp.Threading.Tasks;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Core.TourModules.AudioModule
{
    /// <summary>
    /// Sounds by key, each played by its own source on an object of the scene named after the key;
    /// a sound's clip is loaded when it first plays. Dispose destroys the sources, and the manager
    /// can be used again afterwards.
    /// </summary>
    public class AudioSourcesManager : IDisposable
    {
        private readonly Dictionary<string, TourAudio> audio;
        private readonly DefaultAudioModuleAssetsProvider assets;
        private readonly Dictionary<string, AudioSource> sources = new Dictionary<string, AudioSource>();

        public AudioSourcesManager(Dictionary<string, TourAudio> audio, DefaultAudioModuleAssetsProvider assets)
        {
            this.audio = audio;
            this.assets = assets;
        }

        /// <summary>Adds (or replaces) the sound of the key, and plays it at once when play is set.</summary>
        public void AddTourAudio(string key, TourAudio tourAudio, bool play)
        {
            audio[key] = tourAudio;
            if (play) _ = Play(key);
        }

        public async UniTask<AudioSource> Play(string key)
        {
            if (!sources.TryGetValue(key, out var source))
            {
                var options = audio[key].Options;
                source = sources[key] = new GameObject(key).AddComponent<AudioSource>();
                (source.loop, source.volume) = (options.Loop, options.Volume);
                source.clip = await assets.GetClip(audio[key].Url);
            }
            source.Play();
            return source;
        }

        public void Pause(string key)
        {
            if (sources.TryGetValue(key, out var source)) source.Pause();
        }

        public void Dispose()
        {
            foreach (var source in sources.Values) Object.Destroy(source.gameObject);
            sources.Clear();
        }
    }
}
