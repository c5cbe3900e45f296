/*
 * A singleton window that, when closed, tells mainMenuPage to update its free-coin badge.
 */
using UnityEngine;

public class FreeCoinWindow : Window
{
  public MainMenuPage mainMenuPage;

  public static FreeCoinWindow instance { get; private set; }

  public override void Awake()
  {
    base.Awake();
    instance = this;
  }

  public override void OnOpen()
  {

  }

  public override void OnClose()
  {
    base.OnClose();
    mainMenuPage.UpdateFreeCoinBadget();
  }
}
