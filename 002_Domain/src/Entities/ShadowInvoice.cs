/*
 * Pairs an email string with string-keyed choices.
 */
using System.Collections.Generic;

namespace Domain.Entities
{
    public class ShadowInvoice
    {
        public string email;
        /// <summary>
        /// Stays null until assigned, since nothing here creates the dictionary.
        /// </summary>
        public Dictionary<string, string> choices;
    }
}
