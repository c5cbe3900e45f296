/*
 * On open it ends the intro music if it is playing, and shows the keyboard alert only when
 * OrgRecordManager is not in training mode.
 */
using UnityEngine;

public class GamePlayerPage : MonoBehaviour
{
  private void OnDisable()
  {
  }

  public void OnOpendPage()
  {
    if (IntroGameMusic.instance)
      IntroGameMusic.instance.End();

    if (!OrgRecordManager.P.training)
      OrgManager.instance.keyboardAlert.SetActive(true);
    else
      OrgManager.instance.keyboardAlert.SetActive(false);
  }
}
