using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Waits two seconds after this scene starts, then loads the scene named "App"; that scene must be
/// in the build settings.
/// </summary>
public class A : MonoBehaviour
{
	// Use this for initialization
	IEnumerator Start()
	{
		yield return new WaitForSeconds(2f);
		SceneManager.LoadScene("App");
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
