/*
 * Reads only the first element of a top-level JSON array, so [{"files":[a,b]},…] yields two
 * TourFiles; an empty array leaves first null.
 */
using Domain.Entities;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace App.Gateways.TourFilesRepositories
{
	public class TourFilesDeserializer : ITourFilesDeserializer
	{
		public IEnumerable<TourFile> Execute(string content)
		{
			var jArray = JArray.Parse(content);
			var first = jArray.First;
			var jFiles = first["files"] as JArray;
			var files = new List<TourFile>();

			foreach (var jToken in jFiles)
			{
				var tourFile = jToken.ToObject<TourFile>();
				files.Add(tourFile);
			}

			return files;
		}
	}
}
