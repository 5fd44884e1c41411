/*
 * Runs the pause popup: it attaches itself under the section's PopupManager, reports its opening
 * and closing to that manager, and slides its "Contents" child down into view. The slide is timed
 * with Time.realtimeSinceStartup rather than Time.deltaTime, so it does not depend on
 * Time.timeScale. Quit swaps this popup for "PopupConfirmQuit"; resume sends "Pause" with "0" to
 * the section.
 */
using UnityEngine;

[System.Serializable]
public class PopupPause : MonoBehaviour {
	
	// Components.
	private GameObject global;
	private Global globalScript;
	
	private GameObject section;
	private PopupManager popupManager;
	
	private bool entered;
	private bool closing;
	private bool closed;
	
	private GameObject contents;
	/// <summary>
	/// A negative value means no frame has been timed yet, so the first Update gets a step of zero.
	/// </summary>
	private float currentTime = -1;
	
	public void Awake() {
	
		// Reference the global and section objects.
		global = GameObject.FindWithTag("Global");
		if(global) {
			globalScript = global.GetComponent(typeof(Global)) as Global;
		}
		
		section = GameObject.FindWithTag("Section");
		if(section) {
			popupManager = section.GetComponent(typeof(PopupManager)) as PopupManager;
			// Only runs when a Section was found; without it popupManager stays null and Start
			// sends no open notification.
			transform.parent = popupManager.gameObject.transform;
		}
		
		entered = true;
		
		// Find the other game objects we will need.
		foreach(Transform child in transform) {
			GameObject go = child.gameObject;
			switch(go.name) {
				case "Contents": contents = go; break;
			}
		}
		
		// Position the game objects.
		Vector3 position = contents.transform.localPosition;
		// Starts the contents at y 768 so that Update can slide them down to 225.
		position.y = 768;
		contents.transform.localPosition = position;
	}
	
	public void Start() {
		if(popupManager) {
			popupManager.OnPopupEvent(true);
		}
	}
	
	public void Update() {
		animate();
		
		// Handle the movie time difference.
		if(currentTime < 0) {
			currentTime = Time.realtimeSinceStartup;
		}
		
		// Real seconds since the last frame: at 0.02 s the contents move 1500 × 0.02 = 30 units,
		// so the 543-unit drop takes about 0.36 s.
		float scaledTime = Time.realtimeSinceStartup-currentTime;
		currentTime = Time.realtimeSinceStartup;
		
		// Animate the screen going on.
		Vector3 position = contents.transform.localPosition;
		position.y = Mathf.MoveTowards(contents.transform.localPosition.y, 225, 1500*scaledTime);
		contents.transform.localPosition = position;
	}
	
	//------------------------------------------
	// Methods
	//------------------------------------------
	
	private void animate() {
		if(closed) return;
		
		if(closing) {
			// Setting closed first makes later frames return early, so the manager is told of the
			// close once.
			closed = true;
			Destroy(gameObject);
			popupManager.OnPopupEvent(false);
		}
	}
	
	//------------------------------------------
	// Callbacks
	//------------------------------------------
	
	public void OnClick(string btnName) {
		GameObject sfxClickButton = GameObject.Find("SfxClickButton");
		if(sfxClickButton) {
			sfxClickButton.audio.Play();
		}
		
		switch(btnName) {
			case "BtnQuit":
				if(popupManager) {
					popupManager.CloseCurrentPopup();
					popupManager.OpenPopupType("PopupConfirmQuit");
				}
			break;
			
			case "BtnResume":
				if(section) {
					section.SendMessage("Pause", "0", SendMessageOptions.DontRequireReceiver);
				}
			break;
		}
	}
}
