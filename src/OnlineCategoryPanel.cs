/*
 * Category buttons for the online page. Each calls onlinePage.GetData with a request name and an
 * optional query string. The player's own songs also pass a Profile built from the current
 * nickname and account id. Search asks for text first and passes it as the query, while the pin
 * button only shows a toast.
 */
using UnityEngine;
using UnityEngine.UI;

public class OnlineCategoryPanel : MonoBehaviour
{
    public OnlinePage onlinePage;
    public Button reportsButtons;
    private void OnEnable()
    {
        // The reports button shows only when OrgNetworkManager.isModerator is true.
        reportsButtons.gameObject.SetActive(OrgNetworkManager.isModerator);
    }
    public void GoToMyMusics()
    {
        Profile pr = new Profile();
        pr.nickname = GameManager.nickName;
        pr.id = OrgNetworkManager.accountId;

        onlinePage.GetData("ProfileMusics", null, pr);
    }

    public void GoToNewMusics()
    {
        onlinePage.GetData("NewMusics", null, null);
    }

    public void GoToBestAuthors()
    {
        onlinePage.GetData("BestAuthors", null, null);
    }

    public void GoToBestOfDay()
    {
        onlinePage.GetData("BestMusicsOfDay", "", null);
    }

    public void GoToBestOfWeek()
    {
        onlinePage.GetData("BestMusicsOfWeek", "", null);
    }

    public void GoToBestOfMonth()
    {
        onlinePage.GetData("BestMusicsOfMonth", "", null);
    }

    public void GoToEditorChoices()
    {
        onlinePage.GetData("EditorChoiceSongs", "", null);
    }

    public void GoToSearch()
    {
        // GetData runs only when the dialog's OK is pressed, which needs at least two characters;
        // cancelling makes no request.
        InputTextWindow.showDialog("کلمه ی مورد نظر را وارد نمایید", "",(x)=> {
            onlinePage.GetData("SearchSongs", x, null);
        });
    }

    public void GoToPin()
    {
        ToastSystem.Toast("به زودی اضافه میشه",3);
    }
}
