/*
 * Empty MonoBehaviour that adds no behaviour of its own.
 */
using UnityEngine;

namespace Survival.Views.Other
{
    public class ClothDragRelease : MonoBehaviour
    {
      
    }
}
