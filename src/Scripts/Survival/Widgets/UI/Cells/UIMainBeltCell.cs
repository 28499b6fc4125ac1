/*
 * Belt cell that mirrors the base selection flag into an Animator bool, skipping repeated Select
 * or Deselect calls so the animator and log change only on a real transition.
 */
using UnityEngine;

namespace Survival.Widgets.UI.Cells_Controllers
{
    public class UIMainBeltCell : UIItemCell
    {
        [SerializeField] private Animator _animator;

        private static readonly int _animSelected = Animator.StringToHash("Selected");

        public override void Select()
        {
            if (IsSelected)
            {
                return;
            }

            Debug.Log("Selected");
            _animator.SetBool(_animSelected, true);
            base.Select();
        }

        public override void Deselect()
        {
            if (!IsSelected)
            {
                return;
            }
            Debug.Log("Deselected");
            _animator.SetBool(_animSelected, false);
            base.Deselect();
        }

        /// <summary>
        /// Re-applies the stored flag on enable so the animator matches IsSelected after the object
        /// is reactivated.
        /// </summary>
        private void OnEnable()
        {
            _animator.SetBool(_animSelected, IsSelected);
        }
    }
}
