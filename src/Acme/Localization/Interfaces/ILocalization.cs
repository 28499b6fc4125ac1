/*
 * Declares a lookup that returns a string for a given key.
 */
namespace Acme.Localization.Interfaces
{
    public interface ILocalization
    {
        string Get(string key);
    }
}
