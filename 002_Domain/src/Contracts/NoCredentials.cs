/*
 * Exception subtype with only a parameterless constructor, so it carries no message and is told
 * apart by its type alone.
 */
using System;

namespace Domain.Contracts
{
    public class NoCredentials : Exception
    {
        public NoCredentials():base()
        {
            
        }
    }
}
