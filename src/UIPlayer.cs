using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Player panel header: the playing clip's name and, for an online clip, its author's nickname and
/// avatar and its rating.
/// </summary>
public class UIPlayer : MonoBehaviour
{
    public Text nameText;
    public GameObject onlineRoot;
    public Text nicknameText;
    public UI_Avatar avatar;
    public Image rateFillStar;
    public Text ratesText;

    public void Bind(OrgRecordManager.RecordClip clip)
    {
        nameText.text = Farsi.ToFarsi(clip.name);
        onlineRoot.SetActive(clip.asOnlineClip);
        if (clip.asOnlineClip)
        {
            nicknameText.text = Farsi.ToFarsi(clip.nickname);
            avatar.Bind(clip.accountAvatar);
            // Same star as the clip list: empty with no ratings, else the average through the curve.
            rateFillStar.fillAmount = clip.rates == 0 ? 0 : ValueResources.instance.avgRateToFillStarAmount.Evaluate(clip.avgRate);
            ratesText.text = clip.rates.ToString();
        }
    }
}
