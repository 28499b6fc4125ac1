/*
 * Listens from construction. Each quest Awake is looked up by uid, and a quest flagged Message and
 * not Quiet fires a text Show keyed on its uid, then a Hide ShowTime seconds later. Both listeners
 * are dropped on UnloadLevel, so an instance serves one scene.
 */
using DG.Tweening;
using LoadLevelManager.Signals;
using Quests.Signals;
using Survival.Signals;

namespace Quests
{
    // A quest marked Message shows its text ("Quest.Message.<uid>") for a while when it starts.
    public class QuestTextMessage
    {
        private const float ShowTime = 4f;

        private readonly QuestsDatabase _db;
        private readonly QuestSignals _questSignals;
        private readonly TextMessageSignals _textMessage;
        private readonly UnloadLevel _unloadLevel;

        public QuestTextMessage(QuestsDatabase db, QuestSignals questSignals, TextMessageSignals textMessage,
            UnloadLevel unloadLevel)
        {
            _db = db;
            _questSignals = questSignals;
            _textMessage = textMessage;
            _unloadLevel = unloadLevel;

            _questSignals.Awake.Listen(OnAwake);
            _unloadLevel.Listen(Dispose);
        }

        private void OnAwake(string uid)
        {
            var quest = _db.Get(uid);
            if (quest == null || !quest.Message || quest.Quiet)
            {
                return;
            }
            _textMessage.Show.Fire("Quest.Message." + uid, null);
            // The hide runs through a DOTween delayed call after four seconds; the call is not
            // stored, so nothing here cancels it.
            DOVirtual.DelayedCall(ShowTime, () => _textMessage.Hide.Fire());
        }

        private void Dispose()
        {
            _questSignals.Awake.Unlisten(OnAwake);
            _unloadLevel.Unlisten(Dispose);
        }
    }
}
