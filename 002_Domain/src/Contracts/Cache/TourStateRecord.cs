/*
 * Plain record of a tour id, its offline flag and an update time.
 */
using System;

namespace Domain.Contracts.Cache
{
    public struct TourStateRecord
    {
        public int TourId { get; set; }
        public bool IsOffline { get; set; }
        public DateTime Updated { get; set; }
    }
}
