/*
 * Settings window whose two toggles mirror GameManager's intro-music and key-effect settings.
 * OnOpen copies the stored values into the toggles, and each change handler writes its toggle
 * back.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingWindow : Window
{
    public static SettingWindow instance { get; private set; }

    public Toggle intro_app_music_toggle;
    public Toggle key_effect_toggle;
    
    public override void Awake()
    {
        base.Awake();
        instance = this;
    }

    public override void OnOpen()
    {
        base.OnOpen();
        intro_app_music_toggle.isOn = GameManager._setting_intro_app_music;
        key_effect_toggle.isOn = GameManager._setting_keyEffect;
    }

    public void OnChange_intro_app_music_toggle()
    {
        GameManager._setting_intro_app_music = intro_app_music_toggle.isOn;
    }
    public void OnChange_key_effect_toggle()
    {
        GameManager._setting_keyEffect = key_effect_toggle.isOn;
    }
}
