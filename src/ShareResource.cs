/*
 * Scene-wide holder of shared audio clips, an ad key and the selected store, exposed through a
 * static instance set in Awake. ShopSlot.Buy chooses its purchase path from market.
 */
using UnityEngine;

public class ShareResource : MonoBehaviour
{
    public static ShareResource instance { get; private set; }

    public enum Market { Cafebazaar, Myket, GooglePlay, AppStore, SibApp, Iranapps, Vas }

    public string tapsellKey;
    public AudioClip levelupAudioFx;
    public AudioClip earnCoinsAudioFx;
    public AudioClip buyAudioClip;
    public AudioClip alertAudioClip;
    public AudioClip playAudioClip;
    public AudioClip cheeringAudioClip;
    public Market market;


    void Awake()
    {
        instance = this;
    }

}
