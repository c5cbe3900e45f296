/*
 * Singleton page switcher. OpenPage shows the page whose GameObject name matches, sends it
 * OnOpendPage and hides every other active page. GoToOffline and GoToOnline prepare the shared
 * panels before switching, and IsOpenWindow reports whether a dialog is up.
 */
using UnityEngine;
using System;

public class MenuManager : MonoBehaviour
{
    public static MenuManager p;

    public Animator imageEffectAnimator;

    public Page[] pages;

    bool rightPanelState;

    public Transform windowsRoot;

    public OnlinePage onlinePage;

    Page prevPage;

    void Awake()
    {
        p = this;
    }

    void Start()
    {
        // In dev mode no page is opened at start.
        if(!OrgManager.instance.devMode)
            OpenPage("EnterPage");
    }

    public static bool IsOpenWindow()
    {
        // Only the last child of windowsRoot is checked, using activeInHierarchy.
        return p.windowsRoot.GetChild(p.windowsRoot.childCount - 1).gameObject.activeInHierarchy;
    }

    public void GoToOffline()
    {
        OrgRecordManager.P.ResetRecorderButton();

        OrgManager.ShowOrgPannel();
        MiniProfile.ShowStatic();
        OpenPage("Game");
    }

    public void GoToOnline()
    {
        // Level must be at least 2; lower levels get a toast and the page doesn't change.
        if(GameManager.level > 1)
        {
            OrgManager.ShowOrgPannel();
            MiniProfile.instance.Hide();
            OnlinePage.autoRefresh = true;
            OpenPage("Online");
        }
        else
        {
            ToastSystem.Toast("نیاز به سطح 2",3);
        }
       
    }

    public void Open(Page page,System.Action onOpend = null)
    {

        
    }

    public void OpenPage(string name)
    {
        OpenPage(name,null);
    }

    public static void StaticOpenPage(string name)
    {
        p.OpenPage(name, null);
    }

    public void OpenPage(string name, System.Action onOpend)
    {
        foreach (var item in pages)
        {
            // If no page name matches, every active page is hidden and none is shown.
            if (item.name.Equals(name))
            {
                item.Show();
                item.gameObject.SendMessage("OnOpendPage",SendMessageOptions.DontRequireReceiver);
                prevPage = item;
            }
            else
            {
                if (item.gameObject.activeSelf)
                    item.Hide();
            }
        }
    }

    public static void SetImageEffect(string name)
    {
        p.imageEffectAnimator.CrossFade(name,0.3f);
    }
}
