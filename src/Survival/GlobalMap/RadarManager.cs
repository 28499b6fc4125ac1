/*
 * Tracks which regions have a radar unlock in progress and opens them. Region names are parsed to
 * numbers, the numbers live in a DataJson that Initialize loads or creates empty, and
 * SetRegionInProgress saves it after each addition. SetRegionOpen reports analytics, opens the
 * region in GlobalMapManager, notifies the HUD and drops the number from the list.
 */
using System.Collections.Generic;
using System.Linq;
using Acme.Cloud.DataService.Interfaces;
using Adrvertise;
using Survival.Windows.Panels;
using Zenject;

namespace Survival.GlobalMap
{
	/// <summary>
	/// Класс отвечает за включение радара
	/// </summary>
	public class RadarManager : IInitializable
	{
		private readonly IDataService _dataService;
		private readonly GlobalMapManager _mapManager;
		private readonly AnalyticsRaft _analyticsRaft;
		private readonly HudControlsManager _hudControlsManager;
		private readonly string RADAR_MANAGER_KEY = "RadarManager.Data";
		private	DataJson _data;

		public RadarManager(IDataService dataService, GlobalMapManager mapManager, AnalyticsRaft analyticsRaft, HudControlsManager hudControlsManager)
		{
			_dataService = dataService;
			_mapManager = mapManager;
			_analyticsRaft = analyticsRaft;
			_hudControlsManager = hudControlsManager;
		}
		
		public void Initialize()
		{
			Load();
		}
		
		
		public void SetRegionOpen(string region)
		{
			int regionNum= GetNumFromString(region);
			_analyticsRaft.OpenLocation(regionNum);
			_mapManager.SetRegionOpen(regionNum);
			_hudControlsManager.OnMap();
			_data.RegionsInProgress.Remove(regionNum);
		}


		public void Clear()
		{
			_data.RegionsInProgress = new List<int>();
		}


		public bool RegionInProgress(string region)
		{
			int numRegion = GetNumFromString(region);
			return RegionInProgress(numRegion);
		}


		private bool RegionInProgress(int region)
		{
			// Matches on the parsed number, so any names with the same number count as the same
			// region.
			return _data.RegionsInProgress.Any(a => a == region);
		}

		public void SetRegionInProgress(string region)
		{
			int numRegion = GetNumFromString(region);
			_data.RegionsInProgress.Add(numRegion);
			Save();
		}
		
		private int GetNumFromString(string region)
		{
			// Takes the part after the first dot, e.g. "name.3" gives 3; a name without a dot
			// throws IndexOutOfRangeException and a non-numeric part makes int.Parse throw
			// FormatException.
			var big = region.Split('.');
			return int.Parse(big[1]);
		}
		
		
		#region Data
		[System.Serializable]
		private class DataJson
		{
			public List<int> RegionsInProgress;
		}
		
		private void Save()
		{
			_dataService.SetObject(RADAR_MANAGER_KEY, _data);
		}
		
		private void Load()
		{
			if (_dataService.Has(RADAR_MANAGER_KEY))
			{
				_data = _dataService.GetObject<DataJson>(RADAR_MANAGER_KEY);
			}
			else
			{
				_data = new DataJson
				{
					RegionsInProgress = new List<int>(),
				};
			}
		}
		#endregion
		
	}
}
