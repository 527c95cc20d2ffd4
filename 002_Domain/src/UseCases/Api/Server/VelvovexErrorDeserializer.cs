using System.Collections.Generic;

namespace Domain.UseCases.Api.Server
{
	public static class VelvovexErrorDeserializer
	{
		private struct VelvovexErrorsModel
		{
			public App.Gateways.Server.VelvovexError[] errors;
		}


		public static IEnumerable<App.Gateways.Server.VelvovexError> Deserialize(string json)
		{
			try
			{
				// When the JSON has no errors field, the result is null rather than an exception.
				return Newtonsoft.Json.JsonConvert.DeserializeObject<VelvovexErrorsModel>(json).errors;
			}
			catch (Newtonsoft.Json.JsonSerializationException)
			{
				// A body that does not fit the model gives null, which ThrowIfVelvovexError treats
				// as having no errors.
				return null;
			}
		}


		public static VelvovexErrorException DeserializeAsException(string json)
		{
			return new VelvovexErrorException(Deserialize(json));
		}

		/// <summary>
		/// Пытается десериализовать json, активирует исключение VelvovexErrorException в случае, если в JSON есть ошибки
		/// </summary>
		public static void ThrowIfVelvovexError(string json)
		{
			var velvovexErrors = Deserialize(json);

			// Null means no errors were found, so the method returns without throwing.
			if (velvovexErrors == null)
				return;

			throw new VelvovexErrorException(velvovexErrors);
		}
	}
}
