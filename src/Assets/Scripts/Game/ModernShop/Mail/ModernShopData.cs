/*
 * A ScriptableObject asset that describes the shop layout. It holds an ordered list of rubrics
 * (tabs), each with banners and cells placed on numbered lines, and a table of ribbon colors.
 * Callers find rubrics by their list index. The three GetRubric* lists follow that same order, and
 * GetRubricPosition turns a uid or type into that index.
 */
using System;
using System.Collections.Generic;
using DefaultNamespace.ModernShop.Banners;
using Survival.Models;
using UnityEngine;
using UnityEngine.Serialization;

namespace DefaultNamespace.ModernShop
{
    [CreateAssetMenu(menuName = "IAPs/ModernShop", fileName = "ModernShop")]
    public class ModernShopData : DownloadableScriptableObject
    {
        [SerializeField] private List<RibbonColors> _ribbonColorses;
        /// <summary>
        /// The attribute keeps data that was saved under the old field name.
        /// </summary>
        [FormerlySerializedAs("_modernShop")][SerializeField] private List<ModernShopRubric> _modernShop;

        public List<string> GetRubricNames()
        {
            var result = new List<string>();
            
            foreach (var rubric in _modernShop)
            {
                result.Add(rubric.Uid);
            }
            return result;
        }
        
        public List<string> GetRubricIcons()
        {
            var result = new List<string>();
            
            foreach (var rubric in _modernShop)
            {
                result.Add(rubric.Icon);
            }
            return result;
        }
        
        public List<TypeModernShopRubric> GetRubricTypes()
        {
            var result = new List<TypeModernShopRubric>();
            
            foreach (var rubric in _modernShop)
            {
                result.Add(rubric.Type);
            }
            return result;
        }
        
        /// <summary>
        /// Returns -1 when no rubric has that uid, as List.FindIndex does.
        /// </summary>
        public int GetRubricPosition(string uid)
        {
            return _modernShop.FindIndex(x => x.Uid == uid);
        }
        public int GetRubricPosition(TypeModernShopRubric type)
        {
            return _modernShop.FindIndex(x => x.Type == type);
        }
        
        public List<ModernShopBannerType> GetBanners(int index)
        {
            return _modernShop[index].Banners;
        }
        
        public int GetAmountLinesInRubric(int index)
        {
            var rubric = _modernShop[index];
            var maxLine = 0;
            for (int i = 0; i < rubric.Cells.Count; i++)
            {
                if (rubric.Cells[i].Line > maxLine)
                {
                    maxLine = rubric.Cells[i].Line;
                }
            }

            return maxLine + 1;
        }

        /// <summary>
        /// Cells keep their order in the list within each line.
        /// </summary>
        public List<ModernShopCell> GetCells(int indexRubric, int line)
        {
            var cells = _modernShop[indexRubric].Cells;
            return cells.FindAll(x => x.Line == line);
        }
        
        /// <summary>
        /// Expects a rubric of that type to exist, because the result of Find is used without a
        /// check.
        /// </summary>
        public List<ModernShopCell> GetCellsInRubric(TypeModernShopRubric rubricType)
        {
            return _modernShop.Find(x => x.Type == rubricType).Cells;
        }

        /// <summary>
        /// Types missing from the table fall back to black.
        /// </summary>
        public Color GetRibbonColor(TypeRibbon type)
        {
            var res = _ribbonColorses.Find(x => x.Type == type);
            return res != null ? res.Color : Color.black;
        }

        [Serializable]
        public class RibbonColors
        {
            public TypeRibbon Type;
            public Color Color;
        }
    }
}
