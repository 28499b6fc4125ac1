/*
 * Keeps a list of the enemies reported by EnemyCreate and EnemyDestroy and redraws the panel on
 * every change and on each pause signal. Refresh shows the icon of the newest enemy and the count,
 * or hides the panel while paused or when no enemy is left.
 */
using System;
using System.Collections.Generic;
using Acme.Gui.Signals;
using Other.UISupport;
using Survival.Ai.Enemy.Interfaces;
using Survival.Signals;
using Zenject;

namespace EnemyNotificationSystem.Static
{
    // Keeps the static enemy warning on while enemies attack: from EnemyCreate to EnemyDestroy; hidden during a pause.
    public class StaticENSManager : IInitializable, IDisposable
    {
        private readonly UIStaticENSPanel _view;
        private readonly EnemyCreate _enemyCreate;
        private readonly EnemyDestroy _enemyDestroy;
        private readonly Pause _pause;
        /// <summary>
        /// In order of arrival, so the last element is the newest enemy still alive.
        /// </summary>
        private readonly List<IEnemyManager> _enemies = new List<IEnemyManager>();

        private bool _isPause;

        public StaticENSManager(UIStaticENSPanel view, EnemyCreate enemyCreate, EnemyDestroy enemyDestroy, Pause pause)
        {
            _view = view;
            _enemyCreate = enemyCreate;
            _enemyDestroy = enemyDestroy;
            _pause = pause;
        }

        public void Initialize()
        {
            _enemyCreate.Listen(OnEnemyCreate);
            _enemyDestroy.Listen(OnEnemyDestroy);
            _pause.Listen(OnPause);
            // Applies the initial state at once: with no enemies yet, the panel starts hidden.
            Refresh();
        }

        public void Dispose()
        {
            _enemyCreate.Unlisten(OnEnemyCreate);
            _enemyDestroy.Unlisten(OnEnemyDestroy);
            _pause.Unlisten(OnPause);
        }

        private void OnEnemyCreate(IEnemyManager enemy)
        {
            // A repeated create signal for the same enemy does not raise the count.
            if (!_enemies.Contains(enemy))
            {
                _enemies.Add(enemy);
            }

            Refresh();
        }

        private void OnEnemyDestroy(IEnemyManager enemy)
        {
            _enemies.Remove(enemy);
            Refresh();
        }

        private void OnPause(bool isPause)
        {
            _isPause = isPause;
            Refresh();
        }

        private void Refresh()
        {
            // Drops enemies that were never reported destroyed but whose object is gone, so the
            // count does not stay too high.
            _enemies.RemoveAll(e => e == null || e.GetObject == null);
            if (_isPause || _enemies.Count == 0)
            {
                _view.Hide();
                return;
            }

            var last = _enemies[_enemies.Count - 1];
            // The panel itself shows the number only when more than one enemy attacks.
            _view.Show(UISupport.GetSprite(last.GetModel.MarkerIcon), _enemies.Count);
        }
    }
}
