using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plays the small tweens of one object; a new tween replaces the one under way.
/// </summary>
public class TweenPlayer : MonoBehaviour
{
    private Coroutine m_Tween;

    //获取对象的TweenPlayer，第一次时添加
    public static TweenPlayer GetTweenPlayer(GameObject target)
    {
        TweenPlayer tweenPlayer = target.GetComponent<TweenPlayer>();
        if (tweenPlayer == null)
        {
            tweenPlayer = target.AddComponent<TweenPlayer>();
        }
        return tweenPlayer;
    }

    /// <summary>
    /// From where they are, moves the local z to z, each child's local z to childZ and the Image's
    /// alpha to alpha over duration seconds.
    /// </summary>
    public void CongrastButtonAnimation(float z, float childZ, float alpha, float duration)
    {
        PlayTween(CongrastButtonCoroutine(z, childZ, alpha, duration));
    }

    /// <summary>
    /// Moves the local x from fromX to toX over duration seconds, then again from fromX, while the
    /// object is active.
    /// </summary>
    public void CrossBySelf(float fromX, float toX, float duration)
    {
        PlayTween(CrossBySelfCoroutine(fromX, toX, duration));
    }

    private void PlayTween(IEnumerator tween)
    {
        if (m_Tween != null)
        {
            StopCoroutine(m_Tween);
        }
        m_Tween = StartCoroutine(tween);
    }

    private IEnumerator CongrastButtonCoroutine(float z, float childZ, float alpha, float duration)
    {
        Image image = GetComponent<Image>();
        float fromZ = transform.localPosition.z;
        float fromAlpha = image != null ? image.color.a : alpha;
        List<float> fromChildZ = new List<float>();
        foreach (Transform child in transform)
        {
            fromChildZ.Add(child.localPosition.z);
        }
        float time = 0f;
        while (time < duration)
        {
            yield return null;
            time += Time.deltaTime;
            float factor = Math.Min(time / duration, 1f);
            SetLocalZ(transform, fromZ + (z - fromZ) * factor);
            int index = 0;
            foreach (Transform child in transform)
            {
                SetLocalZ(child, fromChildZ[index] + (childZ - fromChildZ[index]) * factor);
                index++;
            }
            if (image != null)
            {
                Color color = image.color;
                color.a = fromAlpha + (alpha - fromAlpha) * factor;
                image.color = color;
            }
        }
    }

    private IEnumerator CrossBySelfCoroutine(float fromX, float toX, float duration)
    {
        float time = 0f;
        while (true)
        {
            Vector3 position = transform.localPosition;
            position.x = fromX + (toX - fromX) * (time % duration / duration);
            transform.localPosition = position;
            yield return null;
            time += Time.deltaTime;
        }
    }

    private static void SetLocalZ(Transform target, float z)
    {
        Vector3 position = target.localPosition;
        position.z = z;
        target.localPosition = position;
    }
}
