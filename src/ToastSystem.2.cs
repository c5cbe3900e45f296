using UnityEngine;

/// <summary>
/// Stacks toasts downward, 55 units each, tracking how many are live in counter.
/// </summary>
public class ToastSystem : MonoBehaviour
{
    public GameObject sample;
    private static ToastSystem insatnce;

    public int counter;

    private void Awake()
    {
        sample.SetActive(false);
        insatnce = this;
    }

    public void RToast(string text) => Toast(text);

    public static void Toast(string text,float duration = 3f)
    {
        var go = Instantiate(insatnce.sample, insatnce.transform);
        go.SetActive(true);
        var item = go.GetComponent<ToastItem>();
        item.SetText(text);
        item.duration = duration;
        // Third live toast, counter 2, targets -110.
        item.targetY = -insatnce.counter * 55;
        insatnce.counter++;
    }

    public static  void OnRemoveAnItem(ToastItem item)
    {
        var rect = item.GetComponent<RectTransform>();
        insatnce.counter--;
        // Includes the toast being removed, which is destroyed right after.
        var items = insatnce.GetComponentsInChildren<ToastItem>();
        foreach (var x in items)
        {
            // Shifts by the toast's height, which may differ from the 55-unit spacing used when
            // adding.
            x.targetY += rect.sizeDelta.y;
        }
    }
}
