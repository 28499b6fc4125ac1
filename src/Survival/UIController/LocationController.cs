/*
 * Declares LocationController as a class with no members.
 */
namespace Survival.UIController
{
    public class LocationController
    {
    }
}
