/*
 * Tracks one pointer, either a single touch or the left mouse button, and sends OnTouchDown,
 * OnTouchOut and OnTouchUp to the object under it. Each frame it casts a ray through the cameras,
 * frontmost first, and stops at the first hit. The touching flag limits OnTouchDown to the first
 * frame of a press, so sliding onto another object only sends OnTouchOut to the previous one.
 * Releasing sends OnTouchUp, and adding a second finger sends OnTouchOut.
 */
using UnityEngine;

[System.Serializable]
public class SingleTouch : MonoBehaviour
{	
	private Camera[] cameras = new Camera[0];
	private string input = string.Empty;
	private bool touching = false;
	private Vector3 position;
	private GameObject target;
	void Start()
	{
		SetCameras();
	}
	void Update()
	{
		if (Input.touchCount != 0)
		{
			input = "touch";
		}
		else if (Input.GetMouseButton(0))
		{
			input = "mouse";
		}
		if (!(Input.touchCount == 1 || Input.GetMouseButton(0)))
		{
			if (target)
			{
				if (Input.touchCount > 1)
				{
					target.SendMessage("OnTouchOut", SendMessageOptions.DontRequireReceiver);
				}
				else
				{
					target.SendMessage("OnTouchUp", SendMessageOptions.DontRequireReceiver);
				}
				target = null;
			}
			// With two or more fingers down, touching stays true, so lifting back to one finger
			// does not start a new press.
			if (Input.touchCount == 0)
			{
				touching = false;
			}
			return;
		}
		if (input == "touch")
		{
			position = Input.GetTouch(0).position;
		}
		else if (input == "mouse")
		{
			position = Input.mousePosition;
		}
		for (int i = 0; i < cameras.Length; i++)
		{
			Camera camera = cameras[i];
			if (camera)
			{
				Ray ray = camera.ScreenPointToRay(position);
				RaycastHit hit = new RaycastHit();
				if (Physics.Raycast(ray, out hit))
				{
					if (target != hit.transform.gameObject && target)
					{
						target.SendMessage("OnTouchOut", SendMessageOptions.DontRequireReceiver);
						target = null;
					}
					if (!touching)
					{
						target = hit.transform.gameObject;
						target.SendMessage("OnTouchDown", SendMessageOptions.DontRequireReceiver);
					}
					break;
				}
				// Reached only when every camera before the last has missed and the last one
				// misses too.
				if (i == (cameras.Length - 1) && target)
				{
					target.SendMessage("OnTouchOut", SendMessageOptions.DontRequireReceiver);
					target = null;
				}
			}
		}
		// Set only after the first frame of a press has been handled.
		touching = true;
	}
	public virtual bool GetTouching()
	{
		return touching;
	}
	public virtual string GetInput()
	{
		return input;
	}
	public virtual Vector3 GetPosition()
	{
		return position;
	}
	/// <summary>
	/// Orders cameras by descending depth.
	/// </summary>
	public virtual void SetCameras()
	{
		// Runs only from Start, so cameras enabled later are left out unless it is called again.
		cameras = Camera.allCameras;
		if (cameras.Length <= 1)
		{
			return;
		}
		UnityScript.Lang.Array tCameras = new UnityScript.Lang.Array();
		while (tCameras.length < cameras.Length)
		{
			Camera tCamera = null;
			for (int i = 0; i < cameras.Length; i++)
			{
				Camera camera = cameras[i];
				if (!camera)
				{
					continue;
				}
				// Each pass takes the lowest depth among the cameras not yet ordered, so equal
				// depths are each taken once.
				if (System.Array.IndexOf(tCameras.ToBuiltin(typeof(Camera)), camera) >= 0)
				{
					continue;
				}
				if (tCamera)
				{
					if (camera.depth < tCamera.depth)
					{
						tCamera = camera;
					}
					continue;
				}
				tCamera = camera;
			}
			// Each pass pushes the lowest remaining depth, giving ascending order that Reverse
			// then flips. Example: depths 1, -1, 0 are pushed as -1, 0, 1 and end as 1, 0, -1.
			tCameras.Push(tCamera);
		}
		tCameras.Reverse();
		cameras = (Camera[])tCameras.ToBuiltin(typeof(Camera));
	}
}
