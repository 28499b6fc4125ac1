/*
 * Two dialog kinds; Default holds zero, so it is also the default value.
 */
namespace Dialogs.Enums
{
    public enum DialogType
    {
        Default,
        Telephone
    }
}
