/*
 * Fix copies the text of the InputField on the same object into fixdText, converted with ToFarsi.
 */
using UnityEngine;

public class FAInputText : MonoBehaviour
{
  public UnityEngine.UI.Text fixdText;

  UnityEngine.UI.InputField iF;
  // Use this for initialization
  void Start()
  {
    iF = GetComponent<UnityEngine.UI.InputField>();
  }

  public void Fix()
  {
    // Fix may run before Start, so the field is looked up here if it is still unset.
    if (iF == null)
      iF = GetComponent<UnityEngine.UI.InputField>();

    fixdText.text = iF.text.ToFarsi();
  }
}
