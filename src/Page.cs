/*
 * Show activates the object and plays its Show animation, while Hide only plays Hide; the object
 * is deactivated in OnClosedPage.
 */
using UnityEngine;

public class Page : MonoBehaviour
{
    public void Show()
    {
        gameObject.SetActive(true);
        GetComponent<Animator>().Play("Show");
    }

    public void Hide()
    {
        GetComponent<Animator>().Play("Hide");
    }

    public void OnOpendPage()
    {
       
    }

    public void OnClosedPage()
    {
        gameObject.SetActive(false);
        
    }
}
