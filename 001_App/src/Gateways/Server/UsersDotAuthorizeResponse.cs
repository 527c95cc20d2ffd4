namespace App.Gateways.Server
{
	/// <summary>
	/// Ответ сервера на запрос авторизации
	/// </summary>
	public struct UsersDotAuthorizeResponse
	{
		/// <summary>
		/// Токен, который нужно сохранить и использовать в следующих запросах
		/// </summary>
		public string Token { get; set; }

		/// <summary>
		/// Id пользователя
		/// </summary>
		public int Id { get; set; }

		/// <summary>
		/// Deserialized but not used by Authentication, which returns only the id.
		/// </summary>
		public string Email { get; set; }
		public string Name { get; set; }
		public string Timezone { get; set; }

		public VelvovexError[] errors;
		/// <summary>
		/// A null or empty errors array both count as no error.
		/// </summary>
		public bool HasErrors => errors != null && errors.Length != 0;
	}
}
