/*
 * Three social kinds; CommonSocial holds zero and is the default.
 */
namespace Survival.Windows
{
    public enum SocialType
    {
        CommonSocial,
        Instagram,
        Telegram
    }
}
