/*
 * One tutorial step whose done flag is stored under "tut_" plus its key. Marking it done grants
 * earnXp when that is positive, and every SetDone saves at once.
 */
using UnityEngine;

[System.Serializable]
public class TutorialItem
{
    public string key;
    public bool done;
    public int earnXp;

    public void Init()
    {
        done = SaveSystem.GetBool("tut_" + key, false);
    }

    public void SetDone(bool b)
    {
        done = b;
        if (b && earnXp > 0)
        {
            GameManager.EarnXp(earnXp);
        }
        
        SaveSystem.SetBool("tut_" + key, b);
        SaveSystem.Save();
    }
    
    
}
