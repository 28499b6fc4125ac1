/*
 * Runs a shading overlay that calls back partway through. ShowShading resets the image to
 * transparent, puts it above its siblings, sets the animator trigger and records deadlines. Update
 * runs the callback once the first deadline passes. When onStart was set, the shade stays up until
 * the second deadline, then hides and shows the swim window.
 */
using System;
using Acme.Gui;
using Survival.Islands.View.Windows.View;
using UnityEngine;
using Zenject;
using UnityEngine.UI;

namespace Survival.Islands.View {
  public class Shading : MonoBehaviour {
    [SerializeField]
    private float _timeToCreateBoat;

    [SerializeField]
    private float _timeToEnd;

    [Inject]
    private SwimIslandWindow _swimWindow;

    private Animator _animator;
    private Action _action;

    private Image _image;
    
    private float _isStart;
    private float _isEnd;

    private bool _showOnStart;

    private void Start() {
      _animator = GetComponent<Animator>();
      transform.parent = FindObjectOfType<UIHudController>().transform;
    }

    public void ShowShading(Action action, bool onStart) {
      if (_image == null) {
        _image = GetComponent<Image>();
      }
      _image.color = new Color(0, 0, 0, 0);
      gameObject.SetActive(true);
      transform.SetAsLastSibling();
      _action = action;
      // Deadlines use realtimeSinceStartup, so they pass even with a time scale of zero; a value
      // of 0 tells Update that a deadline is not armed.
      _isStart = Time.realtimeSinceStartup + _timeToCreateBoat;
      if (onStart) {
        _isEnd = Time.realtimeSinceStartup + _timeToEnd;
      }
      _showOnStart = onStart;

      // ShowShading can run before Unity calls Start, so Start is called here to fetch the
      // animator and reparent under the HUD controller.
      if (_animator == null) {
        Start();
      }

      _animator.SetTrigger("Action");
    }

    private void Update() {
      if (_isStart != 0 && _isStart < Time.realtimeSinceStartup) {
        _isStart = 0;

        if (!_showOnStart) {
          gameObject.SetActive(false);
        }

        EndAction();
        return;
      }

      if (_isEnd != 0 && _isEnd < Time.realtimeSinceStartup) {
        _isEnd = 0;
        gameObject.SetActive(false);
        _swimWindow.gameObject.SetActive(true);
      }
    }

    private void EndAction() {
      _action?.Invoke();
    }
  }
}
