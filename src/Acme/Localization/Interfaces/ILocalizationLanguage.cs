/*
 * Declares a settable CurrentLanguage and a NextLanguage call to switch languages.
 */
using Acme.Localization.Enums;

namespace Acme.Localization.Interfaces
{
    public interface ILocalizationLanguage
    {
        Language CurrentLanguage { get; set; }

        void NextLanguage();
    }
}
