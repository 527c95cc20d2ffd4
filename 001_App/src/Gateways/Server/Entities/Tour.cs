namespace App.Gateways.Server.Entities
{
	/// <summary>
	/// Тур
	/// </summary>
	public class Tour
	{
		#region Свойства

		/// <summary>
		/// Id
		/// </summary>
		public long Id { get; set; }

		/// <summary>
		/// Заголовок
		/// </summary>
		public string Title { get; set; }

		/// <summary>
		/// Картинка
		/// </summary>
		public string Preview { get; set; }

		/// <summary>
		/// Картинка
		/// </summary>
		public string Screen { get; set; }

		/// <summary>
		/// Время создания
		/// </summary>
		public string Created { get; set; }

		/// <summary>
		/// Время обновления
		/// </summary>
		public string Updated { get; set; }

		/// <summary>
		/// Тип
		/// </summary>
		public string Type { get; set; }

		/// <summary>
		/// Id объекта
		/// </summary>
		public long EstateId { get; set; }

		#endregion

		/// <summary>
		/// Used for logs; only id, title and estate id are printed.
		/// </summary>
		public override string ToString()
		{
			// Created and Updated are raw strings and are not parsed here.
			return $"Tour : {Id} | {Title} | {EstateId}";
		}
	}
}
