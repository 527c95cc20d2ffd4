/*
 * Binds VR controller input to a tour object and feeds spectator state back to the controller's
 * minimap. Every subscription is added to the given CompositeDisposable, so disposing it undoes
 * the binding. Spectator position and rotation become a normalized minimap marker, and minimap
 * taps are mapped back to world coordinates with the current floor.
 */
using Core;
using Core.TourBuilder.Spectators;
using Core.TourModules.RegularModule;
using Domain.Entities;
using System;
using App.Gateways.TourLauncher.Vr;
using UniRx;
using UnityEngine;

namespace App.Gateways.TourLauncher.Mappers
{
	/// <summary>
	/// Мапит коллекцию VR контроллеров <see cref="ManipulatorVR"/>
	///  с тур-объектом <see cref="ITourObject"/>
	/// </summary>
	public static class VrMapper
	{
		/// <summary>
		/// Выполняет мапинг 
		/// </summary>
		/// <param name="tourObject"></param>
		/// <param name="manipulator"></param>
		/// <param name="disposable"></param>
		public static void Map(ITourObject tourObject, ManipulatorVR manipulator, ref CompositeDisposable disposable)
		{
			// Маппинг Шота
			manipulator.Shot
				.Subscribe(tourObject.RawPoint)
				.AddTo(disposable);

			// мапинг поворота на основе дрэг
			if( Configuration.Value<bool>(Cfg.UseAzimuth) )
				manipulator.Drag.Select(vec => vec.x * Vector2.left * 10) //Умножено на 10 для увеличения чувствительности
					.Subscribe(tourObject.RotateSpectator).AddTo(disposable);

			// Мапинг ходьбы
			var spectator = tourObject.GetModule<RegularModule>().Spectator;
			manipulator.MoveAlong.Subscribe(dir =>
			{
				// The direction is read from the spectator's rotation at each emission, so walking
				// follows where the user faces; a negative dir walks backward.
				tourObject.MoveTowards.OnNext(spectator.Rotation * Vector3.forward * dir);
			}).AddTo(disposable);


			// мапинг миникарты
			var bounds = tourObject.GetMeshBoundaries();
			// basis is the full XZ size of the mesh bounds and min is its origin; both marker and
			// tap conversions use this frame.
			var basis = bounds.Bounds.extents * 2;
			var startPosition = bounds.Bounds.min;

			// Подписка на маркер
			spectator.ObserveEveryValueChanged(observed => observed.Position)
				.Subscribe(position =>
				{
					var delta = position - startPosition;
					// Example: with min (0,0,0), a size of 10 by 20 and a position of x 5, z 5,
					// the marker is (0.5, 0.25); the Vector2's y holds world z.
					var x = delta.x / basis.x;
					var z = delta.z / basis.z;
					manipulator.minimap.Value.MarkerPosition.Value = new Vector2(x, z);
				}).AddTo(disposable);

			spectator.ObserveEveryValueChanged(observed => observed.Rotation)
				.Subscribe(rot =>
				{
					manipulator.minimap.Value.MarkerRotation.Value = rot.eulerAngles.y;
				}).AddTo(disposable);

			// Подписка на этаж
			tourObject.Point.Subscribe(point =>
			{
				manipulator.minimap.Value.Floor.Value = point.Floor;
				manipulator.vrMinimapChin.Caption = point.Title;
			}).AddTo(disposable);
			// Sets the floor and caption immediately so the minimap shows them without waiting for
			// Point to emit.
			manipulator.minimap.Value.Floor.Value = tourObject.CurrentTourPoint.Floor;
			manipulator.vrMinimapChin.Caption = tourObject.CurrentTourPoint.Title;

			manipulator.IndirectShot
				.Select(minimapPoint =>
				{
					// Inverse of the marker mapping: with the example bounds, minimap (0.5, 0.25)
					// gives world x 5, z 5.
					return new Vector2(startPosition.x + minimapPoint.x * basis.x, startPosition.z + minimapPoint.y * basis.z);
				})
				.Select(point => (point, manipulator.minimap.Value.Floor.Value))
				.Subscribe(tuple =>
				{
					Debug.Log($"RawPoint2D {tuple.Item1}");
					tourObject.RawPoint2D.OnNext(tuple);
				})
				.AddTo(disposable);
		}
	}
}
