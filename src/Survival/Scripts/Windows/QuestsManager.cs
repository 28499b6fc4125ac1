/*
 * Quests window. The constructor picks the "QuestsNew" panel from the injected panel list; Show
 * attaches it to the view's main area (plus the health panel on top in the "Game" scene) and Hide
 * detaches it. Listen resets replace state and wires both the view and the panel, and closing
 * fires OnBack, then AddBufferedItem, then the callback stored by Open. Open also sets the static
 * QuestsNewManager.OpenQuest, so the quest to focus is passed through shared static state rather
 * than through this instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Construct.Replace.Signals;
using Survival.Interfaces;
using Survival.Signals;
using Survival.Views.UIView;
using Survival.Windows.Panels;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;

namespace Survival.Windows
{
    using Acme.Gui.Signals;

    public class QuestsManager : AbstractWindowManager, IRootWindow, IOpen<QuestsManager.OpenQuestPanelValue>
    {
        private readonly UIQuestsView _view;
        private readonly OnBack _onBack;
        private readonly HealthManager _healthManager;
        private readonly AddBufferedItem _addBufferedItem;
        private readonly ReplaceSignals _replaceSignals;
        private readonly List<IQuest> _panels;
        private readonly IQuest _questPanel;
        private bool _isPause;
        
        // if not null, called when the window is closed
        private Action _onClose;

        public QuestsManager(
            UIQuestsView view,
            OnBack onBack,
            List<IQuest> panels,
            HealthManager healthManager,
            ReplaceSignals replaceSignals,
            AddBufferedItem addBufferedItem
        ) : base(view)
        {
            _panels = panels;
            _healthManager = healthManager;
            // Single throws when no panel, or more than one panel, has uid "QuestsNew", so the
            // injected list must hold exactly one such panel.
            _questPanel = Find("QuestsNew");
            _view = view;
            _onBack = onBack;
            _replaceSignals = replaceSignals;
            _addBufferedItem = addBufferedItem;

            Debug.Log("Survival.Windows----QuestsManager=========>   " + _view.name);
        }

        public override void Hide(Action onComplete)
        {
            // Pairs with the attach in Show, so each show and hide cycle attaches and removes the
            // panel once.
            _view.DetachPanel(_questPanel);

            base.Hide(onComplete);
        }

        public override void Show()
        {
            Debug.Log("Survival.Windows----QuestsManager=========>   " + _view.name);

            _view.AttachMain(_questPanel);
            
            // The health panel is attached only when the active scene's name is exactly "Game"; in
            // other scenes the top area is left untouched.
            if(SceneManager.GetActiveScene().name == "Game")
                _view.AttachTop(_healthManager);

            base.Show();
        }

        public override void Listen()
        {
            // Replace state is reset every time the window starts listening, before the close
            // callback and panel are wired.
            _replaceSignals.ResetReplace.Fire();

            _view.Listen(Close);
            _questPanel.Listen();
        }

        public override void Unlisten()
        {
            _view.Unlisten();
            _questPanel.Unlisten();
        }

        private void Close()
        {
            // Order matters to listeners: OnBack first, then the buffered-item signal, then the
            // caller's callback.
            _onBack.Fire();
            _addBufferedItem.Fire();
            _onClose?.Invoke();
        }

        private IQuest Find(string search)
        {
            return _panels.Single(x => x.Uid == search);
        }
        
        public void Open(OpenQuestPanelValue value)
        {
            // Both values overwrite earlier ones: a value built from a quest uid sets _onClose to
            // null, and one built from a callback sets OpenQuest to the empty string.
            _onClose = value.OnClose;
            QuestsNewManager.OpenQuest = value.OpenQuest;
        }

        public class OpenQuestPanelValue
        {
            public Action OnClose;

            public string OpenQuest;

            public OpenQuestPanelValue(Action onClose)
            {
                OnClose = onClose;
                OpenQuest = string.Empty;
            }

            public OpenQuestPanelValue(string openQuest)
            {
                OpenQuest = openQuest;
                OnClose = null;
            }
        }
    }
}
