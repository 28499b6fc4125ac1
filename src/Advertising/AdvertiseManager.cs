namespace Advertising
{
    // The game's ads module (project-wide): its Controller gives the ad formats of the network.
    public class AdvertiseManager
    {
        public AdvertiseController Controller { get; } = new AdvertiseController();
    }
}
