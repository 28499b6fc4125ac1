/*
 * Holds per-container upgrade tables as a Unity asset, where each StorageModel lists levels of
 * cell count and cost. The lookups find the first level whose Size exceeds the current cell count,
 * which is the next upgrade step. Next and CurrentLevel throw when no such level exists, while
 * NextSize returns 0 instead.
 */
using System;
using UnityEngine;
using System.Linq;
using UnityEngine;

namespace Survival.Drag
{
    [CreateAssetMenu(menuName = "Backpack/BackpackSettings", fileName = "BackpackSettings")]
    public class ExtendableBackpackSettings : ScriptableObject
    {
        [SerializeField] private StorageModel[] _models;
        [SerializeField] private StorageModel[] _paidModels;
        [SerializeField] private StorageModel[] _iosModels;
        /// <summary>
        /// With levels sized 10, 15 and 20, a size of 15 selects index 2, giving nextSize 20 and
        /// that level's cost; a size of 20 or more matches nothing and throws. The first larger
        /// entry wins, so levels need ascending Size for this to be the next step.
        /// </summary>
        public void Next(string uid, int size, out int nextSize, out int nextCost)
        {
            var model = GetModel(uid);
            var levelIndex = -1;
            for (var i = 0; i < model.Levels.Length; i++)
            {
                if (model.Levels[i].Size > size)
                {
                    levelIndex = i;
                    break;
                }
            }
            if (levelIndex == -1)
                throw new Exception("Не найдена стоимость по текущему количеству ячеек");

            nextSize = model.Levels[levelIndex].Size;
            nextCost = model.Levels[levelIndex].Cost;
        }

        public int MaxSize(string uid)
        {
            var model = GetModel(uid);
            // The last level is taken as the maximum; Last throws on an empty Levels array.
            return model.Levels.Last().Size;
        }
        
        public int Maxlevel(string uid)
        {
            var model = GetModel(uid);
            // This is the number of levels, not an index, so it is one more than the highest valid
            // level index.
            var levelIndex = model.Levels.Length;

            return levelIndex;
        }
        
        /// <summary>
        /// Returns the index of the next level rather than one already reached: with sizes 10, 15
        /// and 20, a size of 12 gives 1.
        /// </summary>
        public int CurrentLevel(string uid, int size)
        {
            var model = GetModel(uid);
            var levelIndex = -1;
            for (var i = 0; i < model.Levels.Length; i++)
            {
                if (model.Levels[i].Size > size)
                {
                    levelIndex = i;
                    break;
                }
            }
            if (levelIndex == -1)
                throw new Exception("Не найден уровень по текущему количеству ячеек");

            return levelIndex;
        }
        
        public int NextSize(string uid, int size)
        {
            var model = GetModel(uid);
            var levelIndex = -1;
            for (var i = 0; i < model.Levels.Length; i++)
            {
                if (model.Levels[i].Size > size)
                {
                    levelIndex = i;
                    break;
                }
            }
            // Unlike Next, a fully upgraded container yields 0 here rather than an exception.
            if (levelIndex == -1)
                return 0;

            return model.Levels[levelIndex].Size;
        }

        StorageModel GetModel(string uid)
        {
            // Searches only _models; First throws if no model has this uid.
            return _models.First(sm => sm.Uid == uid);
        }
    }
    
    [Serializable]
    public class StorageModel
    {
        [SerializeField] private string _uid;
        [SerializeField] private Level[] _levels;

        public Level[] Levels
        {
            get { return _levels; }
        }

        public string Uid
        {
            get { return _uid; }
        }

        [Serializable]
        public class Level
        {
            public int Size;
            public int Cost;
        }
    }
}
