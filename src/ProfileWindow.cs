/*
 * Shows a player's profile in a window. Each entry point lowers the app volume, hides the content
 * root, opens the window and runs a loading coroutine that sends a GetProfile request. On success
 * it fills the avatar and nickname and reveals the root; on failure it closes with a connection
 * message. The player's own profile needs level 2 or above, logs in first if needed and shows the
 * edit box. EditNickname sends SetNickname and updates GameManager and the mini profile on
 * success, and ShowProfileMusics hands the loaded profile to the online page.
 */
using System.Collections;
using Newtonsoft.Json.Linq;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

public class ProfileWindow : Window
{
    public static ProfileWindow instance { get; private set; }
    public OnlinePage onlinePage;
    public FText nicknameText;
    public Text songButtonText;
    public AvatarWindow avatarWindow;
    public UI_Avatar avatar;
    public GameObject root;
    public GameObject edit_box_root;
    public override void Awake()
    {
        base.Awake();
        instance = this;
        edit_box_root.SetActive(false);
    }

    long account_id;
    private Profile profileData;

    public void ShowMyProfile()
    {
        // At level 1 or below the player gets only a toast, and the window stays closed.
        if (GameManager.level <= 1){
            ToastSystem.Toast("صفحه کاربری در سطح 2 باز میشه", 3f);
        }
        else{
            
            GameManager.AppVolumeMode_Low();
            // Content stays hidden until the GetProfile success callback shows it, so a previous
            // profile's data is not visible while loading.
            root.SetActive(false);
            Show();
            LoadingSystem.Loading(IEShowMyProfile());
            songButtonText.text = "موسیقی های من".ToFarsi();
        }
    }

    public void Show(long account_id)
    {
        GameManager.AppVolumeMode_Low();
        root.SetActive(false);
        Show();
        // Viewing one's own account passes -1 as the cache time, and any other account passes 300.
        LoadingSystem.Loading(IEShowProfile(account_id, account_id == OrgNetworkManager.accountId ? -1 : 300));
        songButtonText.text = (account_id == OrgNetworkManager.accountId ? "موسیقی های من" : "موسیقی ها").ToFarsi();
    }

    private IEnumerator IEShowMyProfile(int cacheTime = -1)
    {
        // Tries one login when signed out. isLogin is checked again afterwards because that login
        // can fail.
        if (!OrgNetworkManager.isLogin)
            yield return OrgNetworkManager.IELogin();
        if (OrgNetworkManager.isLogin)
        {
            yield return IEShowProfile(OrgNetworkManager.accountId, cacheTime);
        }
        else
        {
            CustomClose();
            GameManager.AppVolumeMode_High();
            MessageWindow.showDialog("اینترنت خود را فعال نمایید");
        }
    }
    public void CustomClose()
    {
        Close();
        GameManager.AppVolumeMode_High();
    }
    
    IEnumerator IEShowProfile(long account_id, int cacheTime = -1)
    {
        this.account_id = account_id;
        // Edit controls appear only when the account shown is the signed-in one.
        edit_box_root.SetActive(account_id == OrgNetworkManager.accountId);
        var json = JSONNode.Parse("{}");
        json["type"] = "GetProfile";
        json["accountId"] = account_id.ToString();
        yield return OrgNetworkManager.IECallApi(json, (jToken) =>
        {
            root.SetActive(true);
            var profile = Profile.Pars((JObject) jToken["profile"]);
            // Kept for ShowProfileMusics, which passes null until a profile has loaded.
            profileData = profile;
            avatar.Bind(profile.avatar);
            nicknameText.text = profile.nickname;

        }, s =>
        {
            CustomClose();
            MessageWindow.showDialog("اینترنت خود را فعال نمایید");
        },
            true,
            true,
            true,
            useCacheTime: cacheTime);
    }
    
    public void EditNickname()
    {
        // The cancel callback does nothing, and the name is sent exactly as typed.
        InputTextWindow.showDialog("لطفا نام کاربری خود را وارد نمایید.", GameManager.nickName, newNickname =>
        {
            var json = JSONNode.Parse("{}");
            json["type"] = "SetNickname";
            json["nickname"] = newNickname;
            LoadingSystem.Loading(OrgNetworkManager.IECallApi(json, (jToken) =>
            {
                GameManager.nickName = newNickname;
                nicknameText.text = newNickname;
                ToastSystem.Toast("نام کاربری شما ارسال شد");
                MiniProfile.instance.Refresh();
            }, s =>
            {
                ToastSystem.Toast("برای ثبت نام کاربری نیاز به اینتر نت میباشد");
            }, true, true, true));
        }, () => { });
    }


    public void EditAvatar()
    {
        avatarWindow.Open((x) =>
        {
            avatar.Bind(x);
        });
    }

    public void ShowProfileMusics()
    {
        MiniProfile.instance.Hide();
        // Passes the last loaded profile to the online page before this window closes.
        onlinePage.GetData("ProfileMusics", null, profileData);
        CustomClose();
    }

}
