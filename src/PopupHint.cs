/*
 * Shows a slide-in hint popup during Gameplay that resumes the game and can record that a hint is
 * not to be shown again. Awake finds Global and the Section's Gameplay and PopupManager and
 * parents under the manager. It places Contents at y 768. Start reports the popup as open. Update
 * slides Contents to y 225 and runs animate, which destroys the popup once closing is set.
 */
using UnityEngine;

[System.Serializable]
public class PopupHint : MonoBehaviour
{
	private GameObject global;
	private Global globalScript;
	
	private GameObject	section;
	private Gameplay	sectionScript;
	private PopupManager popupManager;	
	private bool		entered = false;
	private bool		closing = false;
	private bool		closed = false;
	
	private GameObject  contents;
	private float		currentTime = -1;
	
	public virtual void Awake () {
		global = GameObject.FindWithTag("Global");
		if(global){
			globalScript = global.GetComponent(typeof(Global)) as Global;
		}
		
		section = GameObject.FindWithTag("Section");
		if(section){
			sectionScript = section.GetComponent(typeof(Gameplay)) as Gameplay;			
			popupManager = section.GetComponent(typeof(PopupManager)) as PopupManager;
			transform.parent = popupManager.gameObject.transform;
		}
		entered = true;
		
		foreach( Transform child in transform){
			string name = child.gameObject.name;
			if(name == "Contents"){ contents = child.gameObject; }
		}

		float posDown = 768;
		
		Vector3 currentPos = contents.transform.localPosition;
		currentPos.y = posDown;
		contents.transform.localPosition = currentPos;
	}
	
	public virtual void Start (){
		popupManager.OnPopupEvent(true);
	}
	
	public virtual void Update(){
		animate();
		
		if(currentTime < 0){ currentTime = Time.realtimeSinceStartup; }
		float deltaTime = Time.realtimeSinceStartup - currentTime;
		currentTime = Time.realtimeSinceStartup;;
		
		// The slide is timed with real time, so it still moves while the game is paused.
		float y = Mathf.MoveTowards(contents.transform.localPosition.y, 225, 1500*deltaTime);
		Vector3 currentPos = contents.transform.localPosition;
		currentPos.y = y;
		contents.transform.localPosition = currentPos;
	}

	// ---------------- ANIMATION ----------------
	private void animate(){
		if(closed){ return; } //STOP IF DONE
		
		if(closing){
			closed = true;
			Destroy(gameObject);
			popupManager.OnPopupEvent(false);
		}	
	}
	
	// --------------------------------------------
	
	public virtual void OnClick(string btnName){
		GameObject SfxClickObj = GameObject.Find("SfxClickButton");
		switch(btnName){
			case "BtnOk":
				if(SfxClickObj){ SfxClickObj.audio.Play(); }
				// The message sends "0" to the Section's Pause handler, and DontRequireReceiver
				// keeps a Section without one from raising an error.
				if(section)section.SendMessage("Pause", "0", SendMessageOptions.DontRequireReceiver);
				break;
			case "BtnDontShow":
				if(SfxClickObj){ SfxClickObj.audio.Play(); }
				// The flag is written before resuming, so it is already stored when play
				// continues.
				DontShow();
				if(section)section.SendMessage("Pause", "0", SendMessageOptions.DontRequireReceiver);
				break;
		}	
	}	
	
	private void DontShow(){
		// The key is chosen from the popup object's own name. Any name other than the two listed
		// writes nothing.
		string name = gameObject.name;
		switch(name){
			case "PopupHintMissle":
				PlayerPrefs.SetInt("dontShowHintMissle", 1);
				break;
			case "PopupHintBarricade":
				PlayerPrefs.SetInt("dontShowHintBarricade", 1);
				break;
		}
	}
}
