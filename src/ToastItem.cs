/*
 * Animates one toast. Bind sets its text and how long it stays, and Start places it at a local y
 * of twice its height and starts the lifetime coroutine. FixedUpdate springs the y value toward
 * targetY, and Update applies it. After the duration, the CanvasGroup alpha falls from 1 to 0 over
 * about one second. Then ToastSystem is told and the object is destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ToastItem : MonoBehaviour
{
    private RectTransform rect;
    public Text textUi;
    public float targetY;
    public float duration;
    private float _yPos;
    private float _bufferYPos;
    
    void Start()
    {
        rect = GetComponent<RectTransform>();
        _yPos = rect.sizeDelta.y * 2;
        Refresh();
        // duration is read here, so Bind must run before Start.
        StartCoroutine(Process(duration));
    }
    
    public void Bind(ToastSystem.Data data)
    {
        SetText(data.desc);
        duration = data.timer;
    }

    public void SetText(string text)
    {
        textUi.text = text.ToFarsi();
    }

    private void FixedUpdate()
    {
        _yPos = Util.Spring(_yPos, targetY, ref _bufferYPos, 7f, 6f);
    }

    private void Update()
    {
        Refresh();
    }

    void Refresh()
    {
        var pos = rect.localPosition;
        pos.y = _yPos;
        rect.localPosition = pos;
    }

    IEnumerator Process(float duration)
    {
        yield return new WaitForSeconds(duration);
        var g = GetComponent<CanvasGroup>();
        float t = 1f;
        do
        {
            g.alpha = t;
            t -= Time.deltaTime;
            yield return true;
        } while (t >= 0);

        ToastSystem.OnRemoveAnItem(this);
        Destroy(gameObject);
    }
}
