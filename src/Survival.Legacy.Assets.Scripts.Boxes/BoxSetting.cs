/*
 * Asset that holds an array of costs for each box uid and looks the entry up by uid.
 */
using System;
using System.Linq;
using Survival.Models;
using UnityEngine;

namespace Boxes
{
    [Serializable]
    public class BoxSetting
    {
        public string Uid;
        public int[] Costs;
    }

    [CreateAssetMenu(menuName = "Survival/BoxSettings",fileName = "BoxSettings")]
    public class BoxSettings : DownloadableScriptableObject
    {
        [SerializeField]
        private BoxSetting[] _settings;

        public BoxSetting Get(string uid)
        {
            // First throws InvalidOperationException when no setting has the uid; if several share
            // a uid, the first one wins.
            return _settings.First(x => x.Uid == uid);
        }
    }
}
