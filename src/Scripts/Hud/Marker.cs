/*
 * Plain data describing one HUD marker: where it sits in the world, what icon and colors it shows,
 * when it should be drawn and what to call on click. UIHudMarkerView reads these fields on every
 * draw pass, so later edits to public fields such as Position, Hide or Scale take effect without
 * recreating the marker, while Less and the click actions are fixed at construction. The
 * constructors differ mainly in default scale, finger and click callback shape, and StationMarker
 * carries the station instance whose data the view reads for bubble timers.
 */
using Survival.Models;
using System;
using UnityEngine;

namespace Markers.Models
{
    public class Marker
    {
        /// <summary>
        /// Island markers are shown only while the player position is Ocean; Bubble markers must be
        /// StationMarker instances because the view casts them to read timer data.
        /// </summary>
        public enum Type{ Default, Bubble, Island}
        
        public string Uid;
        public string SupportUid;
        public string Icon;

        public Vector3 Position;
        public float DrawDistance;
        /// <summary>
        /// Flips the distance test in the view: false draws the marker only at DrawDistance or
        /// farther, true draws it at or within DrawDistance and, for some bubbles, beyond it.
        /// </summary>
        public readonly bool Less;
        public bool IsAlwaysVisible;

        public readonly Action OnClick;
        public readonly Action<string> OnClickWithUID;

        public Color IconColor;
        public Color CircleColor;
        public bool IsPulse;
        
        public float Scale;

        public bool IsAlwaysSelect;

        public bool WithArrow;
        public float ArrowSize;

        public bool Hide;
        
        /// <summary>
        /// Name of the frame sprite; empty hides the frame, and empty or "Romb" makes the
        /// interactable use the Round view type.
        /// </summary>
        public string NewRomb = string.Empty;
        /// <summary>
        /// Defaults to true here, but the second constructor sets it from a parameter whose default
        /// is false.
        /// </summary>
        public bool WithFinger = true;
        public Type MarkerType;

        public Marker(string uid, string icon, Vector3 position, float drawDistance, bool less = false,
            bool isAlwaysVisible = false, bool isPulse = false, Action onClick = null)
        {
            Uid = uid;
            Icon = icon;
            Position = position;
            DrawDistance = drawDistance;
            Less = less;
            OnClick = onClick;
            IsAlwaysVisible = isAlwaysVisible;
            // Default orange ring; an IconColor of pure white is later swapped by the view for
            // grey.
            CircleColor = new Color(1f, 0.5647059f, 0f);
            IconColor = Color.white;
            IsPulse = isPulse;
            Scale = 1f;
        }

        public Marker(string uid, string icon, Vector3 position, float drawDistance,Color iconColor, Color circleColor, bool isPulse = false, bool less = false,
            bool isAlwaysVisible = false, Action onClick = null, bool withFinger = false, bool clickable = true, bool requiredDistance = true)
        {
            Uid = uid;
            
            Icon = icon;
            Position = position;
            DrawDistance = drawDistance;
            Less = less;
            OnClick = onClick;
            OnClickWithUID = null;
            IsAlwaysVisible = isAlwaysVisible;
            IconColor = iconColor;
            CircleColor = circleColor;
            IsPulse = isPulse;
            // This overload draws markers one and a half times larger by default.
            Scale = 1.5f;
            WithFinger = withFinger;
        }

        public Marker(string uid, string icon, Vector3 position, float drawDistance, Color iconColor, Color circleColor, bool isPulse = false,float scale = 1f,  Action onClick = null, bool withFinger = true)
        {
            Uid = uid;
            Icon = icon;
            Position = position;
            DrawDistance = drawDistance;
            Less = false;
            IsAlwaysVisible = false;
            OnClick = onClick;
            OnClickWithUID = null;
            IconColor = iconColor;
            CircleColor = circleColor;
            IsPulse = isPulse;
            Scale = scale;
            WithFinger = withFinger;
        }
        
        public Marker(string uid, string icon, Vector3 position, Color iconColor, Color circleColor, Action onClick = null, float scale = 1)
        {
            Uid = uid;
            Icon = icon;
            Position = position;
            // A tiny fixed draw distance, so with Less false the marker is hidden only when the
            // player is practically on top of it.
            DrawDistance = 0.1f;
            Less = false;
            IsAlwaysVisible = false;
            OnClick = onClick;
            OnClickWithUID = null;
            IconColor = iconColor;
            CircleColor = circleColor;
            IsPulse = false;
            Scale = scale;
        }
        
        /// <summary>
        /// The only overload that sets OnClickWithUID; the view registers it on the button together
        /// with the marker's Uid.
        /// </summary>
        public Marker(string uid, string icon, Vector3 position, float drawDistance, Color iconColor, Color circleColor, bool isPulse = false, bool less = false, Action<string> onClick = null)
        {
            Uid = uid;
            Icon = icon;
            Position = position;
            DrawDistance = drawDistance;
            Less = less;
            OnClick = null;
            OnClickWithUID = onClick;
            IsAlwaysVisible = false;
            IconColor = iconColor;
            CircleColor = circleColor;
            IsPulse = isPulse;
            Scale = 1f;
        }
    }

    public class StationMarker : Marker
    {
        public StationInstance Instance;
        
        public StationMarker(string uid, string icon, Vector3 position, float drawDistance, bool less, bool isAlwaysVisible, bool isPulse, Action onClick, StationInstance instance) 
            : base(uid, icon, position, drawDistance, less, isAlwaysVisible, isPulse, onClick)
        {
            Instance = instance;

            // Station markers start as Default; setting Bubble afterwards enables the timer path
            // in the view, which reads Instance.Data.
            MarkerType = Type.Default;
        }
    }
}
