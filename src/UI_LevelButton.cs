/*
 * Shows a level button in a locked state (lock icon only) or an unlocked state (number and three
 * stars), with a second number derived from the level.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_LevelButton : MonoBehaviour
{
    public Text numberText;
    public Text numberTextSmall;
    public Image lockIcon;
    public Image star1;
    public Image star2;
    public Image star3;
    public int levelNumber;
    

    void Start ()
    {
		
	}

    public void Lock()
    {
        numberText.enabled = false;
        star1.enabled = star2.enabled = star3.enabled = false;
        lockIcon.enabled = true;
        Refresh();
    }

    public void UnLock()
    {
        numberText.enabled = true;
        star1.enabled = star2.enabled = star3.enabled = true;
        lockIcon.enabled = false;
        Refresh();
    }

    public void Refresh()
    {
        numberText.text = levelNumber.ToString();
        // Truncates the level times 1.4: level 3 shows 4, and level 8 shows 11.
        numberTextSmall.text = ((int)(levelNumber * 1.4f)) + "";
    }

    public void OnTap()
    {
        
    }
	
}
