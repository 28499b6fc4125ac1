/*
 * Serializable tool data: animation names, damage delay, per-state audio clips and the mesh
 * object.
 */
using System;
using UnityEngine;

namespace Survival.Models
{
    [Serializable]
    public class Tools
    {
        public string Name;
        public string Draw;
        public string Use;
        public float DelayDamage;
        public ToolsAudio[] Clips;
        public GameObject MeshObject;
    }
    
    [Serializable]
    public class ToolsAudio
    {
        public ToolsAudioState AudioState;
        public AudioClip[] Clips;
    }

    [Serializable]
    public class ToolsSettings
    {
        public string Name;
        public GameObject ObjectMesh;
        public string Draw;
        public string Use;
        public float DelayDamage;
    }
}
