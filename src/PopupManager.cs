using UnityEngine;

/// <summary>
/// Opens the popups of a section (it sits on the section root) and pauses the game while one is
/// open. Each popup parents itself under this object in Awake, reports OnPopupEvent(true) in
/// Start, and reports OnPopupEvent(false) when it closes itself.
/// </summary>
[System.Serializable]
public class PopupManager : MonoBehaviour
{
	public GameObject popupBuyFullVersion;
	public GameObject popupConfirmQuit;
	public GameObject popupGameCenter;
	public GameObject popupGameOver;
	public GameObject popupHint;
	public GameObject popupMessage;
	public GameObject popupPause;

	private GameObject currentPopup;

	/// <summary>
	/// The instance is named exactly as the type; PopupHint tells its two hints apart by the name.
	/// </summary>
	public virtual void OpenPopupType(string type)
	{
		GameObject prefab = null;

		switch (type)
		{
			case "PopupBuyFullVersion":	prefab = popupBuyFullVersion;	break;
			case "PopupConfirmQuit":	prefab = popupConfirmQuit;		break;
			case "PopupGameCenter":		prefab = popupGameCenter;		break;
			case "PopupGameOver":		prefab = popupGameOver;			break;
			case "PopupHintMissle":		prefab = popupHint;				break;
			case "PopupHintBarricade":	prefab = popupHint;				break;
			case "PopupMessage":		prefab = popupMessage;			break;
			case "PopupPause":			prefab = popupPause;			break;
		}

		if (!prefab)
		{
			return;
		}

		currentPopup = (GameObject) Instantiate(prefab);
		currentPopup.name = type;
	}

	public virtual void OpenPopup(string message)
	{
		OpenPopupType("PopupMessage");

		if (!currentPopup)
		{
			return;
		}

		PopupMessage popupMessageScript = currentPopup.GetComponent(typeof(PopupMessage)) as PopupMessage;
		popupMessageScript.SetText(message);
	}

	/// <summary>
	/// Scripts' Update return while the time scale is 0.
	/// </summary>
	public virtual void OnPopupEvent(bool opened)
	{
		if (opened)
		{
			Time.timeScale = 0;
		}
		else
		{
			Time.timeScale = 1;

			// A popup that closed itself is gone.
			currentPopup = null;
		}
	}

	/// <summary>
	/// Destroying the popup skips its own closing, so the close is reported here.
	/// </summary>
	public virtual void CloseCurrentPopup()
	{
		if (currentPopup)
		{
			Destroy(currentPopup);
		}

		OnPopupEvent(false);
	}
}
