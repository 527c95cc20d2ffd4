/*
 * Plays the tour's sounds from AudioSources added to the spectator's game object during Bind, one
 * source per sound. Clips then load one after another, and every point the tour publishes starts
 * or stops each source. A source whose sound names no points plays at every point. A source
 * already playing keeps playing from point to point. Muting and pausing for other sources act on
 * all sources together. Bind needs a RegularModule to be in the composition already.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.DefaultBehaviours;
using Core.TourBuilder;
using Core.TourModules.RegularModule;
using Core.Utils.TourMetaDataDeserializing;
using UniRx;
using UnityEngine;

namespace Core.TourModules.AudioModule
{
    /// <summary>
    /// The sound of a tour, played at the spectator: each sound plays at its points, or all over
    /// the tour when it names none.
    /// </summary>
    public class AudioModule : ITourModule
    {
        /// <summary>A sound played besides the tour's own ones, such as an action's.</summary>
        public interface IAnotherSource
        {
        }

        private readonly Dictionary<string, TourAudio> audio;
        private readonly DefaultAudioModuleAssetsProvider assets;
        private readonly List<(AudioSource source, TourAudio audio)> sources = new List<(AudioSource, TourAudio)>();
        /// <summary>
        /// Other sources currently playing. Only an empty set lets the tour's sounds resume.
        /// </summary>
        private readonly HashSet<IAnotherSource> anotherSources = new HashSet<IAnotherSource>();
        private IDisposable points;
        private bool mute;

        public AudioModule(Dictionary<string, TourAudio> audio, DefaultAudioModuleAssetsProvider assets)
        {
            this.audio = audio;
            this.assets = assets;
        }

        public bool Mute
        {
            get => mute;
            set
            {
                mute = value;
                foreach (var (source, _) in sources) source.mute = value;
            }
        }

        public void Bind(ITourComposition composition)
        {
            var spectator = composition.GetModule<RegularModule.RegularModule>().Spectator.gameObject;
            foreach (var sound in audio.Values)
            {
                var source = spectator.AddComponent<AudioSource>();
                (source.loop, source.volume, source.mute) = (sound.Options.Loop, sound.Options.Volume, mute);
                sources.Add((source, sound));
            }
            // Load is not awaited, so points can arrive before the clips are set. Load therefore
            // plays the current point once more at the end.
            points = composition.Point.Subscribe(Play);
            Load(composition);
        }

        private async void Load(ITourObject tour)
        {
            // Clips load one at a time in list order. A failed load only logs a warning and leaves
            // that source without a clip.
            foreach (var (source, sound) in sources)
            {
                try
                {
                    source.clip = await assets.GetClip(sound.Url);
                }
                catch (Exception e)
                {
                    Debug.LogWarning(e);
                }
            }
            if (tour.CurrentTourPoint != null) Play(tour.CurrentTourPoint);
        }

        private void Play(TourPoint point)
        {
            foreach (var (source, sound) in sources)
            {
                // With Points [3, 5], the sound plays at point 5 and is stopped at point 4.
                var here = sound.Options.Points == null || sound.Options.Points.Contains(point.Id);
                // A source already playing is not restarted, so a looping sound carries on across
                // the points that list it.
                if (here && !source.isPlaying) source.Play();
                if (!here) source.Stop();
            }
        }

        /// <summary>
        /// While another source plays, the tour's own sounds pause; they go on once the last one is
        /// removed.
        /// </summary>
        public void AddAnotherSource(IAnotherSource source)
        {
            // HashSet.Add returns false for a source already in the set, so adding it again does
            // not pause the sounds again.
            if (anotherSources.Add(source)) foreach (var (playing, _) in sources) playing.Pause();
        }

        public void RemoveAnotherSource(IAnotherSource source)
        {
            if (anotherSources.Remove(source) && anotherSources.Count == 0) foreach (var (paused, _) in sources) paused.UnPause();
        }

        /// <summary>
        /// Only the point subscription is ended here. The AudioSource components stay on the
        /// spectator.
        /// </summary>
        public void Dispose() => points?.Dispose();
    }
}
