/*
 * Compares a downloaded tour's stored update time with the one in the server's tour list for its
 * estate. A tour with no record, or one not marked offline, returns false without any request.
 * Otherwise the list is fetched on every call, checked for a server error, and parsed as tour
 * badges.
 */
namespace Domain.UseCases
{
    using System;
    using System.Linq;

    using Domain.Contracts.Cache;
    using Domain.Entities;
    using Domain.UseCases.Api.Server;

    using Newtonsoft.Json;

    using UniRx.Async;

    /// <summary>
    /// A downloaded tour is deprecated when the server reports it updated at another time than the
    /// one stored with its download.
    /// </summary>
    [Obsolete("Use RefreshDataRenameMePlease instead")]
    public class CheckIfTourDeprecated
    {
        private readonly ITourCacheRecord tourRecords;

        private readonly Api.Api api;

        public CheckIfTourDeprecated(ITourCacheRecord tourRecords, Api.Api api)
        {
            this.tourRecords = tourRecords;
            this.api = api;
        }

        public async UniTask<bool> Execute(int tourId, int estateId)
        {
            var record = this.tourRecords.Get(tourId);
            if (!record.HasValue || !record.Value.IsOffline)
                return false;

            var raw = await this.api.ToursDotGetListAsync(estateId);
            VelvovexErrorDeserializer.ThrowIfVelvovexError(raw);

            // Both times go to UTC, and a gap under one second counts as equal: times 0.5 s apart
            // give false, 2 s apart give true. A tour missing from the list gives false.
            return JsonConvert.DeserializeObject<TourBadge[]>(raw)
                .Any(tour => tour.Id == tourId && Math.Abs((tour.Updated.ToUniversalTime() - record.Value.Updated.ToUniversalTime()).TotalSeconds) >= 1);
        }
    }
}
