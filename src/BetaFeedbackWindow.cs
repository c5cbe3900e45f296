/*
 * Yes/no dialog reached through its static instance. showDialog stores two optional callbacks and
 * shows the dialog. Each button takes a screenshot through the screen panel, runs its callback if
 * set, then closes.
 */
using System;
using Firebase.Sample.Database;
using UnityEngine;

public class BetaFeedbackWindow : Window
{
	public ScreenShootPanel screen;
	
	private Action yesAction;
	private Action noAction;
	
	public static BetaFeedbackWindow instance {get; private set;}
	
	public override void Awake()
	{
		base.Awake();
		instance = this;
	}
	
	public static void showDialog(Action yesAction = null,Action noAction = null)
	{
		instance.yesAction = yesAction;
		instance.noAction = noAction;

		instance.Show();
	}

	public void Yes()
	{
		screen.shot();
		
		if(yesAction!=null)
			yesAction();
		
		Close();
	}
	
	public void No()
	{
		screen.shot();
		
		if(noAction != null)
			noAction();
		
		Close();
	}

	public override void OnOpen()
	{
	    
		base.OnOpen();
	}
}
