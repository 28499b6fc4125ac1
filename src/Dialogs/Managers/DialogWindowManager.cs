/*
 * Runs the dialog window through one dialog at a time. Open must come first; it stores the dialog
 * and resets the phrase index. Show then resets replace mode, hides interactables, and displays
 * either the incoming-call screen for Telephone dialogs or the first phrase. The view calls back
 * ShowPhrase on continue, TakeCall when the call is accepted, and Close at the end. Close restores
 * interactables, fires the back signal, and sends statistics keys, including
 * "dialogwindow.closed", the key StartDialogManager checks to release a deferred dialog.
 */
using System.Linq;
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using Construct.Replace.Signals;
using Dialogs.Enums;
using Dialogs.Models;
using Dialogs.Views;
using InteractableInterface;
using InteractableInterface.Signals;
using Statistics.Models;
using Statistics.Signals;
using Survival.Controllers;
using Zenject;

namespace Dialogs.Managers
{
    public class DialogWindowManager : AbstractWindowManager,
        IOpen<Dialog>, IPopUp
    {
        private readonly DialogWindowView _view;
        private readonly Dialogs _dialogs;
        private readonly StatisticsInc _statisticsInc;
        private readonly LocalizationManager _localization;
        private readonly OnBack _onBack;
        private readonly PlayerManager _playerManager;
        private readonly InteractableManager _interactableManager;
        private readonly ReplaceSignals _replaceSignals;
        private readonly UpdateInterfaceTree _updateInterfaceTree;
        
        private Dialog _currentDialog;
        /// <summary>
        /// Index of the next phrase to show. ShowPhrase advances it after each phrase it displays.
        /// </summary>
        private int _currentPhrase;
        /// <summary>
        /// Side of the last shown phrase, kept between calls so the next phrase can keep or flip
        /// it.
        /// </summary>
        private bool _isLeft;

        public DialogWindowManager(DialogWindowView view,
            LocalizationManager localization,
            OnBack onBack,
            PlayerManager playerManager,
            Dialogs dialogs,
            StatisticsInc statisticsInc,
            ReplaceSignals replaceSignals,
            UpdateInterfaceTree updateInterfaceTree,
            InteractableManager interactableManager) : base(view)
        {
            _view = view;
            _dialogs = dialogs;
            _statisticsInc = statisticsInc;
            _localization = localization;
            _onBack = onBack;
            _playerManager = playerManager;
            _interactableManager = interactableManager;
            _replaceSignals = replaceSignals;
            _updateInterfaceTree = updateInterfaceTree;
        }

        public override void Listen()
        {
            _view.Listen(ShowPhrase, Close, TakeCall);
        }

        public override void Show()
        {
            _replaceSignals.ResetReplace.Fire();
            _interactableManager.SetVisible(false);
            if (_currentDialog.Type == DialogType.Telephone)
            {
                ShowCall();
            }
            else
            {
                ShowPhrase();
            }
            
            base.Show();
        }

        private void ShowPhrase()
        {
            // Once the last phrase is shown, the index is past the end, so further continue clicks
            // do nothing. This also covers a dialog with no phrases.
            if (_currentPhrase < 0 || _currentPhrase >= _currentDialog.Phrases.Count) return;
            
            // For example, dialog uid "intro" at phrase 2 gives the key "intro.2.show".
            var showStatsSign = $"{_currentDialog.Uid}.{_currentPhrase}.show";
            _statisticsInc.Fire(showStatsSign);
            
            var phrase = _currentDialog.Phrases[_currentPhrase];
            var character = _dialogs.GetCharacter(phrase.CharacterUid);

            string name;
            // The first non-player line is always on the left. After that, the side flips only
            // when the speaker differs from the previous phrase's speaker, and player lines always
            // go right. For speakers A, A, B, Player, C the sides are left, left, right, right,
            // then left, because C differs from Player and flips false to true.
            if (phrase.CharacterUid != "Player")
            {
                var isFirstPhrase = _currentPhrase == 0;
                if (isFirstPhrase)
                {
                    _isLeft = true;
                }
                else
                {
                    var prevPhrase = _currentDialog.Phrases[_currentPhrase - 1];
                    if (prevPhrase.CharacterUid != phrase.CharacterUid)
                    {
                        _isLeft = !_isLeft;
                    }
                }
                
                name = _localization.Get($"Character.{character.Name}.Name");
            }
            else
            {
                _isLeft = false;
                
                name = _playerManager.GetPlayerJson().Name;
            }

            var text = _localization.Get($"{_currentDialog.Uid}.{phrase.Uid}");
            
            // Post-increment compares the index being shown, then advances it. With 3 phrases,
            // showing index 2 gives 2 >= 2, so isLast is true and the view offers close instead of
            // continue.
            var isLast = _currentPhrase++ >= _currentDialog.Phrases.Count - 1;
            _view.ShowPanel(character.Portrait, name, text, _isLeft, isLast);
        }
        
        private void ShowCall()
        {
            // The caller is the speaker of the first non-player phrase. First throws
            // InvalidOperationException if every phrase belongs to the player.
            var phrase = _currentDialog.Phrases.First(x => x.CharacterUid != "Player");
            var character = _dialogs.GetCharacter(phrase.CharacterUid);

            var name = _localization.Get($"Character.{character.Name}.Name");
            _view.ShowTelephone(character.Icon, name);
        }
        
        /// <summary>
        /// Open set the index to 0 and ShowCall does not change it, so accepting the call shows the
        /// first phrase.
        /// </summary>
        private void TakeCall()
        {
            ShowPhrase();
        }
        
        private void Close()
        {
            _interactableManager.SetVisible(true);
             _onBack.Fire();
             _statisticsInc.Fire($"dialogwindow.closed");
             // For example, dialog uid "intro" gives "intro.done".
             var endDialog = $"{_currentDialog.Uid}.done";
             _statisticsInc.Fire(endDialog);
             _updateInterfaceTree.Fire();
        }

        /// <summary>
        /// Only stores the dialog and rewinds it. Nothing is displayed until Show.
        /// </summary>
        public void Open(Dialog value)
        {
            _currentDialog = value;
            _currentPhrase = 0;
        }
    }
}
