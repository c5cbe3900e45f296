/*
 * Fetches lists of songs or authors from the server, shows them as rows in a scrollable list, and
 * handles leaving the page. GetData resets paging, clears the rows and stores the list kind,
 * search text and profile, then starts the _GetPage coroutine through the loading system. _GetPage
 * sends a request built for that kind, and a successful reply goes to OnRefreshData, which turns
 * the items into ClipRowData rows and rebinds the list. Rows are kept in a static list that
 * ClipRowData.Delete also edits, so a row can remove itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using SimpleJSON;

public class OnlinePage : MonoBehaviour
{
	/// <summary>
	/// One list row; type says whether onlineData (a server clip or author) or offlineData (a local
	/// recording) holds its content.
	/// </summary>
	public class ClipRowData : UI_AdaptorList.AdaptorRowItem
	{
		public int rank;
		public bool isSelected;
		public Type type;
		public JObject onlineData;
		public OrgRecordManager.RecordClip offlineData;

		/// <summary>
		/// Works only through the static rows and _clipsAdaptorList, so Awake must have run on a
		/// page first.
		/// </summary>
		public void Delete()
		{
			rows.Remove(this);
			_clipsAdaptorList.BindData(rows);
		}

		public enum Type
		{
			Online,
			Offline,
			Author,
		}
	}

	public static OnlinePage instance;
	public FText title;
	public ProfileWindow profileWindow;
	public Page page;
	public GameObject nextButton;
	public RectTransform container;
	public UI_AdaptorList clipsAdaptorList;
	public Animator leftButtonAnimator;
	/// <summary>
	/// Static copy of clipsAdaptorList set in Awake, so the nested row class can rebind without a
	/// page instance.
	/// </summary>
	static UI_AdaptorList _clipsAdaptorList;

	[HideInInspector]
	public string type;

	string stringData;
	Profile profileData;
	static bool effectButtons;
	/// <summary>
	/// Page to request next; GetData resets it to 1 and OnRefreshData increments it after binding
	/// each reply.
	/// </summary>
	int pageNumber = 1;
	int perPageNumber = 200;
	/// <summary>
	/// While true, OnOpendPage loads the weekly list; GetData clears it, so later openings keep the
	/// current list.
	/// </summary>
	public static bool autoRefresh = true;

	void Awake()
	{
		instance = this;
		_clipsAdaptorList = clipsAdaptorList;
	}

	void OnEnable()
	{
		// Any exception here, such as a missing MiniProfile or animator, is swallowed so enabling
		// the page never throws.
		try
		{
			MiniProfile.instance.Hide();
			leftButtonAnimator.enabled = true;
			leftButtonAnimator.Play("ButtonsDownToUpAnimation");
		}
		catch { }
	}

	public void ClearContainer()
	{
		rows.Clear();
		clipsAdaptorList.BindData(rows);
	}

	static List<UI_AdaptorList.AdaptorRowItem> rows = new List<UI_AdaptorList.AdaptorRowItem>();

	public void OnOpendPage()
	{
		MiniProfile.instance.Hide();
		if (autoRefresh)
		{
			GetData("BestMusicsOfWeek", null, null);
			autoRefresh = false;
		}
	}

	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			Back();
		}
	}

	/// <summary>
	/// Rows are cleared first so results from an earlier kind never mix with new ones; if the
	/// object is inactive in the hierarchy, the arguments are stored but nothing is fetched.
	/// </summary>
	public void GetData(string type, string stringData = "", Profile profileData = null)
	{
		pageNumber = 1;

		autoRefresh = false;
		ClearContainer();
		this.type = type;
		this.stringData = stringData;
		this.profileData = profileData;
		page.Show();

		if (gameObject.activeInHierarchy)
			LoadingSystem.Loading(_GetPage());
	}

	/// <summary>
	/// Goes back to the profile window after a profile list and to the main menu otherwise, then
	/// clears type and reloads the selected saz.
	/// </summary>
	public void Back()
	{
		MiniProfile.instance.Show();

		switch (type)
		{
			case "ProfileMusics":
				profileWindow.gameObject.SetActive(true);
				profileWindow.MoveToFrontSiblingIndex();
				page.Hide();
				break;
			default:
				MenuManager.StaticOpenPage("MainMenu");
				GameManager.instance.ShowForceVideo_Rand();
				break;
		}

		type = "";
		OrgManager.instance.LoadSaz(OrgManager.instance.GetMySelectedSaz(), false);
	}

	IEnumerator _GetPage()
	{
		// Each known kind sets a title and the request type; ProfileMusics needs profileData set,
		// since its id is read without a null check, and an unknown kind sends only the paging
		// fields.
		JSONNode jNode = JSONNode.Parse("{}");
		switch (type)
		{
			case "EditorChoiceSongs":
				title.text = "موسیقی های منتخب";
				jNode["type"] = "GetEditorChoiceSongs";
				break;
			case "BestAuthors":
				title.text = "نوازنده های فعال هفته";
				jNode["type"] = "GetBestWeekAuthors";
				break;
			case "NewMusics":
				title.text = "موسیقی های تازه";
				jNode["type"] = "GetNewMusics";
				break;
			case "BestMusicsOfDay":
				title.text = "برترین های امروز";
				jNode["type"] = "BestMusicsOfDay";
				break;
			case "BestMusicsOfWeek":
				title.text = "برترین های هفته";
				jNode["type"] = "BestMusicsOfWeek";
				break;
			case "BestMusicsOfMonth":
				title.text = "برترین های ماه";
				jNode["type"] = "BestMusicsOfMonth";
				break;
			case "ProfileMusics":
				if (profileData.id == OrgNetworkManager.accountId)
				{
					title.text = "موسیقی های من ";
				}
				else
				{
					title.text = "موسیقی های " + profileData.nickname;
				}
				jNode["type"] = "GetProfileMusics";
				jNode["accountId"] = profileData.id.ToString();
				break;
			case "SearchSongs":
				title.text = "نتایج جست و جو";
				jNode["type"] = "GetSearchSongs";
				jNode["searchText"] = stringData;
				break;
		}

		jNode["page"] = pageNumber.ToString();
		jNode["perPage"] = perPageNumber.ToString();

		// Only a non-null success result is used, and its onlineData is cast to JObject; on
		// failure a message dialog is shown.
		yield return OrgNetworkManager.IECallApi(jNode, (sucess) =>
		{
			if (sucess != null)
				OnRefreshData((JObject)sucess["onlineData"]);
		}, faild =>
		{
			MessageWindow.showDialog("اینترنت خود را فعال نمایید");
		}, true, true, true);
	}

	/// <summary>
	/// Uses the clips array if present, else the authors array, else nothing, and appends the new
	/// rows after the existing ones.
	/// </summary>
	void OnRefreshData(JObject data)
	{
		JArray array;
		string jsonType;
		if (data["clips"] != null)
		{
			array = (JArray)data["clips"];
			jsonType = "clips";
		}
		else if (data["authors"] != null)
		{
			array = (JArray)data["authors"];
			jsonType = "authors";
		}
		else
		{
			array = new JArray();
			jsonType = "NONE";
		}

		// Rank is 1-based and goes on across pages, so a next page's ranks follow the last page's.
		int counter = (pageNumber - 1) * perPageNumber;
		// With 200 per page, page 2 starts the counter at 200, so its first item gets rank 201.
		foreach (var item in array)
		{
			var i = (JObject)item;

			counter++;
			if (jsonType == "clips")
			{
				rows.Add(new ClipRowData
				{
					rank = counter,
					onlineData = i,
					type = ClipRowData.Type.Online
				});
			}
			else if (jsonType == "authors")
			{
				rows.Add(new ClipRowData
				{
					rank = counter,
					onlineData = i,
					type = ClipRowData.Type.Author
				});
			}
		}

		// Local recordings are appended only on the first page of the signed-in player's own
		// profile list, after the server rows.
		if (
			(pageNumber == 1)
			&& (profileData != null)
			&& (profileData.id == OrgNetworkManager.accountId)
			&& (type == "ProfileMusics")
			&& (Directory.Exists(Application.persistentDataPath + "/localSongs")))
		{
			var filePaths = Directory.GetFiles(Application.persistentDataPath + "/localSongs");
			List<OrgRecordManager.RecordClip> list = new List<OrgRecordManager.RecordClip>();

			foreach (string pth in filePaths)
			{
				var ins = OrgRecordManager.RecordClip.LocalInLoad(pth);
				if (ins != null)
				{
					list.Add(ins);
				}
			}

			// Local rows rank from 1 again, newest first by localDateTime; files for which
			// LocalInLoad returns null are skipped.
			counter = 0;
			foreach (OrgRecordManager.RecordClip item in list.OrderByDescending(x => x.localDateTime))
			{
				counter++;
				rows.Add(new ClipRowData
				{
					rank = counter,
					offlineData = item,
					type = ClipRowData.Type.Offline
				});
			}
		}

		clipsAdaptorList.BindData(rows);

		// Advanced only after a reply is bound, so a failed request leaves the same page to be
		// fetched next time.
		pageNumber++;
	}

	/// <summary>
	/// Fetches the page in pageNumber for the stored kind without clearing rows, so the new rows
	/// are appended.
	/// </summary>
	public void GetNextPageData()
	{
		LoadingSystem.Loading(_GetPage());
	}

	/// <summary>
	/// Same navigation as Back, but it doesn't show MiniProfile, play the forced video or reload
	/// the saz.
	/// </summary>
	public void Close()
	{
		switch (type)
		{
			case "ProfileMusics":
				profileWindow.gameObject.SetActive(true);
				profileWindow.MoveToFrontSiblingIndex();
				page.Hide();
				break;
			default:
				MenuManager.StaticOpenPage("MainMenu");
				break;
		}

		type = "";
	}
}
