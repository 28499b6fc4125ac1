// Stand-in for ToJ.Mask (the "Alpha Masking" asset-store package): a component whose masking can be switched on and off.
using UnityEngine;

namespace ToJ
{
    public class Mask : MonoBehaviour
    {
        [SerializeField] private bool _isMaskingEnabled = true;

        public bool IsMaskingEnabled
        {
            get { return _isMaskingEnabled; }
            set { _isMaskingEnabled = value; }
        }
    }
}
