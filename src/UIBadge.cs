/*
 * Shows a count badge, hiding its root when the count is zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIBadge : MonoBehaviour
{
    public GameObject rootView;
    public Text text;
    public void Set(int c)
    {
        rootView.SetActive(c != 0);
        text.text = c.ToString();
    }
}
