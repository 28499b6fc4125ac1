/*
 * Scene component that ties a placed construction to its Section data: it exposes the uid, element
 * and level, lets the stored level be raised, hides or shows the object, and destroys it.
 */
using UnityEngine;

namespace Construct.Model
{
    public class ConstructionInstance:MonoBehaviour
    {
        [SerializeField]
        private Section _section;

        public string Uid => _section.Uid;
        public string Element => _section.Element;

        public Section Section => _section;

        public ConstructionInstance Set(Section section)
        {
            _section = section;
            return this;
        }

        public void Destory()
        {
            Destroy(gameObject);
        }

        // While it is being re-placed it is not seen nor hit, but stays on the raft (its station keeps its state).
        public void Activate() => Show(true);

        public void Deactivate() => Show(false);

        private void Show(bool shown)
        {
            // The true argument includes inactive children, so parts that are switched off at the
            // time are toggled too.
            foreach (var view in GetComponentsInChildren<Renderer>(true))
            {
                view.enabled = shown;
            }

            foreach (var hit in GetComponentsInChildren<Collider>(true))
            {
                hit.enabled = shown;
            }
        }

        public void LevelUp()
        {
            _section.Level++;
        }

        /// <summary>
        /// Reports the stored level plus one, so a stored 0 reads as level 1; LevelUp raises the
        /// stored value.
        /// </summary>
        public int Level {
            get
            {
                return _section.Level + 1;
            }
        }
    }
}
