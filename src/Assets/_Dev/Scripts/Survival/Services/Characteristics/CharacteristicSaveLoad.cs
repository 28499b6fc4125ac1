using Acme.Cloud.DataService.Interfaces;
using Survival.Models;
using Survival.Scales.Interfaces;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Survival.Scales
{
    /// <summary>
    /// класс для сохранения и загрузки характеристик
    /// </summary>
    public class CharacteristicSaveLoad
    {
        [Serializable]
        private class Saver
        {
            public Data[] Datas;

            public Saver(Data[] datas)
            {
                Datas = datas;
            }
        }

        [Serializable]
        public class Data
        {
            public string Uid;
            public int Value;
            public Helpers.Range Range;
        }

        private readonly IDataService _dataService;
        private string _saveKey;

        public CharacteristicSaveLoad(IDataService dataService)
        {
            _dataService = dataService;
            // The key is derived from the class name, so renaming this class makes earlier saves
            // unreachable.
            _saveKey = SettingsPrefs.GetKey(GetType().Name);
        }

        /// <summary>
        /// сохранить характеристики
        /// </summary>
        public void Save(Dictionary<string, ICharacteristic> _data)
        {
            Data[] dataList = DicToList(_data);
            var save = new Saver(dataList);
            _dataService.SetObject(_saveKey, save);
        }

        /// <summary>
        /// отдает сохранённые данные о всех характеристиках игрока
        /// </summary>
        public Data[] Load()
        {
            // With no saved key an empty array is returned; CharacteristicsManager treats that as
            // no save and starts anew.
            if (_dataService.Has(_saveKey))
            {
                var load = _dataService.GetObject<Saver>(_saveKey);
                return load.Datas;
            }
            return new Data[] { };
        }

        private Data[] DicToList(Dictionary<string, ICharacteristic> datas)
        {
            var list = new Data[datas.Count];
            int n = 0;

            foreach (var pair in datas)
            {
                ICharacteristic c = pair.Value;

                // Uid comes from the characteristic's Name, which CharacteristicScale takes from
                // the asset uid, so Load can find the asset entry again.
                var data = new Data
                {
                    Uid = c.Name,
                    Value = c.Value,
                    Range = new Helpers.Range(c.Min, c.Max)
                };

                list[n++] = data;
            }
            return list;
        }
    }
}
