/*
 * One shop layout entry: what cell type to build, for which uid, on which row of its rubric, and
 * with which ribbon.
 */
using System;
using Things.Models;
using UnityEngine;

namespace DefaultNamespace.ModernShop
{
    [Serializable]
    public class ModernShopCell
    {
        public TypeModernShopCell Type;
        public string Uid;
        /// <summary>
        /// Cells that share a Line value are built as one row.
        /// </summary>
        public int Line;
        public TypeRibbon Ribbon;
    }
}
