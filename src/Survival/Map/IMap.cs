namespace Survival.Map
{
    // The markers of the locations on the map.
    public interface IMap
    {
        void ShowMarkers(bool state);

        void Focus(string uid);
    }
}
