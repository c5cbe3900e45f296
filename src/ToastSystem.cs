/*
 * Toast only queues text in a static list. Update, on the single instance, turns the oldest entry
 * into a clone of sampleUI placed first among its siblings. OnRemoveAnItem moves every ToastItem
 * under parent up by the given item's height and lowers counter.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Queues toast messages and shows at most one new toast per interval, stacking them downward, 55
/// units each, tracking how many are live in counter.
/// </summary>
public class ToastSystem : MonoBehaviour
{
    public GameObject sampleUI;
    public Transform parent;
    [Range(0.1f,4)]
    public float speed = 1;
    public AnimationCurve timeCurve;
    public float time = .1f;
    private static List<Data> listData = new List<Data>();
    public static ToastSystem instance;
    public int counter;

    
    public class Data
    {
        public string desc;
        public float timer;
    }

    public void Awake()
    {
        instance = this;
        sampleUI.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        if (listData.Count > 0)
        {
            // time is 0 when a toast may spawn; otherwise it holds the last spawn time until
            // timeCurve at speed has elapsed.
            if (time == 0)
            {
                time = Time.time;

                var go = Instantiate(sampleUI,parent);
                go.transform.SetAsFirstSibling();            
                go.SetActive(true);
                var item = go.GetComponent<ToastItem>();
                item.Bind(listData[0]);
                // e.g. with two live toasts, the next targets Y = -110.
                item.targetY = -counter * 55;
                counter++;
                listData.RemoveAt(0);
            }
            if (Time.time-time > timeCurve.Evaluate(speed))
            {
                time = 0;
            }
        }
    }

    public void RToast(string text) => Toast(text);

    public static void Toast(string desc,float timer = 3f)
    {
        listData.Add(new Data(){desc = desc,timer = timer});
    }

    public static  void OnRemoveAnItem(ToastItem item)
    {
        var rect = item.GetComponent<RectTransform>();
        instance.counter--;
        var items = instance.parent.GetComponentsInChildren<ToastItem>();
        foreach (var x in items)
        {
            x.targetY += rect.sizeDelta.y;
        }
    }
}
