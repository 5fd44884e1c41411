/*
 * Maps touches onto mouse-style messages. Each frame, for every touch, it casts a ray through the
 * cameras (highest depth first) and sends OnMouseOver to the first object hit, plus OnMouseDown in
 * that touch's first frame. OnTouch picks once: from a single touch or, with no touches, the left
 * mouse button. It sends OnMouseDown to the hit object and returns it. The camera order is set in
 * Start.
 */
using UnityEngine;
[System.Serializable]
public class TouchToMouseDown : MonoBehaviour
{	
	private Camera[] cameras = new Camera[0];
	void Start()
	{
		setCameras();
	}
	void Update()
	{
		onTouchDown();
	}
	public virtual void onTouchDown()
	{
		for (int i = 0; i < Input.touchCount; i++)
		{
			if (cameras.Length == 0)
			{
				return;
			}
			for (int j = 0; j < cameras.Length; j++)
			{
				Camera camera = cameras[j];
				if (camera)
				{
					Ray ray = camera.ScreenPointToRay(Input.GetTouch(i).position);
					RaycastHit hit = new RaycastHit();
					if (Physics.Raycast(ray, out hit))
					{
						if (Input.GetTouch(i).phase == TouchPhase.Began)
						{
							hit.transform.gameObject.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
						}
						hit.transform.gameObject.SendMessage("OnMouseOver", SendMessageOptions.DontRequireReceiver);
						// Only the frontmost camera with a hit counts for each touch.
						break;
					}
				}
			}
		}
	}
	public virtual void setCameras()
	{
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
			tCameras.Push(tCamera);
		}
		// The loop builds ascending depth, and Reverse turns it into descending order like
		// SingleTouch.SetCameras.
		tCameras.Reverse();
		cameras = (Camera[])tCameras.ToBuiltin(typeof(Camera));
	}
	public virtual GameObject OnTouch()
	{
		string input = string.Empty;
		// Two or more touches leave input empty, so the method returns null.
		bool touched = Input.touchCount == 1;
		if (touched)
		{
			input = "touch";
		}
		if (Input.touchCount == 0)
		{
			touched = Input.GetMouseButton(0);
			if (touched)
			{
				input = "mouse";
			}
		}
		if (input.Length == 0)
		{
			return null;
		}
		for (int i = 0; i < cameras.Length; i++)
		{
			Camera camera = cameras[i];
			if (camera)
			{
				Ray ray = new Ray();
				if (input == "touch")
				{
					ray = camera.ScreenPointToRay(Input.GetTouch(0).position);
				}
				else
				{
					ray = camera.ScreenPointToRay(Input.mousePosition);
				}
				RaycastHit hit = new RaycastHit();
				if (Physics.Raycast(ray, out hit))
				{
					// There is no phase check here, so every call sends OnMouseDown again while
					// the pointer is held.
					hit.transform.gameObject.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
					return hit.transform.gameObject;
				}
			}
		}
		return null;
	}
}
