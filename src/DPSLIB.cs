using UnityEngine;

/// <summary>
/// Press Space to play the clip, then measure how long the source stays at sample 0 and log the
/// result.
/// </summary>
public class DPSLIB : MonoBehaviour 
{
	public AudioSource source;
	public AudioClip clip;
	float timer;
	bool cc;
	private void Start () {
		
	}
	
	// Update is called once per frame
	private void Update () 
	{
		if(Input.GetKeyDown(KeyCode.Space))
		{
			source.clip = clip;
			source.Play();
			cc = true;
			timer = 0;
		}

		// The timer adds time only while playback has not moved past sample 0, and the result is
		// logged once, when it moves.
		if(cc && source.timeSamples<=0)
		{
			timer+= Time.deltaTime;
		}
		else if(cc)
		{
			cc = false;
			Debug.Log(timer);
		}
			
	}
}
