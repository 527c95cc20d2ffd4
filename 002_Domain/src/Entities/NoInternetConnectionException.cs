/*
 * Declares an exception type that adds no members to the base Exception.
 */
using System;

namespace Domain.Entities
{
    public class NoInternetConnectionException : Exception { }
}
