/*
 * Data asset of instrument effect settings whose GetFactor yields an oscillating volume factor.
 */
using UnityEngine;
using UnityEngine.Audio;

[CreateAssetMenu(fileName = "OrgEffect", menuName = "CustomData/OrgEffect",order = 1)]
public class OrgEffect : DataTypeBase
{
	public float allCloseVolume = 1;
	public float startVolume = 1;
	public float closeSpeed = 1;
	public float openSpeed = 1;
	public float keyUpAudioValue = 1;
	public float echo_speed;
	public float echo_power;
	public bool lerpMode;
	public AudioMixerGroup keyEffectMixer;

	/// <summary>
	/// Returns volume plus echo_power times cos(time times echo_speed), clamped to 0..1; e.g.
	/// volume 0.8, power 0.3, cosine 1 gives 1.
	/// </summary>
	public float GetFactor(float time,float volume)
	{
		return Mathf.Clamp01(Mathf.Cos(time*echo_speed)*echo_power+volume);
	}
}
