/*
 * Exception whose Message is fixed when it is built. It comes from the server error's message or
 * from a localized R string, with optional format arguments.
 */
using App.Gateways.Server;
using System;

namespace Domain.Entities
{
    public class MessageException : Exception
    {
        public override string Message { get; }

        public MessageException(VelvovexError error)
        {
            Message = error.Message;
        }

        public MessageException(R message)
        {
            Message = message.Localized();
        }

        public MessageException(R message, params object[] args)
        {
            Message = message.Localized(args);
        }
    }
}
