/*
 * Plays one randomly chosen intro track at half volume when the intro-music setting is on outside
 * dev mode, and fades it out on End. The isEnd flag latches, so End starts the fade at most once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class IntroGameMusic : MonoBehaviour
{

    public List<AudioClip> musics;
    AudioSource _audioSource;
    bool isEnd;
    public static IntroGameMusic instance;
    private void Awake()
    {
        instance = this;
    }
    void Start()
    {
        if (!OrgManager.instance.devMode)
        {
            if (GameManager._setting_intro_app_music)
            {
                _audioSource = GetComponent<AudioSource>(); 
                // Random.Range with ints excludes the upper bound, so every index from 0 to
                // Count-1 can be picked.
                _audioSource.clip = musics[Random.Range(0,musics.Count)];
                _audioSource.volume = 0.5f;
                _audioSource.Play();
            }
        }
        
    }

    public void End()
    {
        if (!isEnd)
        {
            instance.isEnd = true;
            instance.StartCoroutine(instance._End());
        }
    }

    IEnumerator _End()
    {
        // The source is set only when Start played music, so the fade does nothing otherwise; from
        // 0.5 volume it lasts about half a second.
        if (_audioSource)
        {
            while (_audioSource.volume > 0)
            {
                _audioSource.volume = Mathf.Max(0,_audioSource.volume- Time.deltaTime);
                yield return true;
            }
        }
    }
}
