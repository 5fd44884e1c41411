/*
 * In Start, sets up the TouchButton on the same object so that its down, out and up events call
 * OnTouchDownMenuBtn, OnTouchOutMenuBtn and OnClickAction on the parent, each with
 * mouseDownArgument. Then this component removes itself.
 */
using System;
using UnityEngine;

[Serializable]
public class AttackButton : MonoBehaviour
{
	public string mouseDownArgument;

	private GameObject target;

	public virtual void Start()
	{
		target = transform.parent.gameObject;

		TouchButton touchScript = gameObject.GetComponent(typeof(TouchButton)) as TouchButton;

		touchScript.SetDownTargetObject(target);
		touchScript.downFunction = "OnTouchDownMenuBtn";
		touchScript.downArgument = mouseDownArgument;

		touchScript.SetOutTargetObject(target);
		touchScript.outFunction = "OnTouchOutMenuBtn";
		touchScript.outArgument = mouseDownArgument;

		touchScript.SetUpTargetObject(target);
		touchScript.upFunction = "OnClickAction";
		touchScript.upArgument = mouseDownArgument;

		// The argument is copied into the TouchButton here, so SetArgument changes the sent
		// argument only if it is called before Start.
		Destroy(this);
	}

	public virtual void OnTouchUp()
	{
		target.SendMessage("OnClickAction", mouseDownArgument, SendMessageOptions.RequireReceiver);
	}

	public virtual void SetArgument(string argument)
	{
		mouseDownArgument = argument;
	}
}
