/*
 * Carries the server's parsed errors as an exception: the message joins every error's message with
 * no separator, and the First members read the first error, casting its code to ErrorCode.
 */
using System;
using System.Collections.Generic;
using UniRx;
using System.Linq;

namespace Domain.UseCases.Api.Server
{
	public class VelvovexErrorException : Exception
	{
		public List<App.Gateways.Server.VelvovexError> ErrorsList;

		public VelvovexErrorException(IEnumerable<App.Gateways.Server.VelvovexError> errors)
		{
			ErrorsList = errors.ToList();
		}

		public override string Message => ErrorsList.Select(error => error.Message).Aggregate(String.Concat);
		public string FirstMessage => ErrorsList.First().Message;

		public ErrorCode FirstCode => (ErrorCode) ErrorsList.First().Code;
	}
}
