/*
 * Thin static wrappers over the GameAnalytics SDK. Init starts it once per run through the isInit
 * flag. Each event or dimension call is passed straight through, and design events and custom
 * dimensions are also echoed to the Unity console in color.
 */
using UnityEngine;
using GameAnalyticsSDK;

public class AnalyticsBridge
{
	private static bool isInit;
	public static void Init()
	{
		// Later calls are ignored once the first has run.
		if (!isInit)
		{
			GameAnalytics.Initialize();
			isInit = true;
		}
	}
	
	public static void NewBusinessEvent(string currency, int amount, string itemType, string itemId, string cartType)
	{
		GameAnalytics.NewBusinessEvent(currency,amount,itemType,itemId,cartType);
	}


	public static void NewResourceEvent(GameAnalyticsSDK.GAResourceFlowType flowType, string virtualCurrency, float amount, string itemType, string itemId)
	{
		GameAnalytics.NewResourceEvent(flowType,virtualCurrency,amount,itemType,itemId);
	}
	
	public static void NewDesignEvent(string eventName)
	{
		GameAnalytics.NewDesignEvent(eventName);
		Debug.Log("<color=#ADFF39>"+eventName+"</color>");
		
	}

	public static void NewDesignEvent(string eventName, float eventValue)
	{
		GameAnalytics.NewDesignEvent(eventName,eventValue);
		Debug.Log("<color=#ADFF39>"+eventName+" value = "+eventValue+"</color>");
		
	}

	/// <summary>
	/// The three dimension setters differ only in which GameAnalytics slot they set and the label
	/// they log.
	/// </summary>
	public static void SetCustomDimension01(string v)
	{
		GameAnalytics.SetCustomDimension01(v);
		Debug.Log("<color=#ADFF39>Dimension01 = "+(v)+"</color>");
	}

	public static void SetCustomDimension02(string v)
	{
		GameAnalytics.SetCustomDimension02(v);
		Debug.Log("<color=#ADFF39>Dimension02 = "+(v)+"</color>");
	}

	public static void SetCustomDimension03(string v)
	{
		GameAnalytics.SetCustomDimension03(v);
		Debug.Log("<color=#ADFF39>Dimension03 = "+(v)+"</color>");
	}
}
