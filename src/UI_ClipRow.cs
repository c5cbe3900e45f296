/*
 * Renders one recycled row of the online clip page and plays its clip. The list calls OnUpdate
 * with a row record, which turns on one of three layouts (online, offline or author) and fills it.
 * The online and author fields come from the row's onlineData dictionary and are read and parsed
 * on every property access. Play runs offline clips from their stored data. Online clips are read
 * from a file in the temporary cache, downloaded there first when absent, then turned into a
 * record clip carrying the online metadata. Rows under one parent share one highlight through
 * broadcast DeSelected messages.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UI_ClipRow : UI_AdaptorList.UI_AdaptorItem
{
    public GameObject online;
    public GameObject offline;
    public GameObject aurthor;
    public GameObject editorChoiceGameObject;
    public UI_Avatar onlineAvatar;
    public UI_Avatar authorAvatar;
    public Text authorNickname;
    public Text authorScore;
    public Text authorRankNumber;
    public Text onlineTitleText;
    public Text onlineNickname;
    public Text onlineRankNumber;
    public Text onlineTimeLenghtText;
    public Image onlineFillStar;
    public Text onlineRateNumText;
    public GameObject onlineRateObject;
    public GameObject onlineRemoveClipButton;
    public Text offlineDateText;
    public Text offlineClipLengthText;
    public ProfileWindow profileWindow;
    private OnlinePage.ClipRowData currenClip;
    public GameObject selectEffect;
    private Animator Animator;
    /// <summary>
    /// Most numeric fields arrive as strings and go through Parse, which throws on malformed text;
    /// length and editorChoice are cast directly instead.
    /// </summary>
    public long accountId { get { return long.Parse((string)this.currenClip.onlineData["accountId"]); } }
    public long clipId { get { return long.Parse((string)this.currenClip.onlineData["clipId"]); } } 
    /// <summary>
    /// Blank or whitespace-only titles, and nicknames below, fall back to a fixed placeholder text.
    /// </summary>
    public string title { get { string t = (string)this.currenClip.onlineData["title"]; if (t.Trim().Equals("")) { t = "بدون نام";} return t; } }
    public string filename { get { return (string)this.currenClip.onlineData["filename"]; } }
    public float avgRate { get { return float.Parse((string)this.currenClip.onlineData["avgRate"]); } }
    public float score { get { return float.Parse((string)this.currenClip.onlineData["score"]); } }
    public float clipLenght { get { return (float)this.currenClip.onlineData["length"]; } }
    public bool isEditorChoice { get { return (bool)this.currenClip.onlineData["editorChoice"]; } }
    public int rates { get { return int.Parse((string)this.currenClip.onlineData["rates"]); } }
    public string nickname { get { string t = (string)this.currenClip.onlineData["nickname"];if (t.Trim().Equals("")) { t = "بدون نام"; } return t; } }
    public Avatar avatar { get { return Avatar.Pars((string)this.currenClip.onlineData["avatar"]); } }

    public override void OnUpdate(UI_AdaptorList.AdaptorRowItem item)
    {
        // The view is recycled for another row, so it replays the Show animation and clears any
        // highlight left from the previous row.
        Animator.SetTrigger("Show");
        DeSelected();
        OnlinePage.ClipRowData clip = item as OnlinePage.ClipRowData;
        this.currenClip = clip;
        online.SetActive(clip.type == OnlinePage.ClipRowData.Type.Online);
        offline.SetActive(clip.type == OnlinePage.ClipRowData.Type.Offline);
        aurthor.SetActive(clip.type == OnlinePage.ClipRowData.Type.Author);

        if (clip.type == OnlinePage.ClipRowData.Type.Online)
        {
            editorChoiceGameObject.SetActive(isEditorChoice);
            onlineRankNumber.text = clip.rank.ToString();
            onlineAvatar.Bind(avatar);
            onlineTitleText.text = Farsi.ToFarsi(title);
            onlineNickname.text = Farsi.ToFarsi(nickname);
            onlineRateObject.SetActive(rates > 0);
            // With no ratings the star fill is forced to 0; otherwise a curve in ValueResources
            // maps avgRate to the fill fraction.
            if (rates == 0)
            {
                onlineFillStar.fillAmount = 0;
            }
            else
            {
                onlineFillStar.fillAmount = ValueResources.instance.avgRateToFillStarAmount.Evaluate(avgRate);
            }
            onlineRateNumText.text = rates.ToString();
            // The remove button shows for the clip's own author or when
            // OrgNetworkManager.isModerator is set.
            onlineRemoveClipButton.gameObject.SetActive(accountId == OrgNetworkManager.accountId || OrgNetworkManager.isModerator);
            TimeSpan clipTime = TimeSpan.FromSeconds(clipLenght);
            // Uses only the Minutes and Seconds parts of the span, so 125 seconds gives 2 minutes
            // and 5 seconds.
            onlineTimeLenghtText.text = clipTime.Minutes + "': " + clipTime.Seconds + "\"";
        }
        else if (clip.type == OnlinePage.ClipRowData.Type.Author)
        {
            authorAvatar.Bind(avatar);
            authorRankNumber.text = clip.rank.ToString();
            authorNickname.text = Farsi.ToFarsi(nickname);
            authorScore.text = Farsi.ToFarsi(score.ToString());
            // Author rows show the remove button only to moderators, whoever the author is.
            onlineRemoveClipButton.gameObject.SetActive(OrgNetworkManager.isModerator);
        }
        else
        {
            TimeSpan intervalTime = DateTime.Now - clip.offlineData.localDateTime;
            // Picks the largest fitting unit and truncates it. For example, 90 minutes fails the
            // minutes test and shows 1 hour, and 30 hours shows 1 day.
            if (intervalTime.TotalSeconds < 60)
            {
                offlineDateText.text = "همین آلان";
            }
            else if (intervalTime.TotalMinutes < 60)
            {
                offlineDateText.text = (int)(intervalTime.TotalMinutes) + " دقیقه پیش";
            }
            else if (intervalTime.TotalHours < 24)
            {
                offlineDateText.text = (int)(intervalTime.TotalHours) + " ساعت پیش";
            }
            else
            {
                offlineDateText.text = (int)(intervalTime.TotalDays) + " روز پیش";
            }
            // Converted after the bucket is chosen, so every branch goes through the same
            // conversion.
            offlineDateText.text = Farsi.ToFarsi(offlineDateText.text);


            TimeSpan clipTime = TimeSpan.FromSeconds(clip.offlineData.clipLength);
            offlineClipLengthText.text = clipTime.Minutes + "': " + clipTime.Seconds + "\"";
        }
    }

    public void Awake()
    {
        Animator = GetComponent<Animator>();
    }

    /// <summary>
    /// Highlights the row before playing. An online clip already in the cache plays at once;
    /// otherwise playback waits for the download coroutine.
    /// </summary>
    public void Play()
    {
        AnalyticsBridge.NewDesignEvent("PlaySong:" + OnlinePage.instance.type);
        this.Selected();
        if (currenClip.type == OnlinePage.ClipRowData.Type.Online)
        {
            if (ExistInCache())
            {
                ProcessPlay();
            }
            else
            {
                StartCoroutine(ProcessDownloadAndPlay());
            }
        }
        else
        {
            OrgRecordManager.P.SetClip(currenClip.offlineData);
            OrgRecordManager.P.Play("OnlinePage");
        }
    }

    public OrgRecordManager.RecordClip GetClip()
    {

        // Throws if the cache path is rejected or the file is missing, so it must only run after
        // ExistInCache is true or the download has written the file.
        OrgRecordManager.RecordClip clip = OrgRecordManager.RecordClip.Pars(this.GetFileInCache());
        clip.asOnlineClip = true;
        clip.onlineClipId = this.clipId;
        clip.accountId = this.accountId;
        clip.accountAvatar = this.avatar;
        clip.name = this.title;
        clip.nickname = nickname;
        clip.avgRate = avgRate;
        clip.rates = rates;
        return clip;
    }

    IEnumerator ProcessDownloadAndPlay()
    {
        bool ok = false;
        // ok is set only after the bytes are written; a rejected cache path or a failed download
        // leaves it false, so nothing plays.
        yield return LoadingSystem.IELoading(OrgNetworkManager.IEDownloader(this.filename, delegate (byte[] fileData) {
            string path = GetCachePath();
            if (path == null)
            {
                return;
            }
            System.IO.File.WriteAllBytes(path, fileData);
            ok = true;
        }, delegate (string faild) {
            MessageWindow.showDialog("اینترنت خود را فعال نمایید", null);
        }), true);

        if (ok)
        {
            ProcessPlay();
        }
    }

    void ProcessPlay()
    {
        OrgRecordManager.RecordClip clip = GetClip();
        clip.asOnlineClip = true;
        clip.onlineClipId = this.clipId;
        OrgRecordManager.P.SetClip(clip);
        // The clip goes to playback with training mode off and the page tag, wrapped in
        // LoadingSystem.Loading.
        OrgRecordManager.P.TrainingMode(false);
        LoadingSystem.Loading(OrgRecordManager.P.IEPlay("OnlinePage"), null, true);
    }

    public void EditButton()
    {
        EditorInfoClipWindow.showDialog(currenClip);
    }

    public void OpenProfile()
    {
        this.Selected();
        this.profileWindow.Show(accountId);
    }

    public bool ExistInCache()
    {
        string path = GetCachePath();
        return path != null && System.IO.File.Exists(path);
    }

    public byte[] GetFileInCache()
    {
        string path = GetCachePath();
        if (path == null)
        {
            throw new System.IO.FileNotFoundException("Clip file not found in cache.");
        }
        return System.IO.File.ReadAllBytes(path);
    }

    private string GetCachePath()
    {
        // Resolves this clip's cache file and returns null when the resolved path leaves the cache
        // directory. Example: cache /c and filename a/../../x resolve to /x and are rejected.
        string baseDir = System.IO.Path.GetFullPath(Application.temporaryCachePath);
        string path = System.IO.Path.GetFullPath(baseDir + "/tmp_" + this.filename);
        // The trailing separator keeps a sibling directory such as /c2 from passing the prefix
        // check for /c.
        string prefix = baseDir.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()) ? baseDir : baseDir + System.IO.Path.DirectorySeparatorChar;
        if (!path.StartsWith(prefix, StringComparison.Ordinal))
        {
            return null;
        }
        return path;
    }

    void Selected()
    {
        // The broadcast also reaches this row, so it must come before enabling the effect;
        // renaming DeSelected breaks it.
        transform.parent.BroadcastMessage("DeSelected", SendMessageOptions.DontRequireReceiver);
        selectEffect.SetActive(true);
    }

    void DeSelected()
    {
        selectEffect.SetActive(false);
    }
}
