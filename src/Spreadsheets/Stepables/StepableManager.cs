/*
 * Zenject calls Tick, LateTick and FixedTick on its frame, late and fixed updates. Each method
 * walks its own list in order, skipping null entries and paused ones, and IsPaused is checked
 * again every call. A stepable is driven only through the lists it was injected into.
 */
using System.Collections.Generic;
using Zenject;

namespace Spreadsheets.Stepables
{
    // Drives the scene's stepables from Zenject's frame hooks: every one that is not paused is stepped once a frame.
    public class StepableManager : ITickable, ILateTickable, IFixedTickable
    {
        private readonly List<IStepable> _stepables;
        private readonly List<ILateStepable> _lateStepables;
        private readonly List<IFixedStepable> _fixedStepables;

        public StepableManager(List<IStepable> stepables, List<ILateStepable> lateStepables, List<IFixedStepable> fixedStepables)
        {
            // A null list becomes an empty one, so the tick loops never need a null check.
            _stepables = stepables ?? new List<IStepable>();
            _lateStepables = lateStepables ?? new List<ILateStepable>();
            _fixedStepables = fixedStepables ?? new List<IFixedStepable>();
        }

        public void Tick()
        {
            // Count is read again on each pass, so an item added during a step is stepped in the
            // same call; a foreach would throw on that change instead.
            for (var i = 0; i < _stepables.Count; i++)
            {
                var stepable = _stepables[i];
                if (stepable != null && !stepable.IsPaused)
                {
                    stepable.Step();
                }
            }
        }

        public void LateTick()
        {
            for (var i = 0; i < _lateStepables.Count; i++)
            {
                var stepable = _lateStepables[i];
                if (stepable != null && !stepable.IsPaused)
                {
                    stepable.LateStep();
                }
            }
        }

        public void FixedTick()
        {
            for (var i = 0; i < _fixedStepables.Count; i++)
            {
                var stepable = _fixedStepables[i];
                if (stepable != null && !stepable.IsPaused)
                {
                    stepable.FixedStep();
                }
            }
        }
    }
}
