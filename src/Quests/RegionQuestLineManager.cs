namespace Quests
{
    // The quest line of each map region runs as event quests (EventQuestStarter, which keeps its own save);
    // SaveGameManager calls Load after a launch, a respawn and a new game, and nothing else is kept here.
    public class RegionQuestLineManager
    {
        public void Load()
        {
        }
    }
}
