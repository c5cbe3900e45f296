using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Queues toast messages and shows at most one new toast per interval.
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
            // A time of zero means a new toast can be shown. The gap after it is timeCurve
            // evaluated at speed.
            if (time == 0)
            {
                time = Time.time;

                var go = Instantiate(sampleUI,parent);
                parent.SetAsFirstSibling();            
                go.SetActive(true);
                go.GetComponent<ToastAnim>().Bind(listData[0]);
                listData.RemoveAt(0);
            }
            if (Time.time-time > timeCurve.Evaluate(speed))
            {
                time = 0;
            }
        }
    }

    public static void Toast(string desc,float timer)
    {
        // Static queue: toasts added before the instance exists are shown once it starts updating.
        listData.Add(new Data(){desc = desc,timer = timer});
    }
}
