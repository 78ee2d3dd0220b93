/*
 * Drives a looping glitch on a material. After a random pause of up to 3 s, it tweens _Glitch to a
 * small random value and, two times in three, shifts _GlitchTex vertically, then eases both back
 * to zero over 0.1 s.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GlitchShake : MonoBehaviour {

    [SerializeField]
    Material mat;

    void OnEnable() {
        mat.SetFloat("_Glitch", 0);
        mat.SetTextureOffset("_GlitchTex", Vector2.zero);

        StartCoroutine(RunGlitch());
    }

    IEnumerator RunGlitch() {

        yield return new WaitForSeconds(Random.Range(0f, 3f));
        var time = Random.Range(0.07f, 0.15f);
        mat.DOFloat(Random.Range(-0.1f, 0.1f), "_Glitch", time);
        if (Random.Range(0, 3) != 0) {
            mat.DOOffset(new Vector2(0f, Random.Range(-1f, 1f)), "_GlitchTex", time);
        }
        yield return new WaitForSeconds(time);
        mat.DOFloat(0, "_Glitch", 0.1f);
        mat.DOOffset(Vector2.zero, "_GlitchTex", 0.1f);
        yield return new WaitForSeconds(0.1f);
        // Each cycle starts a fresh coroutine and lets the current one end, so the loop runs until
        // the object is disabled.
        StartCoroutine(RunGlitch());
    }
}
