/*
 * Runs a box-opening window in which each opening yields one random item from the Close2 drop
 * container. Each opening is paid for by watching a video or by spending dublons, and its price
 * comes from the ArmyBox setting's Costs array. Show resets the step counter and the view. OnVideo
 * takes payment, OnOpen rolls the item and sends it to the inventory, and OnSpaceEnough advances
 * the step once the item fits. Closing after at least one opening removes and destroys the drop
 * container before firing the back signal.
 */
using System;
using Acme.Gui.Abstractions;
using Acme.Gui.Signals;
using Advertising.Enums;
using Boxes;
using Containers.Models;
using Dublons.Signals;
using DefaultNamespace;
using DropContainers.Resource;
using Survival.Controllers;
using Survival.Signals;
using Survival.Views.UIView;
using Things.Models;
using Installers;
using Zenject;
using UnityEngine;

namespace Survival.Windows
{
    public class ArmyBoxOpenManager : AbstractWindowManager
    {
	    private readonly UIArmyBoxOpenView _view;
	    private readonly AdvertiseShow _advertise;
	    private readonly DublonSignals _dublonSignals;
	    private readonly BoxSetting _setting;
	    private readonly DropContainers.Resource.DropContainers _dropContainers;
	    private readonly Items _items;
	    private readonly AddItemGroup _addItems;
	    private readonly RemoveDropContainer _removeDropContainer;
	    private readonly DestroyDropContainer _destroyDropContainer;
	    private readonly OnBack _onBack;
	    private readonly InventoryObserver _inventoryObserver;
	    
	    /// <summary>
	    /// Index into _setting.Costs for the next opening. It also counts the openings that reached
	    /// OnSpaceEnough since the last Show.
	    /// </summary>
	    private int _stepOpenPrize;
	    /// <summary>
	    /// Guards ListenWindow and UnlistenWindow so the view's handlers are attached at most once,
	    /// even though Show may run many times.
	    /// </summary>
	    private bool _isListen;
	    public  ArmyBoxOpenManager(UIArmyBoxOpenView view, AdvertiseShow advertise, DublonSignals dublonSignals, BoxSettings settings, DropContainers.Resource.DropContainers dropContainers, Items items, AddItemGroup addItems, RemoveDropContainer removeDropContainer, DestroyDropContainer destroyDropContainer, OnBack onBack, InventoryObserver inventoryObserver) : base(view)
	    {
		    _view = view;
		    _advertise = advertise;
		    _dublonSignals = dublonSignals;
		    _dropContainers = dropContainers;
		    _items = items;
		    _addItems = addItems;
		    _removeDropContainer = removeDropContainer;
		    _destroyDropContainer = destroyDropContainer;
		    _onBack = onBack;
		    _inventoryObserver = inventoryObserver;
		    _setting = settings.Get("ArmyBox");
	    }
	    
	    public override void Show()
	    {
		    Debug.Log($"{nameof(Survival)}.{nameof(Windows)}---{nameof(ArmyBoxOpenManager)}=======>  {_view.name}");
		    base.Show();
		    _stepOpenPrize = 0;
		    // The flag is true only for a nonzero cost. For example, Costs {0, 50} makes the first
		    // opening a free video and the second cost 50.
		    _view.SetCoinsButton(_setting.Costs[0] != 0, _setting.Costs[0]);
		    _view.ShowOpenButton(true);
		    _view.ClearPrizes();
		    ListenWindow();
	    }

	    private void ListenWindow()
	    {
		    if (_isListen)
		    {
			    return;
		    }

		    _view.ListenWindow(OnClose, OnVideo);
		    _isListen = true;
	    }

	    public void UnlistenWindow()
	    {
		    if (!_isListen)
		    {
			    return;
		    }

		    _view.UnlistenWindow();
		    _isListen = false;
	    }
	    
	    private void OnClose()
	    {
		    // The drop container is removed only if at least one prize was taken; closing without
		    // opening leaves it in place.
		    if (_stepOpenPrize >= 1)
		    {
			    _removeDropContainer.Fire();
			    _destroyDropContainer.Fire();
		    }
		    _onBack.Fire();
	    }
	    
	    private void OnVideo()
	    {
		    // Nothing is shown or charged unless the backpack has room for one more item.
		    if (!_inventoryObserver.BackpackEnoughSpaceCountIs(1))
		    {
			    return;
		    }
		    
		    if (_setting.Costs[_stepOpenPrize] == 0)
		    {
			    _advertise.ShowVideo("box", OnOpen, null);
		    }
		    else
		    {
				// The dublon callback carries no result, so success is passed to OnOpen
				// explicitly.
				_dublonSignals.DublonSubtract.Fire(_setting.Costs[_stepOpenPrize], () => { OnOpen(Result.Success); }, null, "open_close2box");
		    }
	    }

	    private void OnOpen(Result result)
	    {
		    if (result != Result.Success)
		    {
			    return;
		    }
		    
		    var dropContainer = _dropContainers.Get(DropContainers.TypeDropContainers.Close2);
		    // Random.Range with int bounds excludes the upper bound, so with 3 content items the
		    // index is 0, 1 or 2, each equally likely.
		    var item = _items.Get(dropContainer.Content.Items[UnityEngine.Random.Range(0, dropContainer.Content.Items.Count)].Name);
		    var count = 1; 
		    _view.AddPrizeForShow(item, count);
		    var cell = new Cell();
		    cell.Put(item, count);
		    var data = new InventoryObserver.Data
		    {
			    Cells = new []{cell},
			    OnSpaceEnough = OnSpaceEnough,
			    Placement = "ArmyBox"
		    };
		    _addItems.Fire(data);
	    }

	    private void OnSpaceEnough()
	    {
		    _stepOpenPrize++;
		    if (_stepOpenPrize >= _setting.Costs.Length)
		    {
			    _view.ShowOpenButton(false);
		    }
		    else
		    {
			    _view.SetCoinsButton(_setting.Costs[_stepOpenPrize] != 0, _setting.Costs[_stepOpenPrize]);
		    }
	    }
	    
        public override void Listen()
        {
        }
    }
}
