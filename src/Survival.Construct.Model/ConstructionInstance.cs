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

        public void LevelUp()
        {
            _section.Level++;
        }

        public int Level {
            get
            {
                return _section.Level + 1;
            }
        }
    }
}
