/*
 * Data asset describing an instrument profile: a sound folder, per-key audio file names, optional
 * key effect clips, an effect asset, a loop flag and a demo clip.
 */
using System;
using UnityEngine;
using UnityEngine.Audio;

[CreateAssetMenu(fileName = "Data", menuName = "CustomData/OrgProfile",order = 1)]
public class OrgProfile : DataTypeBase
{
    
    [Serializable]
    public class Item
    {
        public string name;
        public string key;
        public Sprite icon;
    }
    [Serializable]
    public class Acord : Item
    {
        public AudioClip acordClip;
    }
    [Serializable]
    public class Profile : Item
    {
        public OrgProfile profile;
    }
    
    
    public string forlder;
    public Key[] keys;
    public bool hasKeyEffects;
    public KeyEffect[] keyEffects;
    public OrgEffect effect;
    public bool isLoop;
    public AudioClip demoAudioClip;

    [Serializable]
    public class Key
    {
        public string audioFileName;
        /// <summary>
        /// The NonSerialized underscore fields are not saved with the asset and start at their
        /// defaults whenever it loads, while _refIndex and _customPitch keep their serialized
        /// values, defaulting to -1 and 1.
        /// </summary>
        [NonSerialized]
        public int _soundPoolAudioFileId;
        [NonSerialized]
        public float _pitch;
        [NonSerialized]
        public string _audioFileName;
        public int _refIndex = -1;
        public float _customPitch = 1f;
    }
    
    [Serializable]
    public class KeyEffect
    {
        public AudioClip clip;
    }
}
