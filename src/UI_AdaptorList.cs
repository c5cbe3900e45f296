/*
 * Shows a long list of rows with a small pool of reused item views. Start hides the template, and
 * Init clones it enough times to cover the viewport plus two spares. BindData copies the rows and
 * stretches the scroll content to rows times row height. LateUpdate places each view by wrapping
 * the scroll offset around the pool's total height, and rebinds a view only when its row index
 * changes. BindData needs Init to have run, since it reads the pool and the row height.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UI_AdaptorList : MonoBehaviour
{
    public UI_AdaptorItem sample;
    RectTransform container;
    public UnityEvent _onMoveToLastList;
    List<UI_AdaptorItem> adaptorList = new List<UI_AdaptorItem>();
    List<AdaptorRowItem> rows = new List<AdaptorRowItem>();
    float containerHeight;
    float sampleHeight;
    float containerYSize;
    int sampleCount;

    public void BindData(List<AdaptorRowItem> rows)
    {
        this.rows = rows.ToList();
        var offset = sample.transform.parent.GetComponent<RectTransform>().sizeDelta;
        containerYSize = rows.Count * sampleHeight;
        offset.y = (containerYSize);
        sample.transform.parent.GetComponent<RectTransform>().sizeDelta = offset;
        for (int i = 0; i < sampleCount; i++)
        {
            // -100 matches no row index, so every view rebinds on the next LateUpdate.
            adaptorList[i].index = -100;
        }
    }

    void Awake()
    {

    }

    void Start()
    {
        sample.gameObject.SetActive(false);
        container = sample.transform.parent.GetComponent<RectTransform>();
        Init();
    }

    void Init()
    {
        containerHeight = sample.transform.parent.parent.GetComponent<RectTransform>().rect.height;
        sampleHeight = sample.GetComponent<RectTransform>().rect.height;
        // Example: a 500-high viewport with 100-high rows gives 5 + 2 = 7 views.
        sampleCount = (int)(Mathf.Ceil(containerHeight / sampleHeight)) + 2;
        adaptorList.Clear();

        containerYSize = containerHeight;

        for (int i = 0; i < sampleCount; i++)
        {
            UI_AdaptorItem obj = Instantiate(sample, container);
            obj.rect = obj.GetComponent<RectTransform>();
            obj.gameObject.SetActive(true);
            obj.index = -1;
            adaptorList.Add(obj);
        }
    }

    void LateUpdate()
    {
        float segmentY = container.anchoredPosition.y;
        double allSampleHeight = sampleHeight * sampleCount;

        for (int i = 0; i < sampleCount; i++)
        {
            UI_AdaptorItem obj = adaptorList[i];
            Vector2 offset = obj.rect.anchoredPosition;

            // Trace with row height 100 and 5 views (cycle 500): at scroll 0, view 4 sits at y -50
            // showing row 0. At scroll 150 its wrapped term reaches 0, so it jumps to y -550 and
            // shows row 5.
            double percentY = (-segmentY - i * sampleHeight + sampleHeight * 0.5f) % (allSampleHeight);
            offset.y = (float)(-(segmentY + percentY) - (allSampleHeight) + sampleHeight);

            var indexRow = (int)(-offset.y / (allSampleHeight)) * sampleCount + (sampleCount-i)-1;

            if (indexRow < rows.Count)
            {
                obj.gameObject.SetActive(true);
                if (obj.index != indexRow)
                {
                    obj.index = indexRow;
                    obj.OnUpdate(rows[indexRow]);
                }
            }
            else
            {
                obj.gameObject.SetActive(false);
            }
            obj.rect.anchoredPosition = offset;
        }
    }

    public class UI_AdaptorItem : MonoBehaviour
    {
        public int index;
        [HideInInspector]
        public RectTransform rect;

        public virtual void OnUpdate(AdaptorRowItem item)
        {

        }
    }

    public class AdaptorRowItem
    {

    }
}
