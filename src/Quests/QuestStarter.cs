using System;
using Survival.Windows.Panels;

namespace Quests
{
    // Shows the quests that QuestManager starts, refreshes and completes: in the quests window (QuestsNewManager)
    // and on the HUD quest button (NewHudQuestManager). The window pays the rewards and reports the quest done.
    public class QuestStarter
    {
        private readonly QuestsNewManager _window;
        private readonly NewHudQuestManager _hud;
        private readonly QuestsDatabase _db;

        public QuestStarter(QuestsNewManager window, NewHudQuestManager hud, QuestsDatabase db)
        {
            _window = window;
            _hud = hud;
            _db = db;
        }

        public void Listen(Action<Quest> onDone)
        {
            _window.ListenDone(onDone);
        }

        public void Unlisten()
        {
            _window.UnlistenDone();
        }

        public void AddQuestToWindow(QuestEntry entry, QuestEntry mainQuest)
        {
            if (entry == null || _db.Get(entry.Uid) == null)
            {
                return;
            }
            _window.StartQuest(entry);
            ShowOnHud(entry, mainQuest);
            _hud.ShowNewQuest();
        }

        public void RefreshQuest(QuestEntry entry, QuestEntry mainQuest)
        {
            var quest = entry == null ? null : _db.Get(entry.Uid);
            if (quest == null || quest.Quiet)
            {
                return;
            }
            _window.RefreshQuest(entry);
            ShowOnHud(entry, mainQuest);
        }

        public void DoneQuest(QuestEntry entry)
        {
            _hud.ShowDoneQuest();
            _window.DoneQuest(entry);
        }

        // The HUD button follows the main quest line while one runs, else the given quest.
        private void ShowOnHud(QuestEntry entry, QuestEntry mainQuest)
        {
            var shown = mainQuest != null && _db.Get(mainQuest.Uid) != null ? mainQuest : entry;
            _hud.ShowButton(true, shown);
        }
    }
}
