// Replacement for DOTween's shortcut methods (DG.Tweening): DO... on Transform, RectTransform,
// UI Image and Material, as src/ calls them.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform t, float end, float duration)
        {
            return t.DOScale(new Vector3(end, end, end), duration);
        }

        public static Tweener DOScale(this Transform t, Vector3 end, float duration)
        {
            Vector3 from = Vector3.zero;
            return DOTween.Add(t, duration, () => from = t.localScale, k => t.localScale = Lerp(from, end, k));
        }

        public static Tweener DOMove(this Transform t, Vector3 end, float duration)
        {
            Vector3 from = Vector3.zero;
            return DOTween.Add(t, duration, () => from = t.position, k => t.position = Lerp(from, end, k));
        }

        public static Tweener DOLocalMove(this Transform t, Vector3 end, float duration)
        {
            Vector3 from = Vector3.zero;
            return DOTween.Add(t, duration, () => from = t.localPosition, k => t.localPosition = Lerp(from, end, k));
        }

        // Fast: to the given euler angles the short way round; LocalAxisAdd: adds the angles about the local axes.
        public static Tweener DORotate(this Transform t, Vector3 end, float duration, RotateMode mode = RotateMode.Fast)
        {
            if (mode == RotateMode.LocalAxisAdd)
            {
                Quaternion start = Quaternion.identity;
                return DOTween.Add(t, duration, () => start = t.rotation, k => t.rotation = start * Euler(end * k));
            }
            Vector3 from = Vector3.zero;
            Vector3 turn = Vector3.zero;
            return DOTween.Add(t, duration, () =>
            {
                from = t.eulerAngles;
                turn = new Vector3(Delta(from.x, end.x), Delta(from.y, end.y), Delta(from.z, end.z));
            }, k => t.eulerAngles = from + turn * k);
        }

        // A Catmull-Rom curve from the current local position through the waypoints.
        public static Tweener DOLocalPath(this Transform t, Vector3[] path, float duration, PathType pathType = PathType.CatmullRom, PathMode pathMode = PathMode.Full3D, int resolution = 10)
        {
            // DOTween's path tweens default to Linear and move at a constant speed along the path.
            // This one only draws Catmull-Rom curves, ignores pathMode and resolution, and gives
            // each segment between points an equal share of the duration.
            Vector3[] p = new Vector3[path.Length + 1];
            return DOTween.Add(t, duration, () =>
            {
                p[0] = t.localPosition;
                path.CopyTo(p, 1);
            }, k => t.localPosition = k == 1f ? p[p.Length - 1] : CatmullRom(p, k));
        }

        public static Tweener DOShakePosition(this Transform t, float duration, float strength = 1f, int vibrato = 10)
        {
            // DOTween's DOShakePosition also takes randomness, snapping and fadeOut; here each
            // vibration points in a fully random direction and the shake always fades out.
            Vector3[] o = Offsets(duration, vibrato, false, Vector3.zero, strength);
            Vector3 from = Vector3.zero;
            return DOTween.Add(t, duration, () => from = t.localPosition, k => t.localPosition = from + Wave(o, k)).SetEase(Ease.Linear);
        }

        // randomness is accepted as src/ passes it; the shake direction is fully random.
        public static Tweener DOShakeRotation(this Transform t, float duration, float strength = 90f, int vibrato = 10, float randomness = 90f)
        {
            Vector3[] o = Offsets(duration, vibrato, false, Vector3.zero, strength);
            Quaternion from = Quaternion.identity;
            return DOTween.Add(t, duration, () => from = t.localRotation, k => t.localRotation = k == 1f ? from : from * Euler(Wave(o, k))).SetEase(Ease.Linear);
        }

        public static Tweener DOPunchPosition(this Transform t, Vector3 punch, float duration, int vibrato = 10)
        {
            Vector3[] o = Offsets(duration, vibrato, true, punch, 0f);
            Vector3 from = Vector3.zero;
            return DOTween.Add(t, duration, () => from = t.localPosition, k => t.localPosition = from + Wave(o, k)).SetEase(Ease.Linear);
        }

        public static Tweener DOAnchorPos(this RectTransform t, Vector2 end, float duration)
        {
            Vector2 from = Vector2.zero;
            return DOTween.Add(t, duration, () => from = t.anchoredPosition, k => t.anchoredPosition = k == 1f ? end : from + (end - from) * k);
        }

        public static Tweener DOColor(this Image img, Color end, float duration)
        {
            Color from = Color.white;
            return DOTween.Add(img, duration, () => from = img.color, k => img.color = Lerp(from, end, k));
        }

        public static Tweener DOFade(this Image img, float end, float duration)
        {
            Color from = Color.white;
            return DOTween.Add(img, duration, () => from = img.color, k => img.color = Lerp(from, new Color(from.r, from.g, from.b, end), k));
        }

        public static Tweener DOFillAmount(this Image img, float end, float duration)
        {
            float from = 0f;
            return DOTween.Add(img, duration, () => from = img.fillAmount, k => img.fillAmount = Lerp(from, end, k));
        }

        public static Tweener DOFloat(this Material mat, float end, string property, float duration)
        {
            float from = 0f;
            return DOTween.Add(mat, duration, () => from = mat.GetFloat(property), k => mat.SetFloat(property, Lerp(from, end, k)));
        }

        public static Tweener DOOffset(this Material mat, Vector2 end, string property, float duration)
        {
            Vector2 from = Vector2.zero;
            return DOTween.Add(mat, duration, () => from = mat.GetTextureOffset(property),
                k => mat.SetTextureOffset(property, k == 1f ? end : from + (end - from) * k));
        }

        // Stops the target's tweens; complete: jumps them to their end and calls their OnComplete.
        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }

        public static int DOKill(this Material target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }

        private static Quaternion Euler(Vector3 v)
        {
            return Quaternion.Euler(v.x, v.y, v.z);
        }

        private static float Lerp(float a, float b, float k)
        {
            return k == 1f ? b : a + (b - a) * k;
        }

        private static Vector3 Lerp(Vector3 a, Vector3 b, float k)
        {
            return k == 1f ? b : a + (b - a) * k;
        }

        private static Color Lerp(Color a, Color b, float k)
        {
            return k == 1f ? b : new Color(Lerp(a.r, b.r, k), Lerp(a.g, b.g, k), Lerp(a.b, b.b, k), Lerp(a.a, b.a, k));
        }

        private static float Delta(float from, float to)
        {
            float d = (to - from) % 360f;
            return d > 180f ? d - 360f : d < -180f ? d + 360f : d;
        }

        private static Vector3 CatmullRom(Vector3[] p, float k)
        {
            int n = p.Length - 1;
            float f = Math.Clamp(k, 0f, 1f) * n;
            int i = Math.Min((int)f, n - 1);
            float u = f - i;
            Vector3 p0 = p[i > 0 ? i - 1 : 0];
            Vector3 p1 = p[i];
            Vector3 p2 = p[i + 1];
            Vector3 p3 = p[i + 2 <= n ? i + 2 : n];
            return (p1 * 2f + (p2 - p0) * u + (p0 * 2f - p1 * 5f + p2 * 4f - p3) * (u * u) + (p1 * 3f - p0 - p2 * 3f + p3) * (u * u * u)) * 0.5f;
        }

        // Offsets a shake or punch passes through, one per vibration, fading out and ending at zero.
        private static Vector3[] Offsets(float duration, int vibrato, bool punch, Vector3 dir, float strength)
        {
            int n = Math.Max(2, (int)(vibrato * duration));
            Vector3[] o = new Vector3[n + 1];
            for (int i = 1; i < n; i++)
            {
                float fade = (float)(n - i + 1) / n;
                if (punch)
                {
                    o[i] = dir * (i % 2 == 1 ? fade : -fade);
                }
                else
                {
                    o[i] = new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f)) * (strength * fade);
                }
            }
            return o;
        }

        private static Vector3 Wave(Vector3[] o, float k)
        {
            float f = Math.Clamp(k, 0f, 1f) * (o.Length - 1);
            int i = Math.Min((int)f, o.Length - 2);
            return Lerp(o[i], o[i + 1], f - i);
        }
    }
}
