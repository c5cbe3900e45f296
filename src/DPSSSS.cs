using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

/// <summary>
/// Shows GameManager's audio delay every frame.
/// </summary>
public class DPSSSS : MonoBehaviour 
{
	public Text text;
	private void Start () {
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		text.text = GameManager.instance.audioDelay.ToString();
	}
}
