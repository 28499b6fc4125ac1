/*
 * Serializable camera state, defaulting to a 20° downward tilt about the x axis, a shoulder offset
 * of -6, a center at (1, 0, 1) and a perspective projection.
 */
using System;
using Survival.PhotoMode.Camera.Controllers;
using UnityEngine;

namespace Survival.PhotoMode.Camera
{
    [Serializable]
    public class CameraData
    {
        public bool isCenter = true;
        public bool isRotation = true;
        public bool isShoulder = true;
        public bool Orthographic;
        public Vector3 Center;
        public Quaternion Rotation;
        public float Shoulder;
        public CameraControllers Controller;

        public CameraData()
        {
            Rotation = Quaternion.AngleAxis(20, Vector3.right);
            Shoulder = -6;
            Center = new Vector3(1, 0, 1);
            Orthographic = false;
        }
    }
}
