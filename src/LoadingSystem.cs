/*
 * Static loading overlay backed by one instance. IELoading shows the animator, runs the given
 * coroutine and then hides the overlay, while SetProgress scales the bar's x to a value from 0 to
 * 1. With fake loading on, Update eases the bar toward 0.9 until the process finishes. The bar
 * then jumps to 1 and pauses 0.2 seconds before hiding.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LoadingSystem : MonoBehaviour
{
    static LoadingSystem p;

    Animator _animator;
    bool fakeLoading;
    public Transform progressTransform;

    float fakeProgress;

    void Awake()
    {
        p = this;
        _animator = GetComponent<Animator>();
    }

    private void Update()
    {
        if (fakeLoading)
        {
            // Each frame closes 0.3 times deltaTime of the gap to 0.9, so the bar slows as it
            // nears 0.9 and never passes it on its own.
            fakeProgress =Mathf.Lerp(fakeProgress,0.9f, Time.deltaTime*0.3f);
            SetProgress(fakeProgress);
        }
    }

    public static void SetProgress(float progress)
    {
        p.progressTransform.localScale = new Vector3(Mathf.Clamp01(progress), 1, 1);
    }


    public static void Loading(IEnumerator process = null, System.Action<float> progress = null, bool fakeLoading = false)
    {
        p.fakeProgress = 0;
        p.fakeLoading = fakeLoading;
        p.StartCoroutine(IELoading(process,fakeLoading));
    }

    public static IEnumerator IELoading(IEnumerator process, bool fakeLoading = false)
    {
        p.fakeProgress = 0;
        p.fakeLoading = fakeLoading;

        SetProgress(0);
        p._animator.SetBool("show", true);

        yield return process;

        if (p.fakeLoading)
        {
            p.fakeLoading = false;
            SetProgress(1);
            yield return new WaitForSeconds(0.2f);
        }

        p._animator.SetBool("show", false);
    }

   
}
