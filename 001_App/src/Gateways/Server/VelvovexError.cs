/*
 * Models errors that the server reports inside a response body: each error is a code and a
 * message, the deserializer reads them from a top-level "errors" array, and the exception wraps
 * them for callers.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;

namespace App.Gateways.Server
{
	public struct VelvovexError
	{
		public int Code;
		public string Message;

		public override string ToString()
		{
			return $"code={Code};message={Message}";
		}
	}

	public static class VelvovexErrorDeserializer
	{
		#region Support

		private struct VelvovexErrorsModel
		{
			public VelvovexError[] errors;
		}

		#endregion Support

		public static IEnumerable<VelvovexError> Deserialize(string json)
		{
			var model = JsonConvert.DeserializeObject<VelvovexErrorsModel>(json);
			return model.errors;
		}

		public static VelvovexErrorException DeserializeAsException(string json)
		{
			return new VelvovexErrorException(Deserialize(json));
		}
	}

	public class VelvovexErrorException : System.Exception
	{
		public List<VelvovexError> ErrorsList;

		public VelvovexErrorException(IEnumerable<VelvovexError> errors)
		{
			ErrorsList = errors.ToList();
		}

		/// <summary>
		/// Messages are joined with no separator, so "A" and "B" give "AB"; this property,
		/// FirstMessage and FirstCode throw on an empty list.
		/// </summary>
		public override string Message => ErrorsList.Select(error => error.Message).Aggregate(string.Concat);
		public string FirstMessage => ErrorsList.First().Message;
		public int FirstCode => ErrorsList.First().Code;
	}
}
