/*
 * Shows a slide-in popup that opens the leaderboard or achievements views through Global's
 * GetObjectiveC object. Awake finds Global and the Section's PopupManager and parents itself
 * there. It also places the Contents child at y 768. Start reports the popup as open to the
 * manager. Update slides Contents toward y 225. A BtnClose click sets closing, and on the next
 * Update animate destroys the popup and reports it closed.
 */
using UnityEngine;

[System.Serializable]
public class PopupGameCenter : MonoBehaviour
{
	private GameObject global;
	private Global globalScript;
	
	private GameObject	section;
	private PopupManager popupManager;
	private bool				entered = false;
	private bool				closing = false;
	private bool				closed = false;
	
	private GameObject		contents;
	private float			currentTime = -1;

	
	public virtual void Awake () {
		global = GameObject.FindWithTag("Global");
		if(global){
			globalScript = global.GetComponent(typeof(Global)) as Global;
		}
		
		section = GameObject.FindWithTag("Section");
		if(section){
			popupManager = section.GetComponent(typeof(PopupManager)) as PopupManager;
			// Parented under the PopupManager; without a Section object, popupManager stays null.
			transform.parent = popupManager.gameObject.transform;
		}
		entered = true;
		

		foreach( Transform child in transform){
			string name = child.gameObject.name;
			if(name == "Contents"){ contents = child.gameObject; }
		}
		
		// The contents start at y 768 and are slid in from there by Update.
		float posDown = 768;

		Vector3 currentPos = contents.transform.localPosition;
		currentPos.y = posDown;
		contents.transform.localPosition = currentPos;
	}
	
	public virtual void Start (){
		if(popupManager){popupManager.OnPopupEvent(true);}
	}
	
	public virtual void Update(){
		animate();
		
		// Real time is used, so the slide is not affected by Time.timeScale. The first frame gives
		// a delta of zero.
		if(currentTime < 0){ currentTime = Time.realtimeSinceStartup; }
		float deltaTime = Time.realtimeSinceStartup - currentTime;
		currentTime = Time.realtimeSinceStartup;;
		
		// At 1500 units per second the 543-unit move from 768 to 225 takes about 0.36 s, or about
		// 25 units per frame at 60 fps.
		float y = Mathf.MoveTowards(contents.transform.localPosition.y, 225, 1500*deltaTime);
		Vector3 currentPos = contents.transform.localPosition;
		currentPos.y = y;
		contents.transform.localPosition = currentPos;
	}
	
	// ---------------- ANIMATION ----------------
	private void animate(){
		if(closed){ return; } //STOP IF DONE
		
		if(closing){
			// closed stops animate from destroying the object and notifying the manager a second
			// time on later frames.
			closed = true;
			Destroy(gameObject);
			if(popupManager){popupManager.OnPopupEvent(false);}
		}
		
	}
	
	// --------------------------------------------

	public virtual void OnClick(string btnName){
		
		GameObject SfxClickObj = GameObject.Find("SfxClickButton");
		if(SfxClickObj){ SfxClickObj.audio.Play(); }

		switch(btnName){
			case "BtnClose":
				closing = true;
				break;
			case "BtnScores":
				if(global){ globalScript.GetObjectiveC().showLeaderboard(); }
				break;
			case "BtnAchievements":
				if(global){ globalScript.GetObjectiveC().showAchievements(); }
				break;
		}	
	}	
}
