/*
 * Runs the main window, whose uid is "Main", and owns the shared selecter. Awake instantiates the
 * selecter prefab and moves the scene's HUD interface and HUD controller under this object. Select
 * re-parents the selecter, cancels any pending selection and a frame later selects the component.
 * Components that don't customize selection first get the generic selecter placed and restarted;
 * customized ones handle visuals in their own Select. UpdateState defers a callback to end of
 * frame, and extra requests while one is pending are dropped. Disabling stops every coroutine.
 */
using System;
using System.Collections;
using System.Linq;
using Acme.Gui;
using InteractableInterface.Interfaces;
using InteractableInterface.Models;
using InteractableInterface.StandartView;
using UnityEngine;
using Object = UnityEngine.Object;
 
namespace InteractableInterface.View
{
    public class InteractableView : MonoBehaviour, IInteractableWindow
    {
        [SerializeField] private InteractableSelecter _selecterPref;
        private InteractableSelecter _selecter;
        private Coroutine _routine;
        private Coroutine _routineUpdate;
        private ComponentData _currentComponent;

        public string WindowUid => "Main";
        private Transform _hudInterface;
        private Transform _controllerInterface;
        
        /// <summary>
        /// Forwards to the selecter, so it is valid only after Awake.
        /// </summary>
        public void SetVisible(bool on)
        {
            _selecter.SetVisible(on);
        }

        public bool IsActive => gameObject.activeSelf;

        public void Listen(Action onUpdate)
        {
            // Plain assignment to the event replaces every existing subscriber.
            _updateState = onUpdate;
        }

        public void Unlisten()
        {
            _updateState = null;
        }

        public event Action _updateState;

        private void Awake()
        {
            _selecter = Instantiate(_selecterPref);
            // Awake needs both HUD objects in the scene; a missing one makes the .transform access
            // throw.
            _hudInterface = FindObjectOfType<UIHudInterface>().transform;
            _hudInterface.SetParent(transform);
            _controllerInterface = FindObjectOfType<UIHudController>().transform;
            _controllerInterface.SetParent(transform);
        }

        public void Select(ComponentData component, bool isMainScreen)
        {
            // The main screen uses the controller parent; otherwise the HUD parent is used.
            var parent = !isMainScreen ? _hudInterface : _controllerInterface;
            _selecter.transform.SetParent(parent);
            _selecter.transform.SetAsLastSibling();
            // The stop comes before the null check, so Select(null, …) still cancels a pending
            // selection.
            if (_routine != null)
                StopCoroutine(_routine);
            if (component == null || component.Transform == null) return;
            _routine = StartCoroutine(SelectObject(component));
        }

        private IEnumerator SelectObject(ComponentData component)
        {
            yield return null;
            if (!component.IComponent.IsCustomizedSelect)
            {
                _selecter.Select(component.Transform, component.IComponent.Type,
                    component.IComponent.ForcedDirection, component.IComponent.WithShadow,
                    component.IComponent.ParentUp);
                // The off/on cycle reruns the selecter's OnEnable, restarting its hand coroutine
                // even when it was already active.
                yield return SetActive();
            }

            component.IComponent.IsSelected = true;
            component.IComponent.Select();
            _routine = null;
        }

        private IEnumerator SetActive()
        {
            _selecter.gameObject.SetActive(false);

            yield return null;

            _selecter.gameObject.SetActive(true);
        }

        public void Deselect(ComponentData component)
        {
            // The component must be non-null; only non-customized components use the shared
            // selecter.
            if(!component.IComponent.IsCustomizedSelect)
                _selecter.Deselect();

            component.IComponent.Deselect();
            component.IComponent.IsSelected = false;
        }

        public void UpdateState(Action update)
        {
            try
            {
                // Coroutines cannot start on an inactive object, so such calls are ignored. A
                // request made while another is pending is dropped, not queued.
                if (gameObject != null && gameObject.activeInHierarchy && _routineUpdate == null && update!=null)
                    _routineUpdate = StartCoroutine(WaitUpdate(update));
            }
            catch (Exception e)
            {
                Debug.LogErrorFormat("[{0}] UpdateState _ {2} {1}", GetType(), e.Message, e.StackTrace);
            }
        }

        private IEnumerator WaitUpdate(Action update)
        {
            yield return new WaitForEndOfFrame();
            update?.Invoke();
            // Clearing the handle lets the next UpdateState start a new wait.
            _routineUpdate = null;
        }

        private void OnDisable()
        {
            // The handle is reset, so UpdateState works again after re-enabling. StopAllCoroutines
            // also cancels a pending SelectObject.
            _routineUpdate = null;
            StopAllCoroutines();
        }
    }
}
