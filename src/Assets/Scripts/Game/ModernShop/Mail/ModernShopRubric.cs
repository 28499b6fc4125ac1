/*
 * One shop tab: an id, a type, an icon, and lists of banners and cells. The constructor starts
 * both lists empty, so adding to them right away works.
 */
using System;
using System.Collections.Generic;
using DefaultNamespace.ModernShop.Banners;
using UnityEngine;
using UnityEngine.Scripting;

namespace DefaultNamespace.ModernShop
{
    [Serializable]
    public class ModernShopRubric
    {
        public string Uid;
        public TypeModernShopRubric Type;
        public string Icon;
        public List<ModernShopBannerType> Banners;
        public List<ModernShopCell> Cells;

        public ModernShopRubric(string uid, string icon, TypeModernShopRubric type)
        {
            Uid = uid;
            Icon = icon;
            Type = type;
            Cells = new List<ModernShopCell>();
            Banners = new List<ModernShopBannerType>();
        }
    }
}
