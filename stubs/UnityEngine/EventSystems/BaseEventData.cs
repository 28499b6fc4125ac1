// Stand-in for UnityEngine.EventSystems.AbstractEventData and BaseEventData (Unity engine): the data passed to event handlers.
namespace UnityEngine.EventSystems
{
    public abstract class AbstractEventData
    {
        protected bool m_Used;

        public virtual bool used
        {
            get { return m_Used; }
        }

        public virtual void Reset()
        {
            m_Used = false;
        }

        public virtual void Use()
        {
            m_Used = true;
        }
    }

    public class BaseEventData : AbstractEventData
    {
        private readonly EventSystem _eventSystem;

        public BaseEventData(EventSystem eventSystem)
        {
            _eventSystem = eventSystem;
        }

        public GameObject selectedObject
        {
            get { return _eventSystem != null ? _eventSystem.currentSelectedGameObject : null; }
            set
            {
                if (_eventSystem != null)
                {
                    _eventSystem.SetSelectedGameObject(value, this);
                }
            }
        }
    }
}
