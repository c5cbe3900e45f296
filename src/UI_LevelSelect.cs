/*
 * Builds a horizontal level picker at Start: three pages cloned from a hidden template, each
 * holding eight cloned buttons, with only level 1 unlocked.
 */
using UnityEngine;

public class UI_LevelSelect : MonoBehaviour
{
    public GameObject _samplePage;
    public GameObject _sampleButton;
    public RectTransform _container;

    void Awake()
    {
        // Hiding the templates keeps them out of view; each clone is activated explicitly.
        _samplePage.SetActive(false);
        _sampleButton.SetActive(false);
    }

    void Start ()
	{
	    int CountPage = 3;

        Vector2 SizeDelta = _container.sizeDelta;
        // Each page is 1152 - 48 = 1104 wide, so three pages need 3312, and page i sits at x = i ×
        // 1104.
        SizeDelta.x = (CountPage * (1152-48));
        _container.sizeDelta = SizeDelta;

	    for (int i = 0; i < CountPage; i++)
        {
            GameObject PageObj = Instantiate(_samplePage, _container);
            PageObj.SetActive(true);
            PageObj.name = "Page " + (i + 1);
            RectTransform rT = PageObj.GetComponent<RectTransform>();
            Vector2 offset = rT.anchoredPosition;
            offset.x = i * (1152 - 48);
            rT.anchoredPosition = offset;
            
            for (int ii = 0; ii < 8; ii++)
            {
                GameObject button = Instantiate(_sampleButton, PageObj.transform);
                button.SetActive(true);
                button.name = "Button " + (ii + 1);
                // Levels run on across pages: page index 1 with button index 2 gives 1×8 + 2 + 1 =
                // 11.
                int currentLevel = (i * 8) + ii + 1;
                
                UI_LevelButton buttonL = button.GetComponent<UI_LevelButton>();
                buttonL.levelNumber = currentLevel;
                if (currentLevel > 1)
                {
                    buttonL.Lock();
                }
                else
                {
                    buttonL.UnLock();
                }
                buttonL.Refresh();
            }
        }
    }

    public void OnOpendPage()
    {

    }
    void Update ()
    {
        
    }
}
