/*
 * Builds ad objects for the placements listed in the inspector and lets other code check and play
 * them by name through static members. The first Start copies its list into the static
 * c_placements. Guarded by isInit, it builds one video or native ad per entry; banner entries get
 * nothing. Ad callbacks set each placement's IsReady flag and report outcomes through the static
 * _OnResult. ShowVideo replaces _OnResult on every call, so only the latest caller hears results.
 */
using System;
using System.Collections.Generic;
using Deema;
using UnityEngine;

public class AdsBridge : MonoBehaviour
{
	
	
	public static AdsBridge instance;
	[Serializable]
	public class Placement
	{
		public enum Type
		{
			Video,
			Banner,
			Native,
		}
		public string Name;
		public string PlaceId_Deema;
		[HideInInspector] 
		public Deema.Video Video_Deema;
		[HideInInspector] 
		public Deema.Banner Banner_Deema;
		[HideInInspector] 
		public Deema.Native Native_Deema;
		public Deema.NativeResponse Native_response;
		[HideInInspector]
		public bool IsReady;
		public Type type;
	}
	public List<Placement> placements;
	/// <summary>
	/// Static, so the SDK setup runs at most once per run even when another instance's Start
	/// executes.
	/// </summary>
	private static bool isInit;
	public class Result
	{
		public enum Type
		{
			Canceled,Complete,Error,NotExistPlacement,Diss
		}
		public Type Status;
		public string Data = "";
	}
	public static Action<Result> _OnResult;
	public static List<Placement> c_placements;
	public void Start()
	{
		if (c_placements == null)
			c_placements = placements;

		if (!isInit)
		{
			var videBuider = Deema.DeemaSDK.Instance.CreateVideo();
			var nativeBuilder = Deema.DeemaSDK.Instance.CreateNative();
		   
			isInit = true;
			// One Result object is shared by every callback built in this loop, and each callback
			// sets Status before reporting.
			Result result = new Result();
			foreach (Placement placement in c_placements)
			{
				switch (placement.type)
				{
					case Placement.Type.Video:
						DialogConfig dialogConfig = new DialogConfig
						{
							title = "دریافت سکه",
							description = "ویدیو ببین سکه بگیر",
						};			
						var media = videBuider.SetPlacementId(placement.PlaceId_Deema)
							.SetVideoCallback(Complete => {
								result.Status = Result.Type.Complete;
								placement.IsReady = false;
								if (_OnResult != null)
									_OnResult(result);
							}, error => {
								Debug.LogError(error);
								result.Data = error.Message;
								result.Status = Result.Type.Error;
								if (_OnResult != null)
									_OnResult(result);
							}, () => {
								// This callback is the only place IsReady becomes true for a
								// video; Complete clears it again.
								placement.IsReady = true;
							}, () => {
								result.Status = Result.Type.Diss;
								if (_OnResult != null)
									_OnResult(result);
							}, () => {
								result.Status = Result.Type.Canceled;
								if (_OnResult != null)
									_OnResult(result);
							})
						.SetDialogConfig(dialogConfig)
						.SetPreloadDisabled(false).Build();
						placement.Video_Deema = media;
					break;
					case Placement.Type.Banner:
						
					break;
					case Placement.Type.Native:
						var nativ = nativeBuilder.SetPlacementId(placement.PlaceId_Deema).Build();
						placement.Native_Deema = nativ;
						// The native ad is requested at once; on arrival the response is stored
						// and IsReady set, while a failure leaves the placement unchanged.
						placement.Native_Deema.GetObject(res => {
							placement.IsReady = true;
							placement.Native_response = res;
						}, x => {

						});
					break;
					default:
						
					break;
				}
			}
			
		}
	}
	
	/// <summary>
	/// Returns false both for unknown names and for placements not yet reported ready; c_placements
	/// must already be set by a Start.
	/// </summary>
	public static bool IsReady(string Name)
	{
		var pl = c_placements.Find(i => i.Name==Name);
		if (pl != null && pl.IsReady)
			return true;
		return false;
	}
	
	public static Placement GetPlacement(string Name)
	{
		return c_placements.Find(i => i.Name==Name);
	}
	
	/// <summary>
	/// An unknown name reports NotExistPlacement at once; a known placement that is not a video
	/// does nothing and reports nothing.
	/// </summary>
	public static void ShowVideo(string Name,Action<Result> OnResult)
	{
		_OnResult = OnResult;
		var pl = c_placements.Find(i => i.Name==Name);
		if (pl!=null)
		{
			if (pl.type == Placement.Type.Video)
			{
				pl.Video_Deema.Play();
			}
		}
		else
			if (_OnResult != null)
				_OnResult(new Result(){Status=Result.Type.NotExistPlacement});
				
	}
}
