/*
 * A Unity asset of event message rules. Each rule pairs a status, a condition and a number with a
 * message key.
 */
using System;
using UnityEngine;

namespace Things.Models
{
    [CreateAssetMenu(menuName = "Survival/EventParams", fileName = "EventParams")]
    public class EventParams : ScriptableObject
    {
        [Serializable]
        public class EventMessageParam
        {
            public string Status;
            public string Condition;
            public float Value;
            public string MessageKey;
        }

        public EventMessageParam[] Params = new EventMessageParam[0];
    }
}
