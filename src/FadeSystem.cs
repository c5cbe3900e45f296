/*
 * A static fade overlay works through the instance set in Awake. The coroutines move a black
 * Image's alpha toward 1 (FadeIn) or 0 (FadeOut) at speed per second, then call the optional done
 * callback. Fades started together are not cancelled, and each writes alpha every frame.
 */
using System.Collections;
using UnityEngine;
using System;

public class FadeSystem : MonoBehaviour
{
  public UnityEngine.UI.Image _image;
  static FadeSystem p;

  private void Awake ()
  {
    p = this;
  }

  float alpha
  {
    get { return _image.color.a; }
    set
    {
      _image.color = new Color(0, 0, 0, value);
      // At alpha 0 the Image is disabled, so a faded-out overlay is neither drawn nor a raycast
      // target.
      _image.enabled = (value > 0);
    }
  }

  public static void ForceFadeIn ()
  {
    p.alpha = 1;
  }

  public static void FadeIn (float speed, Action done = null)
  {
    p.StartCoroutine(p.IFadeIn(speed, done));
  }

  public static void FadeOut (float speed, Action done = null)
  {
    p.StartCoroutine(p.IFadeOut(speed, done));
  }

  IEnumerator IFadeIn (float speed, Action done)
  {
    float a = alpha;
    while (a < 1)
    {
      yield return true;
      // With speed 0.5 a full fade takes about 2 seconds. The clamp keeps alpha within 0..1, so
      // the loop ends exactly at the bound.
      a += Time.deltaTime * speed;
      a = Mathf.Clamp01(a);
      alpha = a;
    }
    a = 1;
    alpha = a;
    if (done != null)
      done();
  }

  IEnumerator IFadeOut (float speed, Action done = null)
  {
    float a = alpha;
    while (a > 0)
    {
      yield return true;
      a -= Time.deltaTime * speed;
      a = Mathf.Clamp01(a);
      alpha = a;
    }
    a = 0;
    alpha = a;
    if (done != null)
      done();
  }
}
