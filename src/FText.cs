/*
 * Keeps the raw string in _text and writes its Farsi-converted form to the Text component on the
 * same object.
 */
using UnityEngine;

public class FText : MonoBehaviour
{
  [Multiline] public string _text = "";

  public string text
  {
    get { return _text; }
    set { SetText(value); }
  }

  public void SetText(string text)
  {
    _text = text;
    GetComponent<UnityEngine.UI.Text>().text = Farsi.ToFarsi(text);
  }
}
