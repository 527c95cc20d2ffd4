/*
 * Declares storage for estates, tour preview badges, tour files and per-tour metadata locations in
 * a database opened by path. Only marking a tour offline and saving raw metadata are asynchronous;
 * the other members return synchronously.
 */
using System.Collections.Generic;
using App.Gateways.Server.Entities;
using Domain.Entities;
using UnityEngine.Networking.Match;
using UniRx.Async;
using Zenject;

namespace App.Gateways.Database
{
  public interface IDatabase
  {
    // connection
    void Open(string dbPath);
    void Close();
    
    // estates
    void PushEstates(IEnumerable<Estate> estates);
    IEnumerable<Estate> GetEstates();
    
    // tour previews
    void PushToursPreviews(IEnumerable<TourBadge> previews);
    IEnumerable<TourBadge> GetToursPreviews(int estateId);
    TourBadge GetToursPreview(int tourId);
    void SaveToursPreview(TourBadge prw);
    
    // tour files
    IEnumerable<TourFile> GetFiles(int tourId);
    bool HasFiles(int tourId);
    
    // metadata
    string GetMetaLocationForTour(int tourId);
    UniTask MarkTourAsOffline(int tourId);
    UniTask SaveRawMetaForTour(int tourId, string localPath);
  }
}
