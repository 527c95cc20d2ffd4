/*
 * Contract for shadow selection: observables expose shadow info, the available shadows as strings
 * and the current one, while two ClickShadow overloads take either multimenu key and value strings
 * or an id with a deserialized shadow entry, and Invoice accepts a ShadowInvoice.
 */
using System;
using TourMetaDataDeserializing = Core.Utils.TourMetaDataDeserializing;
using Domain.Entities;
using UiKit.Base;

namespace UiKit.Shadow {
	public interface IShadowInteractor : IInteractor {
		IObservable<TourMetaDataDeserializing.ShadowInfo> ShadowsAsObservable();
		IObservable<string[]> AvailableShadowsAsObservable();
		IObservable<string> CurrentShadowAsObservable();
		void ClickShadow(string keyMultimenu, string valueMultimenu);
		void ClickShadow(string id, TourMetaDataDeserializing.JsonTourMetaData.Shadow shadow);
		void Invoice(ShadowInvoice invoice);
	}
}
