/*
 * Serializable wrapper holding an array of TourBadge under a field named result.
 */
using System;

namespace Domain.Entities
{
    [Serializable]
    public struct TourBadgeJson
    {
        public TourBadge[] result;
    }
}
