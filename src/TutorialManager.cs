/*
 * Keeps the tutorial list and loads each item's saved state in Start. GetTutorial finds an item by
 * exact key and returns null when none matches.
 */
using System.Collections.Generic;
using UnityEngine;

public class TutorialManager : MonoBehaviour
{
	public static TutorialManager p;
    public List<TutorialItem> items;
	public void Start()
	{
		p = this;
        foreach (var item in items)
            item.Init();
	}

	public static TutorialItem GetTutorial(string key)
	{
		foreach(var item in p.items)
			if(item.key.Equals(key))
				return item;
		
		return null;
	}
}
