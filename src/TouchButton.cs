/*
 * Turns the touch messages into configurable SendMessage calls and shows the press on a sprite
 * sheet. Each of down, out and up has a target (found by tag in Awake or set directly), a function
 * name and an optional string argument. Out and up only fire while pressing, that is after a down.
 * Optional RadioOn and RadioOff children are toggled by SetRadio, and SetSelected holds the "on"
 * frame.
 */
using UnityEngine;

[System.Serializable]
public class TouchButton : MonoBehaviour
{	
	public string downTargetTag = string.Empty;
	public string downFunction = string.Empty;
	public string downArgument = string.Empty;
	private GameObject downTarget;
	public string outTargetTag = string.Empty;
	public string outFunction = string.Empty;
	public string outArgument = string.Empty;
	private GameObject outTarget;
	public string upTargetTag = string.Empty;
	public string upFunction = string.Empty;
	public string upArgument = string.Empty;
	private GameObject upTarget;
	private bool pressing = false;
	public int columns = 2;
	public int rows = 1;
	public bool animateOnInput = true;
	private bool selected = false;
	private bool @checked = false;
	private string currentState = "off";
	private GameObject radioOff;
	private GameObject radioOn;
	public GameObject sound;
	public bool stickToDownState = true;
	void Awake()
	{
		// Tags are resolved once, so objects given a tag later are only used if a setter is called
		// again.
		SetDownTarget(downTargetTag);
		SetOutTarget(outTargetTag);
		SetUpTarget(upTargetTag);
		foreach (Transform child in transform)
		{
			string name = child.gameObject.name;
			if (name == "RadioOn")
			{
				radioOn = child.gameObject;
			}
			else if (name == "RadioOff")
			{
				radioOff = child.gameObject;
			}
		}
		SetState("off");
		if (radioOn)
		{
			SetRadio("off");
		}
	}
	public virtual void OnTouchDown()
	{
		// Down always fires when configured. An empty argument means the message goes out without
		// one, so an empty string can never be passed.
		if (downTarget && downFunction.Length != 0)
		{
			if (downArgument.Length != 0)
			{
				downTarget.SendMessage(downFunction, downArgument, SendMessageOptions.DontRequireReceiver);
			}
			else
			{
				downTarget.SendMessage(downFunction, SendMessageOptions.DontRequireReceiver);
			}
		}
		pressing = true;
		if (animateOnInput)
		{
			SetState("on");
		}
	}
	public virtual void OnTouchOut()
	{
		// An out without a preceding down sends nothing but still resets the frame.
		if (pressing && outTarget && outFunction.Length != 0)
		{
			if (outArgument.Length != 0)
			{
				outTarget.SendMessage(outFunction, outArgument, SendMessageOptions.DontRequireReceiver);
			}
			else
			{
				outTarget.SendMessage(outFunction, SendMessageOptions.DontRequireReceiver);
			}
		}
		pressing = false;
		if (animateOnInput)
		{
			SetState("off");
		}
	}
	public virtual void OnTouchUp()
	{
		if (pressing && upTarget && upFunction.Length != 0)
		{
			// The sound plays only when an up message is actually sent.
			if (sound)
			{
				sound.audio.Play();
			}
			if (upArgument.Length != 0)
			{
				upTarget.SendMessage(upFunction, upArgument, SendMessageOptions.DontRequireReceiver);
			}
			else
			{
				upTarget.SendMessage(upFunction, SendMessageOptions.DontRequireReceiver);
			}
		}
		pressing = false;
		// With stickToDownState on by default, the "on" frame stays after release until an
		// OnTouchOut or SetState call.
		if (!stickToDownState && animateOnInput)
		{
			SetState("off");
		}
	}
	public virtual bool GetPressing()
	{
		return pressing;
	}
	public virtual void SetState(string state)
	{
		// A selected button shows "on" even when OnTouchOut asks for "off".
		if (selected)
		{
			state = "on";
		}
		// Row is always 0, the top row, because texture offsets count from the bottom. Example: 2
		// columns and 1 row give size (0.5, 1). "on" uses offset (0.5, 0) and "off" uses (0, 0).
		// With 2 rows the y offset becomes 0.5.
		Vector2 tSize = new Vector2(1F / columns, 1F / rows);
		int tRow = 0;
		int tColumn = 0;
		switch (state)
		{
		case "on":
			tColumn = 1;
			break;
		case "off":
			tColumn = 0;
			break;
		default:
			tColumn = 0;
			break;
		}
		if (renderer)
		{
			Vector2 tOffset = new Vector2(tColumn * tSize.x, 1F - tSize.y - tRow * tSize.y);
			renderer.material.SetTextureOffset("_MainTex", tOffset);
			renderer.material.SetTextureScale("_MainTex", tSize);
		}
		currentState = state;
	}
	public virtual void SetRadio(string state)
	{
		// Both RadioOn and RadioOff are used here. Any state other than "on" shows RadioOff.
		switch (state)
		{
		case "on":
			radioOn.SetActiveRecursively(true);
			radioOff.SetActiveRecursively(false);
			break;
		case "off":
			radioOn.SetActiveRecursively(false);
			radioOff.SetActiveRecursively(true);
			break;
		default:
			radioOn.SetActiveRecursively(false);
			radioOff.SetActiveRecursively(true);
			break;
		}
		currentState = state;
	}
	public virtual void SetSelected(string @bool)
	{
		// The argument is a string so it can be sent by SendMessage. Only exactly "true" selects.
		if (@bool == "true")
		{
			selected = true;
			SetState("on");
		}
		else
		{
			selected = false;
			SetState("off");
		}
	}
	/// <summary>
	/// An empty tag leaves the current target as it is, so targets set with the *TargetObject
	/// setters are kept.
	/// </summary>
	public virtual void SetDownTarget(string tag)
	{
		if (tag.Length != 0)
		{
			// Leaves the target null when no active object has the tag, which silences that event.
			downTarget = GameObject.FindWithTag(tag);
		}
	}
	public virtual void SetOutTarget(string tag)
	{
		if (tag.Length != 0)
		{
			outTarget = GameObject.FindWithTag(tag);
		}
	}
	public virtual void SetUpTarget(string tag)
	{
		if (tag.Length != 0)
		{
			upTarget = GameObject.FindWithTag(tag);
		}
	}
	public virtual void SetDownTargetObject(GameObject go)
	{
		downTarget = go;
	}
	public virtual void SetOutTargetObject(GameObject go)
	{
		outTarget = go;
	}
	public virtual void SetUpTargetObject(GameObject go)
	{
		upTarget = go;
	}
	public virtual void SetSound(GameObject go)
	{
		sound = go;
	}
}
