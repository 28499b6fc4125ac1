// Stand-in for DG.Tweening.TweenExtensions (DOTween): controls of a live tween (Kill, Pause, Play) and its state.
namespace DG.Tweening
{
    public static class TweenExtensions
    {
        public static void Kill(this Tween t, bool complete = false)
        {
            t?.KillNow(complete);
        }

        public static T Pause<T>(this T t) where T : Tween
        {
            // This stub's Pause, and Play below, flip _playing on a tween nested in a sequence
            // just as on any other. DOTween leaves nested tweens alone in Pause and Play, as
            // KillNow here does by checking _parent.
            if (t != null && t._active)
            {
                t._playing = false;
            }
            return t;
        }

        public static T Play<T>(this T t) where T : Tween
        {
            if (t != null && t._active && !t._playing)
            {
                t._playing = true;
            }
            return t;
        }

        public static void TogglePause(this Tween t)
        {
            if (t != null && t._playing)
            {
                t.Pause();
            }
            else
            {
                t.Play();
            }
        }

        public static bool IsActive(this Tween t)
        {
            return t != null && t._active;
        }
    }
}
