/*
 * Plays the audio of the current sound action through its own audio manager. While a clip is
 * active, it registers itself as another source with the tour object's audio module. Render
 * switches clips when the URL changes and pauses when the action goes away. Update dispatches
 * Close once the active clip stops playing.
 */
using System;
using System.Collections.Generic;
using Core.DefaultBehaviours;
using Core.TourModules.AudioModule;
using Core.Utils.TourMetaDataDeserializing;
using Cysharp.Threading.Tasks;
using App.Gateways;
using UiKit.Base;
using UniRx;
using UnityEngine;
using Zenject;

namespace UiKit.Action.Sound
{
    public class ActionSoundView : BaseView, AudioModule.IAnotherSource
    {
        private readonly CompositeDisposable disposable = new CompositeDisposable();

        private readonly TourAudioOptions audioOptions = new TourAudioOptions(false, null, 1f);

        [Inject]
        private ActionSoundPresenter actionSoundPresenter;
        [Inject]
        private CacheSupportAssetAccessor cacheSupportAssetAccessor;

        private AudioSourcesManager audioSourcesManager;
        private AudioModule audioModule;

        /// <summary>
        /// Absolute URL of the active clip. Null or empty means nothing is active, which blocks
        /// Close in ClickClose and Update.
        /// </summary>
        private string audioKey;
        private AudioSource audioSource;

        public override void ClickClose()
        {
            if (!string.IsNullOrEmpty(audioKey))
                actionSoundPresenter.Dispatch(new ActionSoundIntent.Close());
        }

        public override void Hide()
        {
            actionSoundPresenter.Dispatch(new ActionSoundIntent.Close());
            // Subscriptions are cleared before the manager is disposed, so no late state can reach
            // a disposed manager; the next Show builds a new one.
            disposable.Clear();

            audioSourcesManager?.Dispose();
            audioSourcesManager = null;
        }

        public override void Show()
        {
            // The manager is built lazily on each Show after Hide has disposed and dropped the last
            // one.
            if (audioSourcesManager == null)
            {
                var audioModuleAssetsProvider =
                    new DefaultAudioModuleAssetsProvider(cacheSupportAssetAccessor);

                audioSourcesManager = new AudioSourcesManager(
                    new Dictionary<string, TourAudio>(),
                    audioModuleAssetsProvider);
            }

            actionSoundPresenter.State.Subscribe(Render).AddTo(disposable);
        }

        private async void Render(ActionSoundState state)
        {
            // The module is looked up again on each render, so adding and removing target the
            // current tour object's module.
            if (state == null || state.TourObject == null)
                audioModule = null;
            else
                state.TourObject.TryGetModule(out audioModule);

            // A state with the same URL is ignored, so receiving the same action twice plays the
            // clip only once. A new URL first pauses the previous clip.
            if (state?.ActionSound != null && audioKey != state.ActionSound.url.AbsoluteUri)
            {
                if(!string.IsNullOrEmpty(audioKey))
                    audioSourcesManager.Pause(audioKey);

                audioModule?.AddAnotherSource(this);

                audioKey = state.ActionSound.url.AbsoluteUri;
                // The URL doubles as the manager's key, so each distinct clip is added under its
                // own entry.
                audioSourcesManager.AddTourAudio(audioKey, new TourAudio(state.ActionSound.url, audioOptions), false);
                // Render is async void, so later Render calls can run while this await is pending
                // and before audioSource is set.
                audioSource = await audioSourcesManager.Play(audioKey);
            }
            else if (state?.ActionSound == null && !string.IsNullOrEmpty(audioKey))
            {
                audioSourcesManager.Pause(audioKey);
                audioKey = null;
                audioSource = null;

                audioModule?.RemoveAnotherSource(this);
            }
        }

        private void Update()
        {
            // Polls every frame, because the clip's end is noticed only when isPlaying turns
            // false.
            if (!string.IsNullOrEmpty(audioKey) && audioSource != null && !audioSource.isPlaying)
            {
                actionSoundPresenter.Dispatch(new ActionSoundIntent.Close());
            }
        }
    }
}
