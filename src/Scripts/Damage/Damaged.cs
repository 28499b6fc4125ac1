/*
 * Carries a hit's target object and its damage amount.
 */
using System;
using Survival.Ai.Enemy.Interfaces;
using UnityEngine;
using Zenject;

namespace DamageSystem
{
    public class Damaged
    {
        public GameObject Object;
        public float      Value;
    }
}
