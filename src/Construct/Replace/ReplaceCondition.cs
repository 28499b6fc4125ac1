/*
 * Four replace states, valued 0 to 3 in declared order.
 */
namespace Construct.Replace
{
    public enum ReplaceCondition
    {
        None,
        Init,
        Choose,
        Replace
    }
}
