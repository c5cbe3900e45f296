/*
 * Daily gift dialog. Collect picks a random gift from ValueResources and pays Coin gifts by
 * parsing their data string as the amount. It then reschedules the daily gift notification, runs
 * the optional yes action and closes.
 */
using System;
using UnityEngine;

public class DailyGiftWindow : Window
{
	public static DailyGiftWindow instance {get; private set;}
	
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

	public void Collect()
	{
		var gift = ValueResources.instance.dailyGift[UnityEngine.Random.Range(0,ValueResources.instance.dailyGift.Count)];
		if(gift.type == GiftData.Type.Coin)
			GameManager.EarnCoins(int.Parse(gift.data),true);
		
		GameManager.RefreshDailyGiftLocalNotif();
		
		if(yesAction!=null)
			yesAction();
		
		Close();
	}

	public override void OnOpen()
	{
		base.OnOpen();
	}
}
