/*
 * Keeps started map events in a list Unity's serializer skips, mirrored by a serialized list of
 * short-field records: OnBeforeSerialize rebuilds the records from the list, and
 * OnAfterDeserialize rebuilds the list from the records.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Survival.MapEvents
{
    [Serializable]
    public class EventsStarted : ISerializationCallbackReceiver
    {
        /// <summary>
        /// Changes here reach saved data only on the next OnBeforeSerialize.
        /// </summary>
        [NonSerialized]
        public List<EventData> List = new List<EventData>();

        [SerializeField]
        private List<EventJson> _jsons = new List<EventJson>();

        public void OnBeforeSerialize()
        {
            // Cleared first so repeated serialization doesn't append duplicate records.
            _jsons.Clear();

            foreach (EventData eventData in List)
            {
                _jsons.Add(new EventJson
                {
                    U = eventData.Uid,
                    T = eventData.EndTime,
                    S = eventData.IsStart,
                    R = eventData.Rewards,
                    D = eventData.DublonPrice,
                    Q = eventData.Required
                });
            }
        }

        public void OnAfterDeserialize()
        {
            List.Clear();

            foreach (EventJson x in _jsons)
            {
                List.Add(new EventData(x.U)
                {
                    EndTime = x.T,
                    IsStart = x.S,
                    Rewards = x.R,
                    DublonPrice = x.D,
                    Required = x.Q?.Length > 0 ? x.Q : new int[2]
                });
            }
        }
    }
}
