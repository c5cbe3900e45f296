/*
 * Confirmation dialog used through its static instance. showDialog stores optional yes and no
 * actions and shows it, and each button runs its action when present before closing.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class BoadGameWindow : Window
{
	public static BoadGameWindow instance {get; private set;}
	
	public override void Awake()
	{
		base.Awake();
		instance = this;
	}

	public Button dokanButton;
	Text Description;
	Text RemainingNumber;
	Text TimeOut;
	Button loadVideoButton;
	/// <summary>
	/// Overwritten on every showDialog; a null action is skipped.
	/// </summary>
	private Action yesAction;
	private Action noAction;
	public RectTransform container;
	public GameObject orgListItemSample;
	
	public static void showDialog(Action yesAction = null,Action noAction = null)
	{
		instance.yesAction = yesAction;
		instance.noAction = noAction;
		instance.Show();
	}

	public void Yes()
	{
		if(yesAction!=null)
			yesAction();
		
		Close();
	}
	
	public void No()
	{
		if(noAction != null)
			noAction();
		
		Close();
	}

	public override void OnOpen()
	{
	    
		base.OnOpen();
	}
}
