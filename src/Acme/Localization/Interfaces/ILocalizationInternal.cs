/*
 * Text lookup by a full key, implemented by LocalizationManager.
 */
namespace Acme.Localization.Interfaces
{
    public interface ILocalizationInternal
    {
        string Get(string key);
    }
}
