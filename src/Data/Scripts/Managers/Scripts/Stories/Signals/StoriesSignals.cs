/*
 * Zenject signal types for starting a story, where the string payload names the story, plus a
 * holder that receives the start signal through its constructor.
 */
using Zenject;

namespace Stories.Signals
{
    public class StoriesSignals
    {
        public class StoryStart : Signal<string, StoryStart>
        {
        }

        public class Story
        {
            public readonly StoryStart Start;

            public Story(StoryStart start)
            {
                Start = start;
            }
        }
    }
}
