/*
 * Fills the quest popup. The title and text are localized from the quest name, and each step slot
 * in the view is shown or hidden according to the quest's progress. Step titles come from
 * description entries named after the quest and the step number, with counters appended unless the
 * title ends in '#'.
 */
using Containers.Models;
using Quests;
using Acme.Localization.Controllers;
using Acme.Helpers;
using InteractableDescription.Abstracts;
using InteractableDescription.Enums;
using InteractableDescription.Test;
using InteractableDescription.Views;
using UnityEngine;

namespace InteractableDescription.Managers
{
    public class QuestDescriptionManager : BaseDescriptionManager
    {
        public override ObjectDescriptionType Type => ObjectDescriptionType.Quest;
        public override DescriptionType TypeDescription => DescriptionType.Quest;

        private readonly DescriptionBase _db;
        private readonly LocalizationManager _localization;
        private readonly QuestManager _questManager;

        public QuestDescriptionManager(DescriptionBase db,
                                      LocalizationManager localization,
                                      QuestManager questManager)
        {
            _db = db;
            _localization = localization;
            _questManager = questManager;
        }

        public override void Show(BaseObjectDescription obj,
                                  BaseDescription description)
        {

            QuestDescription view = (QuestDescription)description;

            string questName = _localization.Get("Quest.Name", obj.Name);
            string questDescription = _localization.Get("Quest.Description", obj.Name);

            QuestProgress progress = _questManager.GetQuestProgress(obj.Name);
            int currStep = 0;
            // Slots are matched to progress steps by index. With 4 slots and 2 steps, slots 1 and
            // 2 use the entries "Q.Step1" and "Q.Step2", and slots 3 and 4 are deactivated.
            foreach (Views.Helpers.QuestStep step in view.Steps)
            {
                if (currStep + 1 > progress.Steps.Length)
                {
                    GameObjectHelpers.Deactivate(step);
                    // currStep is not advanced here, so every later slot is also past the end and
                    // is deactivated.
                    continue;
                }
                StepProgress stepProgress = progress.Steps[currStep];
                GameObjectHelpers.Activate(step);
                Description description1 = _db.GetDescription($"{obj.Name}.Step{currStep + 1}");
                string stepName = _localization.Get(description1.TitleKey);
                // A trailing '#' marks a step without a counter: "Collect#" shows "Collect", while
                // "Collect" with 3 of 5 done shows "Collect 3/5".
                if (stepName.EndsWith("#"))
                {
                    stepName = stepName.TrimEnd('#');
                    step.Set(stepName, stepProgress.IsFinish);
                }
                else
                {
                    step.Set($"{stepName} {stepProgress.Now}/{stepProgress.Need}", stepProgress.IsFinish);
                }
            
                currStep++;
            }
            // The view also receives the object's OnHide method.
            view.Init(questName, 
                      questDescription, 
                      (RectTransform)obj.transform, 
                      obj.OnHide);
            obj.Init(description.transform, description.Draw);

        }
    }
}
