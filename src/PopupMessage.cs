/*
 * Shows a slide-in message popup with an OK button, found through the Section's PopupManager.
 * Awake parents under the manager and places Contents at y 768. Start reports the popup as open.
 * Update slides it to y 225 and destroys it once closing is set. SetText fills the message lines.
 * Clicking OK in scenes other than Multiplayer, TopScores and Home removes any LoadingScreen and
 * returns to the Home section. In those three scenes, or without Global, the popup only closes.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class PopupMessage : MonoBehaviour
{
	private GameObject global;
	private Global globalScript;
	
	private PopupManager popupManager;
	private bool		entered = false;
	private bool		closing = false;
	private bool		closed = false;
	
	private GameObject contents;
	private float currentTime = -1;
	
	public virtual void Awake () {
		global = GameObject.FindWithTag("Global");
		if(global){
			globalScript = global.GetComponent(typeof(Global)) as Global;
		}
		
		// Unlike the other popups, the Section lookup here is not checked before use.
		popupManager = GameObject.FindWithTag("Section").GetComponent(typeof(PopupManager)) as PopupManager;
		transform.parent = popupManager.gameObject.transform;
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

	
	public virtual void SetText(string m){
		TextMesh text = null;
		foreach( Transform child in contents.transform){
			
			if(child.gameObject.name == "TxtMessage"){
				text= child.gameObject.GetComponent(typeof(TextMesh)) as TextMesh;
				text.text = m;
			}
			
			// TxtMessage2 is changed only on the Home section while its single-player menu is not
			// shown, and only when the message matches the no-internet text ignoring case.
			// Otherwise it keeps its prefab text.
			if(child.gameObject.name == "TxtMessage2"){
				GameObject section =  GameObject.FindWithTag("Section");
				if(section.name == "Home"){
					Home sectionScript = (Home)section.GetComponent(typeof(Home));
					if(!sectionScript.GetShowingMenuSinglePlayer()){
						text = child.gameObject.GetComponent(typeof(TextMesh)) as TextMesh;
						if(m.ToUpper() == "Unable to connect to the internet".ToUpper()){ text.text = "Please connect through wifi to play".ToUpper(); }
					}
				}
			}

		}	
	}
	
	public virtual IEnumerator OnClick(string btnName){
		switch(btnName){
			case "BtnOk":
				GameObject SfxClickObj = GameObject.Find("SfxClickButton");
				if(SfxClickObj){ SfxClickObj.audio.Play(); }

				if(global){
					if(globalScript.GetCurrentSceneName() != "Multiplayer" && 
						globalScript.GetCurrentSceneName() != "TopScores" && 
						globalScript.GetCurrentSceneName() != "Home"){
						
						// The loading screen is destroyed, then garbage is collected and unused
						// assets are unloaded before switching to Home, freeing what the loading
						// screen held.
						GameObject loading =  GameObject.Find("LoadingScreen");
						if(loading){
							Destroy(loading);
							System.GC.Collect();
							Resources.UnloadUnusedAssets();
						}
						
						globalScript.setSection("Home");
						
					} else{
						closing = true;			
					}
				} else{
					closing = true;	
				}
				break;
		}
		
		// OnClick returns an enumerator but never yields, so all its work happens before this
		// empty enumerator is returned.
		return UnityScript.Lang.UnityRuntimeServices.EmptyEnumerator;
	}	
}
