/*
 * Languages of the texts; Russian is a second name for ru.
 */
namespace Acme.Localization.Enums
{
    public enum Language
    {
        EN = 0,
        ru = 1,
        Russian = ru
    }
}
