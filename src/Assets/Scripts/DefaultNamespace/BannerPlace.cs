/*
 * Values are numbered from 1, so this enum's zero default names no member.
 */
namespace DefaultNamespace
{
    public enum BannerPlace
    {
        Loading = 1,
        Map = 2,
        Settings = 3,
        Death = 4,
        QuitGame = 5
    }
}
