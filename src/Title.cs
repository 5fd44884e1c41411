/*
 * Runs the title screen: Awake starts the title music, finds the generals, logo, launch button and
 * its glow, and moves each 662 units off-screen. While Time.timeScale is not zero, Animate brings
 * them in one stage at a time: first both generals, then the logo, then the launch button. After
 * that the glow pulses. OnClick accepts the first click only, switches that button's "Btn" child
 * to "on", and for "BtnLaunch" asks Global to change section to "Home".
 */
using UnityEngine;

[System.Serializable]
public class Title : MonoBehaviour {
		
	// Components.
	private GameObject global;
	private Global globalScript;
	private AudioManager audioManager;
	
	private string selected = "";
	private GameObject soldiers;
	private GameObject general1;
	private GameObject general2;
	private GameObject logo;
	private GameObject launch;
	private GameObject glow;
	
	public void Awake() {
		float ratio = (float)Screen.height/Screen.width;
		// The height-to-width ratio is held at 2/3 or above. For a 768 × 1024 screen the ratio is
		// 0.75, so diff = 1 − 0.667/0.75 ≈ 0.111 and width = (int)(0.111 × 576) = 64.
		if(ratio<2.0f/3.0f) ratio = 2.0f/3.0f;
		
		float diff = 0;
		if(ratio>2.0f/3.0f) diff = 1-(2.0f/3.0f)/ratio;
		
		var width = (int)(diff*1152/2);
		
		// Find the global object and other objects we want to reference.
		global = GameObject.Find("Global");
		if(global) {
			globalScript = global.GetComponent(typeof(Global)) as Global;
		}
		
		audioManager = GetComponent(typeof(AudioManager)) as AudioManager;
		
		// Resume the music.
		GameObject musicObject = GameObject.Find("MusicTitle");
		// The music volume is set before playback begins.
		audioManager.UpdateVolumeOnMusic(musicObject);
		
		musicObject.audio.Play();
		
		// Find our soldiers and ui elements and optional images.
		foreach(Transform child in transform) {
			GameObject go = child.gameObject;
			switch(go.name) {
				case "Soldiers": soldiers = go; break;
				case "General1": general1 = go; break;
				case "General2": general2 = go; break;
				case "Logo": logo = go; break;
				case "BtnLaunch": launch = go; break;
			}
		}
		
		// Find the glow for the button.
		foreach(Transform child in launch.transform) {
			GameObject go = child.gameObject;
			switch(go.name) {
				case "Glow": glow = go; break;
			}
		}
		
		// Position the ui elements offscreen for animation.
		Vector3 position = general1.transform.localPosition;
		// The generals move sideways in opposite directions and the logo and button move
		// vertically in opposite directions, so each piece enters from a different edge.
		position.x = general1.transform.localPosition.x-662;
		general1.transform.localPosition = position;
		
		position = general2.transform.localPosition;
		position.x = general2.transform.localPosition.x+662;
		general2.transform.localPosition = position;

		position = logo.transform.localPosition;
		position.y = logo.transform.localPosition.y+662;
		logo.transform.localPosition = position;
		
		position = launch.transform.localPosition;
		position.y = launch.transform.localPosition.y-662;
		launch.transform.localPosition = position;
	}

	public void Update() {
		// Update if the scene isn't paused.
		if(Time.timeScale == 0) return;
		
		// Animate the title page.
		Animate();
	}
	
	//------------------------------------------
	// Callbacks
	//------------------------------------------
	
	public void OnClick(string target) {
		// Can't do two things at once.
		if(selected.Length != 0) return;
		
		// Set that we've selected this object (debounce).
		selected = target;
		
		// Find the button press and set it's state.
		GameObject theTarget = GameObject.Find(target);
		
		// Only direct children named "Btn" get SetState; DontRequireReceiver means a child without
		// that handler raises no error.
		foreach(Transform child in theTarget.transform) {
			if(child.gameObject.name == "Btn") {
				child.gameObject.SendMessage("SetState", "on", SendMessageOptions.DontRequireReceiver);
			}
		}
		
		// Without Global the button still shows as pressed, but no section change happens.
		if(!global) return;
		
		// Click.
		switch(target) {
			case "BtnLaunch":
				globalScript.setSection("Home");
			break;
		}
	}
	
	//------------------------------------------
	// Methods
	//------------------------------------------
	
	private void Animate() {
		float x;
		Vector3 position;
		
		// MoveTowards stops exactly on its target, so these != checks do end. The logo waits until
		// both generals have arrived. At 1000 units/s a 662-unit gap closes in about 0.66 s.
		if(general1.transform.localPosition.x != -180 || general2.transform.localPosition.x != 250) {
			x = Mathf.MoveTowards(general1.transform.localPosition.x, -180, Time.deltaTime*1000);
			position = general1.transform.localPosition;
			position.x = x;
			general1.transform.localPosition = position;
			
			x = Mathf.MoveTowards(general2.transform.localPosition.x, 250, Time.deltaTime*1000);
			position = general2.transform.localPosition;
			position.x = x;
			general2.transform.localPosition = position;
		} else if(logo.transform.localPosition.y != 266) {
			x = Mathf.MoveTowards(logo.transform.localPosition.y, 266, Time.deltaTime*1250);
			position = logo.transform.localPosition;
			position.y = x;
			logo.transform.localPosition = position;
		} else if(launch.transform.localPosition.y != -340) {
			x = Mathf.MoveTowards(launch.transform.localPosition.y, -340, Time.deltaTime*1250);
			position = launch.transform.localPosition;
			position.y = x;
			launch.transform.localPosition = position;
		} else {
			// Alpha falls by 2 per second, so a fade from 1 to 0 takes 0.5 s.
			x = Mathf.MoveTowards(glow.renderer.material.color.a, 0, Time.deltaTime*2);
			Color newColor = glow.renderer.material.color;
			newColor.a = x;
			glow.renderer.material.color = newColor;
			
			// Until a button is selected, the alpha jumps back to 1 when it reaches 0, which makes
			// the glow pulse. After a selection it fades out and stays hidden.
			if(selected.Length == 0) {
				if(glow.renderer.material.color.a <= 0) {
					x = 1f;
					newColor = glow.renderer.material.color;
					newColor.a = x;
					glow.renderer.material.color = newColor;
				}
			}
		}
	}
}
