/*
 * Pairs a tour id with a file id, recording that the file belongs to the tour.
 */
using SQLite4Unity3d;

namespace App.Gateways.Database
{
  public class DatabaseTourFileJunctionItem
  {
    public DatabaseTourFileJunctionItem(int tourId, int fileId)
    {
      TourId = tourId;
      FileId = fileId;
    }

    public DatabaseTourFileJunctionItem()
    {
    }

    public int TourId { get; set;  }
    public int FileId { get; set; }
  }
}
