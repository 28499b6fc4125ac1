/*
 * Three outcomes of an enemy action; Done holds zero and is the default.
 */
namespace DefaultNamespace.Survival.Ai.Enemy
{
    public enum TypeEndAction
    {
        Done,
        Fail,
        AddAction
    }
}
