using Domain.Entities;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace App.Gateways.TourFilesRepositories
{
	public class TourFilesDeserializer : ITourFilesDeserializer
	{
		public IEnumerable<TourFile> Execute(string content)
		{
			// Expects a JSON array; only its first element's "files" array is read.
			var meta = JArray.Parse(content);
			var first = meta.First;
			// If "files" is missing or not an array this is null and the loop throws.
			var enumerable = first["files"] as JArray;
			var files = new List<TourFile>();

			foreach (var jToken in enumerable)
			{
				var tournceLocalResourceItem = jToken.ToObject<TourFile>();
				files.Add(tournceLocalResourceItem);
			}

			return files;
		}
	}
}
