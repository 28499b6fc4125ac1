/*
 * Drives the preview window shown after a shot. Open stores the sprite and callbacks from Data,
 * and Listen later passes them to the view and sets the picture. Open must therefore come before
 * Listen, or the view gets the previous or null values. Share goes straight to the supplied
 * action, save calls the supplied function and shows a hint only on success, and close fires back
 * navigation.
 */
using System;
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Survival.PhotoMode.View;
using UnityEngine;


namespace Survival.PhotoMode
{
    public class TwoButtonManager : AbstractWindowManager, IOpen<TwoButtonManager.Data>
    {
        public class Data
        {
            public Sprite Sprite;
            public Action OnShare;
            public Func<bool> OnSave;
        }
        
        private readonly OnBack _onBack;
        private readonly TwoButtonView _view;

        private Sprite _sprite;
        private Action _onShare;
        private Func<bool> _onSave;

        public TwoButtonManager(TwoButtonView view, OnBack onBack) : base(view)
        {
            _view = view;
            _onBack = onBack;
        }

        public override void Listen()
        {
            // Share is passed through unchanged, while save is wrapped so that its result can
            // decide the hint.
            _view.Listen(_onShare, OnSave, OnClose);
            _view.SetImage(_sprite);
        }

        private void OnClose()
        {
            _onBack.Fire();
        }

        private void OnSave()
        {
            // False when no download folder exists or the write failed; then the hint stays
            // hidden.
            var success = _onSave();

            if (success)
                _view.ShowHint();
        }

        public void Open(Data value)
        {
            _sprite = value.Sprite;
            _onShare = value.OnShare;
            _onSave = value.OnSave;
        }
    }
}
