/*
 * Empty class with no members, state or behaviour.
 */
namespace App.Gateways.TourLauncher.Mappers {
    public class VrMouseMapper {
    }
}
