/*
 * View of the game-over statistics window: a heading, an optional hint line, three statistic
 * numbers and a Next button, hidden by an animator state followed by deactivation.
 */
using System;
using Acme.Gui.Abstractions;
using Acme.Helpers;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.GameOver
{
    public class StatisticsWindowView : AbstractWindowPrefab
    {
        [SerializeField] private Animator _animator;
        [SerializeField] private Text _heading;
        [SerializeField] private Text _subHeader;
        [SerializeField] private Text _gameTime;
        [SerializeField] private Text _sharkKills;
        [SerializeField] private Text _resource;
        [SerializeField] private Button _next;
       
        public void SetHeading(string text) => _heading.text = text;
        
        public void SetSubheader(string text) => _subHeader.text = text;

        /// <summary>
        /// Expects at least three values, in the order days, kills, resources.
        /// </summary>
        public void Show(long[] statistic)
        {
            Debug.Log($"Survival.GameOver---StatisticsWindowView=======>  {gameObject.name}");
            _gameTime.text = statistic[0].ToString();
            _sharkKills.text = statistic[1].ToString();
            _resource.text = statistic[2].ToString();
        }

        /// <summary>
        /// Sets the animator's "Hide" flag, then 0.5 s later, ignoring time scale, deactivates the
        /// window and runs onComplete.
        /// </summary>
        public override void Hide(Action onComplete)
        {
            _animator.SetBool("Hide", true);
            
            DOVirtual.DelayedCall(0.5f, () => {
                gameObject.SetActive(false);
                onComplete();
            }, true);
        }

        /// <summary>
        /// The Next button invokes onNext until Unlisten is called.
        /// </summary>
        public void Listen(Action onNext)
        {
            _next.ListenClick(onNext);
        }

        public override void Unlisten()
        {
            _next.UnlistenAll();
        }
    }
}
