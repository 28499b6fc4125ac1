using Zenject;
using UnityEngine;

namespace Survival.Signals
{
    /// <summary>
    /// посылается при ударе
    /// </summary>
    public class LongrangeHit : Signal<GameObject, GameObject, LongrangeHit>
    {
    }
}
