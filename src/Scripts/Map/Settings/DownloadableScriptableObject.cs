/*
 * Base asset that stores a spreadsheet downloader string and offers an overridable Clear that does
 * nothing here.
 */
using UnityEngine;

namespace Survival.Models
{
    public class DownloadableScriptableObject : ScriptableObject
    {
        [SerializeField]
        private string _spreadSheetDownloader;

        public virtual void Clear()
        {
        }

        public string SpreadSheetDownloader => _spreadSheetDownloader;
    }
}
