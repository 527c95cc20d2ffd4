/*
 * Three badge states a tour can show: online, offline or deprecated.
 */
namespace Domain.Entities
{
  public enum TourBagdeState
  {
    Online,
    Offline,
    Deprecated
  }
}
