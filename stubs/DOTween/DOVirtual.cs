// Stand-in for DG.Tweening.DOVirtual (DOTween): tweens with no target, a delayed call and a virtual float.
namespace DG.Tweening
{
    public static class DOVirtual
    {
        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
        {
            return DOTween.Sequence().AppendInterval(delay).OnStepComplete(callback).SetUpdate(ignoreTimeScale);
        }

        public static Tweener Float(float from, float to, float duration, TweenCallback<float> onVirtualUpdate)
        {
            float value = from;
            return DOTween.To(() => value, x => value = x, to, duration).OnUpdate(() => onVirtualUpdate(value));
        }
    }
}
