/*
 * Serializable story record: a string identifier plus an ordered array of steps, filled in through
 * the Unity inspector.
 */
using System;
using UnityEngine;

namespace Stories.Models
{
    [Serializable]
    public class Storie
    {
        [SerializeField] private string _uid;
        [SerializeField] private Step[] _steps;

        public string Uid => _uid;

        public Step[] Steps => _steps;
    }
}
