/*
 * Controls one on-screen organ key: its press angle, material, effect animation, sound and record
 * events. Touches come in through C_TouchDown and C_TouchInSide, which set counter to 1, and
 * Update releases the key once counter runs out while no recorder press holds it. The recorder
 * presses and releases keys through RecorderPressStatusEvent with fromTouch false. FixedUpdate
 * springs the angle toward its target and disables the component once the key is at rest, and
 * SetTarget enables it again.
 */
using System;
using UnityEngine;

public class OrgKey : MonoBehaviour
{
	public enum Type
	{
		White,
		Black
	}

	public Type type;
	public int keyId;
	public float frequency;
	public int midiNumber;

	[NonSerialized]
	public OrgKeyAudio keyAudio;
	BoxCollider boxCollider;

	Transform spin;
	Renderer _renderer;

	float buffer;
	float angle;
	float target;

	public Animator EffectAnim;

	public Vector3 Position;

	public int counter;
	public float keyDownTouchTime { get; set; }
	public float lastEnterBlockTime { get; set; }

	public bool isDown, isDownRec;

	void Awake()
	{
		keyAudio = gameObject.AddComponent<OrgKeyAudio>();
		boxCollider = gameObject.GetComponent<BoxCollider>();
		colliderSize = boxCollider.size;
		colliderCenter = boxCollider.center;
		keyAudio.key = this;
	}

	void Start()
	{
		// Turns the octave-local number into a global one; octave id 2 with keyId 3 gives 15.
		keyId = (transform.parent.GetComponent<OrgOctav>().id - 1) * 12 + keyId;
		spin = transform.Find("spin");
		_renderer = transform.Find("spin/mesh").GetComponent<Renderer>();

		OrgManager.RegisterOrgKey(this);

		Position = transform.position;
	}

	void FixedUpdate()
	{
		angle = Util.Spring(angle, target, ref buffer, 15, 25);
		if ((!isDown) && (Mathf.Abs(target - angle) < 0.05f) && (Mathf.Abs(buffer - 0) < 0.05f))
		{
			angle = target;
			buffer = 0;
			enabled = false;
		}
	}

	void LateUpdate()
	{
		Refresh();
	}

	void Update()
	{
		// A touch sets counter to 1; one Update without a new touch brings it to 0, and the next
		// Update releases the key.
		if ((!isDownRec) && (isDown) && (counter <= 0))
		{
			C_TouchOutSide(false);
		}


		counter--;
	}

	void Refresh()
	{
		spin.eulerAngles = new Vector3(0, 0, angle);
	}

	void SetTarget(float target, bool force)
	{
		this.target = target;
		enabled = true;
		if (force)
		{
			angle = target;
		}

		Refresh();
	}

	public void C_TouchDown(int touchId)
	{
		keyDownTouchTime = Time.time;
		counter = 1;
		C_TouchDown(touchId, true);
	}

	public void C_TouchInSide(int touchId)
	{
		keyDownTouchTime = Time.time;
		counter = 1;
		if (!isDown)
			C_TouchDown(touchId, true);
	}

	public void C_TouchOutSide()
	{
		C_TouchOutSide(true);
	}

	int lastIdTouch = -100;

	public void C_TouchDown(int _touchId, bool fromTouch)
	{
		// Once a positive touch id is stored, further touch presses are ignored until release,
		// while recorder presses always pass.
		if ((lastIdTouch <= 0) || (fromTouch == false))
		{
			// In assistant mode only touches move and light the key, and only recorder presses
			// make sound; outside it, both do both.
			if ((!OrgRecordManager.P.AssistantMode) || fromTouch)
			{
				SetTarget(6, true);
				if (type == Type.White)
				{
					_renderer.material = OrgManager.instance.whiteKeyDownMaterial;
				}
				else
				{
					_renderer.material = OrgManager.instance.blackKeyDownMaterial;
				}
				EffectAnim.SetBool("Show", true);
			}

			// Sound and the record manager's key-down are triggered once per touch press, but on
			// every recorder press.
			if ((!isDown) || (fromTouch == false))
			{
				if ((!OrgRecordManager.P.AssistantMode) || (!fromTouch))
				{
					keyAudio.OnKeyDown();
				}
				OrgRecordManager.OnKeyDown(midiNumber, fromTouch);
			}
			if (fromTouch)
			{
				isDown = true;
				lastIdTouch = _touchId;
			}
		}
	}

	public void C_TouchOutSide(bool fromTouch)
	{
		SetTarget(0, false);
		if (type == Type.White)
		{
			_renderer.material = OrgManager.instance.whiteKeyUpMaterial;
		}
		else
		{
			_renderer.material = OrgManager.instance.blackKeyUpMaterial;
		}

		EffectAnim.SetBool("Show", false);

		if ((!OrgRecordManager.P.AssistantMode) || (!fromTouch))
		{
			keyAudio.OnKeyUp();
		}

		OrgRecordManager.OnUpKey(midiNumber);

		lastIdTouch = -100;
		isDown = false;
	}

	Vector3 colliderSize;
	Vector3 colliderCenter;

	/// <summary>
	/// isDownRec keeps the touch timeout in Update from releasing a key the recorder is holding
	/// down.
	/// </summary>
	public void RecorderPressStatusEvent(bool status)
	{
		isDownRec = status;

		if (status)
			C_TouchDown(1, false);
		else
			C_TouchOutSide(false);
	}
}
