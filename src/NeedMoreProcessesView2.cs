/*
 * Shows one icon per purchased process under a container transform and formats each icon's
 * remaining time. Set destroys the previous icons and instantiates new ones from the prefab, one
 * per data entry. It also keeps the day labels, which the time formatting needs. SetTimers then
 * updates the icons by index, and RemoveTimer destroys a single one.
 */
using System.Collections.Generic;
using Survival.Controllers.Processes.Windows.BuyMore;
using UnityEngine;

namespace Survival.Controllers.Windows.NeedMore
{
    public class NeedMoreProcessesView2 : NeedMoreProcessesView
    {
        [SerializeField]
        private Transform _icons;
        [SerializeField] 
        private NeedMoreIcon _prefab;

        /// <summary>
        /// Stored by Set and read by CreateStringFromTime, so SetTimers must not run before the
        /// first Set.
        /// </summary>
        private string[] _days;
        private List<NeedMoreIcon> _list = new List<NeedMoreIcon>();
        
        public void Set(List<ProcessesManager.PurchasedProcesses> data, string[] hours, string[] days, int[] time)
        {
            _days = days;
            ClearList();
            // time[i] is read for each data entry, so the time array must be at least as long as
            // data.
            for (int i = 0; i < data.Count; i++)
            {
                var icon = Instantiate(_prefab, _icons);
                icon.Set(data[i].Id, time[i], hours, days);
                _list.Add(icon);
            }
        }

        public void RemoveTimer(int index)
        {
            // Out-of-range indexes are ignored. So are entries whose object Unity has already
            // destroyed, since Unity's overloaded == reports those as null.
            if (index < 0 || index >= _list.Count || _list[index] == null)
            {
                return;
            }
            Destroy(_list[index].gameObject);
            _list.RemoveAt(index);
        }

        private void ClearList()
        {
            foreach (var i in _list)
            {
                Destroy(i.gameObject);
            }
            _list.Clear();
        }

        public void SetTimers(float[] remainingTime)
        {
            // The loop is driven by the icon count, so remainingTime needs at least that many
            // values.
            for (int i = 0; i < _list.Count; i++)
            {
                _list[i].SetTimer(CreateStringFromTime(remainingTime[i]));
            }
        }

        private string CreateStringFromTime(float time)
        {
            var intTime = (int)time;

            // Times under one day become hh:mm:ss. For example, 3725 s gives 3725/3600 = 1 hour,
            // 125/60 = 2 minutes and 125%60 = 5 seconds, shown as "01:02:05".
            if (time < 24 * 3600)
            {
                var hours = intTime / 3600;
                var minutes = (intTime % 3600) / 60;
                var seconds = (intTime % 3600) % 60;

                return hours.ToString("D2") + ':' + minutes.ToString("D2") + ':' + seconds.ToString("D2");
            }

            // Whole days, truncated. For example, 190000 s gives 2, which picks _days[1]; any
            // count of 3 or more uses _days[2].
            var daysAmount = intTime / (24 * 3600);

            if (daysAmount == 1)
            {
                return daysAmount + " " + _days[0];
            }
            if (daysAmount == 2)
            {
                return daysAmount + " " + _days[1];
            }

            return daysAmount + " " + _days[2];
        }
    }
}
