/*
 * Serializable data for an interaction object: its id, a marker and marker distance, and a list of
 * rule-driven events. Each event carries a related item, an event name, a repeat count, a picture
 * and a button key.
 */
namespace InteractionObjects.Model
{
    using System.Collections.Generic;
    using System;
    
    [Serializable]
    public class InteractionObject
    {
        public string Uid;
        public string Marker;
        public int MarkerDistance;
        public List<EventsByRules> Events;
    }
    
    [Serializable]
    public class EventsByRules
    {
        public InteractionRules Rule;
        public string Have;
        public string Event;
        public int Repeat;
        public string Picture;
        public string ButtonKey;

        public EventsByRules(InteractionRules rule, string have, string @event, int repeat, string picture, string buttonKey)
        {
            Rule = rule;
            Have = have;
            Event = @event;
            // A negative repeat count is stored as int.MaxValue, so a value of -1 acts as
            // effectively unlimited repeats.
            Repeat = repeat >= 0 ? repeat : int.MaxValue;
            Picture = picture;
            ButtonKey = buttonKey;
        }
    }
}
