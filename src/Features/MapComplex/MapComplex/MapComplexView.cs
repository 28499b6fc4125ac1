/*
 * Window prefab with two slots for the map screen: Attach parents the health panel under the top
 * transform and the map panel under the main transform.
 */
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using UnityEngine;

namespace Survival.GlobalMap.MapView.MapComplex
{
    public class MapComplexView : AbstractWindowPrefab
    {

        [SerializeField] private Transform _main;
        [SerializeField] private Transform _top;
        
        public void Attach(IPanel health, IPanel map)
        {
            health.Attach(_top);
            map.Attach(_main);
        }

        public override void Unlisten(){}
    }
}
