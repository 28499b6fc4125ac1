/*
 * Base ScriptableObject for quest conditions; subclasses supply setup, teardown and the actual and
 * complete checks that ICondition requires.
 */
using UnityEngine;

namespace Quests
{
    public abstract class AbstractCondition : ScriptableObject, ICondition
    {
        public abstract void Initialize();
        public abstract void Destroy();
        public abstract bool IsActual();
        public abstract bool IsComplete();
    }
}
