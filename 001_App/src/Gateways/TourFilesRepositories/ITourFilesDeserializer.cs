/*
 * Turns a content string into the tour files it describes.
 */
using System.Collections.Generic;
using Domain.Entities;

namespace App.Gateways.TourFilesRepositories
{
	public interface ITourFilesDeserializer
	{
		IEnumerable<TourFile> Execute(string content);
	}
}
