/*
 * Decides whether the player may sail to an island by checking its requirements against
 * constructions that are already built and items held in a stack container. When a requirement is
 * unmet, it opens a request window that describes that requirement and reports failure. It also
 * passes island cost lookups through to the same requirement data.
 */
using System.Linq;
using Acme.Gui.Controllers;
using Acme.Gui.Signals;
using Construct.Controllers;
using Survival.Islands.Data;
using Survival.Islands.View.Windows.Managers;
using UnityEngine;
using Containers.Controllers; 

namespace Survival.Islands
{
    public class IslandCheckConditions
    {
        /// <summary>
        /// Payload for the request window: the island's full requirement set, the island model and
        /// the single requirement that failed.
        /// </summary>
        public class DataForRequirementWindow
        {
            public IslandRequiredModel Requirements;
            public IslandModel Model;
            public IslandRequiredModel.Requirement Need;

            public DataForRequirementWindow(IslandRequiredModel requirements, IslandModel model,
                IslandRequiredModel.Requirement need)
            {
                Requirements = requirements;
                Model = model;
                Need = need;
            }
        }

        private readonly Builder _builder;
        private readonly WindowsController _windows;
        private readonly StackContainer _container;
        private IslandRequired _required;

        private OpenSignal<NoBoatWindowManager, string> _noBoatWindow;
        private OpenSignal<RequestManager, DataForRequirementWindow> _conditionsWindow;

        public IslandCheckConditions(Builder builder, WindowsController windows,
            IslandRequired required, StackContainer container
        )
        {
            _builder = builder;
            _windows = windows;
            _required = required;
            _container = container;
        }

        /// <summary>
        /// An island with no requirement data counts as allowed; only a missing entry outside
        /// archipelago 0 is logged. Requirements are checked in list order and only the first unmet
        /// one is shown. Construction requirements ask the builder whether Count copies are built.
        /// Any other requirement compares the container count, so needing 5 while holding 3 fails,
        /// but holding 5 passes.
        /// </summary>
        public bool CheckRequirements(IslandModel model)
        {
            Index index = model.Index;
            IslandRequiredModel requirement = _required.GetRequirements(index);
            if (requirement == null)
            {
                if (index.Archipelago == 0)
                    return true;
                Debug.LogError("[IslandCheckConditions] can't find requirements for island " + index);
                return true;
            }

            IslandRequiredModel.Requirement requir = null;
            foreach (IslandRequiredModel.Requirement req in requirement.Requirements)
            {
                if (req.Constructions)
                {
                    if (_builder.IsBuild(req.Uid, req.Count))
                        continue;
                    requir = req;
                    break;
                }

                int count = _container.Count(req.Uid);
                if (count >= req.Count)
                    continue;

                requir = req;
                break;
            }

            if (requir == null)
                return true;
            // The window signal is fetched fresh on each failure and fired with the failed
            // requirement, then the caller gets false.
            _conditionsWindow = _windows.Window<RequestManager, DataForRequirementWindow>();
            _conditionsWindow.Fire(new DataForRequirementWindow(requirement, model, requir));
            return false;
        }

        public IslandRequiredModel.CostModel GetCost(Index island) => _required.GetCost(island);
    }
}
