/*
 * Contract for starting a tour from parsed metadata at a chosen texture resolution, with an
 * optional start point, and for stopping it.
 */
using Core;
using Core.TourBuilder;
using Core.Utils.TourMetaDataDeserializing;
using Cysharp.Threading.Tasks;

namespace Domain.Contracts
{
    public interface ITourLauncher
    {
        UniTask<ITourObject> Launch(TourMetaData meta, int resolution, IStartPoint startPoint = null);
        UniTask Stop();
    }
}
