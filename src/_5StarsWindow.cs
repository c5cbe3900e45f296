/*
 * Yes/no dialog reached through its static instance. showDialog stores two optional callbacks and
 * shows it. Each button runs its callback when set, then closes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class _5StarsWindow : Window
{
	public static _5StarsWindow instance {get; private set;}
	
	public override void Awake()
	{
		base.Awake();
		instance = this;
	}

	Action yesAction;
	Action noAction;
	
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
