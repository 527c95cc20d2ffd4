using System;
using System.Collections.Generic;
using Core.TourModules.OverlayModule;
using UnityEngine;
using Action = Core.TourModules.ActionModule.Action;

namespace Core.Utils.TourMetaDataDeserializing
{
    /// <summary>
    /// A tour meta read for one language: titles are texts of that language, positions are in
    /// Unity's space, URLs absolute (see TourMetaDataDeserializer). A tour without audio, overlays,
    /// actions or shadows has null there.
    /// </summary>
    public class TourMetaData
    {
        public int Id { get; init; }
        /// <summary>The sizes of panorama the tour has, in the meta's order.</summary>
        public IEnumerable<int> Resolutions { get; init; }
        public int StartTourPointId { get; init; }
        public Dictionary<int, Point> Points { get; init; }
        /// <summary>The floors by number; every floor has a title.</summary>
        public Dictionary<int, Floor> Floor { get; init; }
        public bool HasDollhouse { get; init; }
        public bool HasBinocular { get; init; }
        public Uri Model { get; init; }
        public Dictionary<string, TourAudio> Audio { get; init; }
        public Dictionary<string, Overlay> Overlays { get; init; }
        public Dictionary<string, Action> Actions { get; init; }
        public ShadowInfo Shadow { get; init; }
    }

    /// <summary>
    /// Small and big images of the floor plan for the minimap; either may be null.
    /// </summary>
    public class Floor
    {
        public string Title { get; init; }
        public Uri SmallImage { get; init; }
        public Uri BigImage { get; init; }
    }

    /// <summary>
    /// A point of the tour: where its panorama is taken and which way it faces. Panoramas holds
    /// the image of each resolution.
    /// </summary>
    public class Point
    {
        public int FloorId { get; init; }
        public string Title { get; init; }
        public Vector3 Position { get; init; }
        public Quaternion Rotation { get; init; }
        public Dictionary<int, Uri> Panoramas { get; init; }
    }

    public class TourAudio
    {
        public readonly Uri Url;
        public readonly TourAudioOptions Options;

        public TourAudio(Uri url, TourAudioOptions options)
        {
            Url = url;
            Options = options;
        }
    }

    /// <summary>
    /// Points are the ids of the points where the sound plays; null plays it all over the tour.
    /// </summary>
    public class TourAudioOptions
    {
        public readonly bool Loop;
        public readonly int[] Points;
        public readonly float Volume;

        public TourAudioOptions(bool loop, int[] points, float volume)
        {
            Loop = loop;
            Points = points;
            Volume = volume;
        }
    }

    /// <summary>
    /// The variants of the tour's look, by id.
    /// </summary>
    public class ShadowInfo
    {
        public Dictionary<string, JsonTourMetaData.Shadow> shadows;
    }
}
