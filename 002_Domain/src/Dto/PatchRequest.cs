/*
 * Bundles an id with local and remote badge, file and metadata repositories plus the path
 * evaluator and file storage, handing a patch all its dependencies in one value.
 */
using Domain.Contracts;
using Domain.Contracts.Browsing.TourBadges;
using Domain.Contracts.TourContent;

namespace Domain.Dto
{
    public struct PatchRequest
    {
        /// <summary>
        /// Because this is a mutable struct, setting a property on a copy leaves the original
        /// unchanged.
        /// </summary>
        public int Id { get; set; }
        public ILocalTourBadgesRepository LocalTourBadgesRepository { get; set; }
        public ILocalTourFilesRepository LocalTourFilesRepository { get; set; }
        public ILocalTourMetaRepository LocalTourMetaRepository { get; set; }


        public IRemoteTourBadgesRepository RemoteTourBadgesRepository { get; set; }
        public IRemoteTourFilesRepository RemoteTourFilesRepository { get; set; }
        public IRemoteTourMetaRepository RemoteTourMetaRepository { get; set; }

        public IPersistencePathsEvaluator PathsEvaluator {get;set;}
        public IStorageForFiles StorageForFiles { get; set; }
    }
}
