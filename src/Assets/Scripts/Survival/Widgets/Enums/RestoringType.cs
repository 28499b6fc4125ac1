/*
 * Three restoring kinds; Hunger holds zero and is the default.
 */
namespace Survival.Widgets.Enums
{
    public enum RestoringType
    {
        Hunger,
        Thirst,
        Health
    }
}
