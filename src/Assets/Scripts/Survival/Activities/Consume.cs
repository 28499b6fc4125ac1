/*
 * Activity that uses the selected container item when it is consumable and the game is not paused.
 */
using System;
using Containers.Controllers;
using Survival.Windows;
using Things.Enums;

namespace Survival.Activities
{
    public class Consume : IActivityOld
    {
        private readonly StackContainer _container;
        private readonly Consumator _consumator;
        private bool _isCheck;

        public Consume(StackContainer container, Consumator consumator)
        {
            _container = container;
            _consumator = consumator;
        }

        public ThingUse Type => ThingUse.Consume;
        public string Icon => String.Empty;
        public int Priority => 0;

        /// <summary>
        /// Caches its result in _isCheck, which Check returns, so Check reflects the last IsActual
        /// call.
        /// </summary>
        public bool IsActual(ScreenState state) =>
            _isCheck = state != ScreenState.Pause 
                       && _container.Selected() != null 
                       && _consumator.Consumable(_container.Selected().Thing);
        
        public void Act()
        {
            // Firing Storage after consumption signals that the container contents changed.
            _consumator.Consume(_container.Selected());
            _container.Storage.Fire();
        }

        public bool Check() => _isCheck;
    }
}
