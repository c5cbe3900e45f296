/*
 * Talks to the game's HTTP backend from a scene singleton: static methods reach the one component
 * instance to start coroutines, so that component must have run Awake first. Start logs in, and
 * IECallApi is the shared path for the JSON API calls here. It registers and logs in on demand,
 * posts Base64-encoded parameters, and caches raw replies on disk keyed by the request. Login and
 * register replies reset the server clock that serverOnlineTimeNow extrapolates from the time
 * accumulated in Update. File upload and download go to their own endpoints.
 */
using Newtonsoft;
using UnityEngine;
using UnityEngine.Networking;
using System;
using Newtonsoft.Json.Linq;
using System.Collections;
using System.IO;
using SimpleJSON;

public class OrgNetworkManager : MonoBehaviour
{
    public string apiAddress;
    public string devApiAddress;
    public string apiKey;
    public bool devMode;
    /// <summary>
    /// Only IECallApi reads this; the upload and download paths use apiAddress directly, so devMode
    /// does not redirect them.
    /// </summary>
    private string _apiAddress
    {
        get
        {
            if (devMode)
            {
                return devApiAddress;
            }
            else
            {
                return apiAddress;
            }
        }
    }


    /// <summary>
    /// Set in Awake; several static methods dereference it without a null check, so they need a
    /// woken instance in the scene.
    /// </summary>
    private static OrgNetworkManager instance;


    public static bool isLogin;

    public static long accountId;
    public static bool isModerator;

    private static DateTime _serverTimeLogin;
    private static float _elapsedTime;

    /// <summary>
    /// Read from SaveSystem on each access; the default "NONE" is the marker IECallApi treats as
    /// not yet registered.
    /// </summary>
    public static string loginToken => SaveSystem.GetString("LoginToken", "NONE");

    /// <summary>
    /// Server time extrapolated from the last login or register reply, for example a reply with now
    /// at 12:00:00 followed by 90 unscaled seconds gives 12:01:30.
    /// </summary>
    public static DateTime serverOnlineTimeNow => _serverTimeLogin + TimeSpan.FromSeconds(_elapsedTime);

    void Awake()
    {
        instance = this;
        isLogin = false;
    }

    void Start()
    {
        StartCoroutine(IELogin(true));
    }

    void GetRemoteParams()
    {
        JSONNode jSONParams = JSONNode.Parse("{}");

        jSONParams["type"] = "RemoteParams";


        StartCoroutine(IECallApi(jSONParams, (JObject X) =>
        {
        }, (string s) => { }, registerCheck: true, loginCheck: true, logToast: true));
    }

    private void Update()
    {
        // Unscaled time keeps the server clock advancing while Time.timeScale is slowed or zero.
        _elapsedTime += Time.unscaledDeltaTime;
    }

    public static void Uploader(byte[] bytes, Action<string> onUpload = null, Action<string> error = null)
    {
        instance.StartCoroutine(IEUploader(bytes, onUpload, error));
    }

    public static void SetFirebaseToken(string token)
    {
        JSONNode jSONParams = JSONNode.Parse("{}");

        jSONParams["type"] = "SetFirebaseToken";
        jSONParams["firebaseToken"] = token;

        instance.StartCoroutine(IECallApi(jSONParams, (JObject X) =>
        {
        }, (string s) => { }, registerCheck: false, loginCheck: false, logToast: false));
    }

    public static IEnumerator IEUploader(byte[] bytes, Action<string> onUpload, Action<string> error)
    {

        WWWForm form = new WWWForm();
        form.AddBinaryData("file", bytes);
        WWW www = new WWW(instance.apiAddress + "uploader.php", form);

        while (!www.isDone)
        {
            yield return true;
        }
        if (string.IsNullOrEmpty(www.error))
        {
            onUpload?.Invoke(www.text);
        }
        else
        {

            error?.Invoke(www.error);
        }

        www.Dispose();
    }

    public static void Downloader(string fileId, Action<byte[]> onDownload = null, Action<string> error = null)
    {
        instance.StartCoroutine(IEDownloader(fileId, onDownload, error));
    }

    public static IEnumerator IEDownloader(string fileId, Action<byte[]> onDownload, Action<string> error)
    {
        // Without an instance no request is made and error receives "Login error".
        if (instance)
        {
            Debug.Log("DownloadFromServer");
            AnalyticsBridge.NewDesignEvent("FileDownload:Starting");

            UnityWebRequest www = UnityWebRequest.Get(instance.apiAddress + "files/" + fileId);
            // Timeout is in seconds.
            www.timeout = 10;
            yield return www.SendWebRequest();
            // A network error or an HTTP error status goes to the error callback, so an error page
            // never reaches onDownload as file data.
            if (!www.isNetworkError && !www.isHttpError)
            {
                AnalyticsBridge.NewDesignEvent("FileDownload:Success");

                onDownload?.Invoke(www.downloadHandler.data);
            }
            else
            {
                AnalyticsBridge.NewDesignEvent("FileDownload:Error");

                error?.Invoke(www.error);
                Debug.Log(www.error);
            }

            www.Dispose();
        }
        else
        {
            error?.Invoke("Login error");
        }
    }

    /// <summary>
    /// Stores the returned login token, after which loginToken differs from "NONE" for later calls.
    /// registerCheck and loginCheck are false so IECallApi does not try to register or log in again
    /// from inside this request. accountId is not set here; it comes from IELogin.
    /// </summary>
    public static IEnumerator IERegister(string nickname, string avatar, string deviceUniqueID)
    {
        JSONNode jSONParams = JSONNode.Parse("{}");

        jSONParams["type"] = "Register";
        jSONParams["nickname"] = nickname;
        jSONParams["avatar"] = avatar;
        jSONParams["deviceUniqueID"] = deviceUniqueID;

        yield return IECallApi(
        jSONParams,
        (JObject json) =>
        {
            string loginToken = (string)json["loginToken"];
            _serverTimeLogin = DateTime.Parse((string)json["now"]);
            _elapsedTime = 0;
            isLogin = true;
            SaveSystem.SetString("LoginToken", loginToken);
            SaveSystem.Save();

            AnalyticsBridge.NewDesignEvent("Register:Success");
        },
        (string error) =>
        {
            AnalyticsBridge.NewDesignEvent("Register:Error");
        },
        registerCheck: false,
        loginCheck: false);

    }

    /// <summary>
    /// If no instance exists, nothing is sent and neither callback runs; length is sent in its
    /// string form.
    /// </summary>
    public static void PublishSong(string filename, string title, string category, string meta, float length,
        Action<JObject> onSucess, Action<string> onFailed)
    {
        if (instance)
        {
            JSONNode jSONParams = JSONNode.Parse("{}");

            jSONParams["type"] = "PublishSong";
            jSONParams["filename"] = filename;
            jSONParams["title"] = title;
            jSONParams["category"] = category;
            jSONParams["meta"] = meta;
            jSONParams["length"] = length.ToString();

            CallApi(jSONParams
            , (JObject json) =>
            {
                AnalyticsBridge.NewDesignEvent("PublishSong:Success");

                onSucess?.Invoke(json);
            },
            (string error) =>
            {
                AnalyticsBridge.NewDesignEvent("PublishSong:Faild");
                onFailed?.Invoke(error);
            });
        }
    }

    /// <summary>
    /// Runs with registerCheck so a device without a token registers first, but with loginCheck
    /// false so IECallApi does not call IELogin again from within itself.
    /// </summary>
    public static IEnumerator IELogin(bool logToast = true)
    {
        JSONNode jSONParams = JSONNode.Parse("{}");

        jSONParams["type"] = "Login";



        yield return IECallApi(jSONParams
        , (JObject x) =>
        {
            // A notfound status returns before isLogin is set, so the next call with loginCheck
            // tries logging in again.
            if (((string)x["status"]).Equals("notfound"))
            {

                ToastSystem.Toast("اکانت شما موجود نیست");
                AnalyticsBridge.NewDesignEvent("Login:NotFound");

                return;
            }

            accountId = long.Parse((string)x["accountId"]);
            _serverTimeLogin = DateTime.Parse((string)x["now"]);
            _elapsedTime = 0;
            // The reply's m field is read as an int; any nonzero value marks a moderator.
            isModerator = (int)x["m"] != 0;
            SaveSystem.SetString("AccountId", accountId.ToString());
            SaveSystem.Save();
            isLogin = true;
            AnalyticsBridge.NewDesignEvent("Login:Success");

        }
        , (string x) =>
        {
            AnalyticsBridge.NewDesignEvent("Login:Faild");
        }
        , registerCheck: true
        , loginCheck: false
        , logToast: logToast);

    }

    public static void CallApi(JSONNode _params, Action<JObject> onSucess, Action<string> onFailed)
    {
        instance.StartCoroutine(IECallApi(_params, onSucess, onFailed));
    }

    /// <summary>
    /// Registration runs before login because login sends the stored token. useCacheTime is in
    /// seconds, and -1 always goes to the network. For example, with useCacheTime 60 and a cache
    /// file written 30 seconds ago, no request is made and onSucess gets the cached reply.
    /// </summary>
    public static IEnumerator IECallApi(JSONNode _params, Action<JObject> onSucess, Action<string> onFailed, bool registerCheck = true, bool loginCheck = true, bool logToast = true, int useCacheTime = -1)
    {

        if (registerCheck)
        {
            if (loginToken == "NONE")
            {
                yield return IERegister(GameManager.nickName, GameManager.avatar.ToJson(), SystemInfo.deviceUniqueIdentifier);

            }
        }
        if (loginCheck)
        {
            if (!isLogin)
            {
                yield return IELogin(logToast: false);
            }
        }
        // The key is taken before apikey and logintoken are added, so the same request maps to the
        // same cache file whatever the credentials.
        string cacheKey = _params.ToString();
        // With registerCheck on, a token still at "NONE" after IERegister sends the call to the
        // else branch, which reports "Register faild".
        if (!registerCheck || loginToken != "NONE")
        {
            if (useCacheTime == -1 || IsExpireCache(_params.ToString(), useCacheTime))
            {
                _params["apikey"] = instance.apiKey;
                _params["logintoken"] = loginToken;

                WWWForm postFormdata = new WWWForm();
                // The parameters, now including key and token, are serialized to JSON, encoded as
                // UTF-8 then Base64, and posted as the single field inputParams.
                var s = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(_params.ToString()));
                postFormdata.AddField("inputParams", s);

                UnityWebRequest www = UnityWebRequest.Post(instance._apiAddress + "api.php", postFormdata);

                www.timeout = 10;


                yield return www.SendWebRequest();
                // Only transport failures land here; a reply with an HTTP error status goes
                // through the parsing below like any other body.
                if (www.isNetworkError)
                {
                    Debug.LogWarning(www.error);
                    if (logToast) ToastSystem.Toast("اینترنت در دسترس نیست.");
                    onFailed?.Invoke(www.error);
                }
                else
                {


                    JObject json = null;
                    try
                    {
                        json = JObject.Parse(www.downloadHandler.text);
                        // Every reply that parses is cached, even with useCacheTime -1, so a later
                        // cached call can reuse it.
                        SetCache(cacheKey, www.downloadHandler.text);
                    }
                    catch (Exception e)
                    {
                        Debug.LogError(e);
                        if (logToast) ToastSystem.Toast("مشکلی پیش آمد.");
                        onFailed?.Invoke(www.error ?? e.Message);
                    }
                    // The success callback runs outside the catch, so its own exception never
                    // also reports a failure.
                    if (json != null)
                        onSucess?.Invoke(json);



                }
                www.Dispose();

            }
            else
            {
                // This branch is reached only when IsExpireCache found the file present and fresh,
                // so the read has a file to open.
                onSucess?.Invoke(JObject.Parse(GetCache(cacheKey)));
            }
        }
        else
        {
            if (onFailed != null)
            {
                onFailed("Register faild");

            }
        }

    }

    /// <summary>
    /// Returns true when no cache file exists for the key's MD5 hash or when its last write is more
    /// than time seconds away from now. Abs also counts a write time in the future by its distance.
    /// </summary>
    public static bool IsExpireCache(string key, int time)
    {
        string name = Util.CalculateMD5Hash(key);

        if (File.Exists(Application.temporaryCachePath + "/cache_" + name))
        {
            DateTime created = File.GetLastWriteTime(Application.temporaryCachePath + "/cache_" + name);
            if (Mathf.Abs((float)(DateTime.Now - created).TotalSeconds) > time)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        else
        {
            return true;
        }
    }

    /// <summary>
    /// Overwrites any earlier reply for the same key, which resets its age for IsExpireCache.
    /// </summary>
    public static void SetCache(string key, string value)
    {
        string name = Util.CalculateMD5Hash(key);
        File.WriteAllText(Application.temporaryCachePath + "/cache_" + name, value);
    }

    public static string GetCache(string key)
    {
        string name = Util.CalculateMD5Hash(key);

        return File.ReadAllText(Application.temporaryCachePath + "/cache_" + name);
    }
}
