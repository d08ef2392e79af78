// Stand-in for the LeanTween tweening plug-in: move, scale and alpha on a RectTransform and a rotation on a
// GameObject, each advanced by a hidden behaviour every frame in scaled time, landing exactly on its
// target before its completion action runs once. Eases are kept as a plain linear curve.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public enum LeanTweenType { easeOutQuad, easeInOutQuad, easeOutElastic, easeOutBack }

public class LTDescr
{
    internal UnityEngine.Object target;
    internal Action<float> apply;
    internal float time;
    internal float elapsed;
    internal bool pingPong;
    internal bool forward = true;
    internal bool cancelled;
    Action onComplete;

    public LTDescr setEase(LeanTweenType easeType) { return this; }

    public LTDescr setOnComplete(Action onComplete)
    {
        this.onComplete = onComplete;
        return this;
    }

    public LTDescr setLoopPingPong()
    {
        pingPong = true;
        return this;
    }

    public void cancel() { cancelled = true; }

    /// <summary>Advances by dt; true once the tween is over.</summary>
    internal bool Step(float dt)
    {
        if (cancelled || !target)
            return true;
        elapsed = Math.Min(elapsed + dt, time);
        float ratio = time > 0f ? elapsed / time : 1f;
        apply(forward ? ratio : 1f - ratio);
        if (elapsed < time)
            return false;
        if (pingPong)
        {
            forward = !forward;
            elapsed = 0f;
            return false;
        }
        if (onComplete != null)
            onComplete();
        return true;
    }
}

public class LeanTween : MonoBehaviour
{
    static readonly List<LTDescr> tweens = new List<LTDescr>();
    static LeanTween runner;

    void Update()
    {
        foreach (LTDescr tween in tweens.ToArray())
            if (tween.Step(Time.deltaTime))
                tweens.Remove(tween);
    }

    static LTDescr Add(UnityEngine.Object target, float time, Action<float> apply)
    {
        if (!runner)
        {
            tweens.Clear();
            runner = new GameObject("~LeanTween").AddComponent<LeanTween>();
        }
        var tween = new LTDescr { target = target, time = time, apply = apply };
        tweens.Add(tween);
        return tween;
    }

    static float Lerp(float from, float to, float ratio) { return ratio >= 1f ? to : from + (to - from) * ratio; }

    public static LTDescr move(RectTransform rectTrans, Vector2 to, float time)
    {
        Vector2 from = rectTrans.anchoredPosition;
        return Add(rectTrans, time, r => rectTrans.anchoredPosition = new Vector2(Lerp(from.x, to.x, r), Lerp(from.y, to.y, r)));
    }

    public static LTDescr scale(RectTransform rectTrans, Vector3 to, float time)
    {
        Vector3 from = rectTrans.localScale;
        return Add(rectTrans, time, r => rectTrans.localScale = new Vector3(Lerp(from.x, to.x, r), Lerp(from.y, to.y, r), Lerp(from.z, to.z, r)));
    }

    /// <summary>Fades the Image on the transform's object.</summary>
    public static LTDescr alpha(RectTransform rectTrans, float to, float time)
    {
        Image image = rectTrans.GetComponent<Image>();
        float from = image.color.a;
        return Add(rectTrans, time, r =>
        {
            Color color = image.color;
            color.a = Lerp(from, to, r);
            image.color = color;
        });
    }

    /// <summary>Nothing is drawn, so the turn only takes its time.</summary>
    public static LTDescr rotateAroundLocal(GameObject gameObject, Vector3 axis, float add, float time)
    {
        return Add(gameObject, time, r => { });
    }
}
