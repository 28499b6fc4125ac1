/*
 * Works out once per real-time second what the shop's red mark should show and publishes it in a
 * static field. A positive value is the number of mail messages. 0 means the superbox quest is
 * active and the free rubric has not been clicked. -1 means there is nothing to mark.
 */
using DefaultNamespace.ModernShop.Mail;
using Quests;
using Spreadsheets.Stepables;
using UnityEngine;

namespace DefaultNamespace.ModernShop {
  public class RedMarkerForModernShopManager : IStepable {
    public bool IsPaused { get; }
    public static int ScoreMarked;
    public static bool FreeRubricClicked;

    private readonly MailManager _mailManager;

    /// <summary>
    /// Real-time point of the last evaluation. It is set at construction, so the first evaluation
    /// comes about one second later.
    /// </summary>
    private float _pauseTime;

    public RedMarkerForModernShopManager(MailManager mailManager) {
      _mailManager = mailManager;
      _pauseTime = Time.realtimeSinceStartup;
    }
    public void Step() {
      // Uses realtimeSinceStartup, so the one-second throttle still runs while game time is scaled
      // or paused.
      if (Time.realtimeSinceStartup < _pauseTime + 1f) {
        return;
      }
      _pauseTime = Time.realtimeSinceStartup;

      ScoreRedMark();
    }

    /// <summary>
    /// Mail wins over the quest state. For example, with 3 messages the result is 3 even when the
    /// superbox quest is active.
    /// </summary>
    private void ScoreRedMark() {
      var mail = _mailManager.CountMessages();
      if (mail > 0) {
        ScoreMarked = mail;
        return;
      }

      if (QuestManager.IsNowSuperboxQuestActive != null && !FreeRubricClicked) {
        ScoreMarked = 0;
        return;
      }

      ScoreMarked = -1;
    }
  }
}
