/*
 * Contract for storing a typed value under a Cfg key, updating settings, and observing changes.
 */
using System;
using Domain.Entities;
using UiKit.Base;
using UniRx;

namespace UiKit.Settings {
	public interface ISettingsInteractor : IInteractor {
		void SetSettings<T>(Cfg cfg, T value);
		void UpdateSettings();
		IObservable<Unit> ChangedSettingsAsObservable();
	}
}
