/*
 * Shows the end-of-game popup. It picks an image or text from the Gameplay section's mode and
 * winner, slides in like the other popups, and leaves either by changing section or by destroying
 * itself. Awake takes the Section's Gameplay and PopupManager and parents under the manager. It
 * hides BtnOk in multiplayer and sets the message. Start reports the popup as open. In
 * multiplayer, Update moves on without a click 2.5 s after Awake. Elsewhere BtnOk does the same.
 */
using UnityEngine;

[System.Serializable]
public class PopupGameOver : MonoBehaviour
{
	private GameObject global;
	private Global globalScript;
	
	private GameObject	section;
	private Gameplay	sectionScript;
	private PopupManager popupManager;
	private bool				entered = false;
	private bool				closing = false;
	private bool				closed = false;
	
	private GameObject contents;
	private float currentTime = -1;
	
	private float startTime;
	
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
		
		// Contents must already be found, because BtnOk is looked up among its children.
		foreach( Transform child in contents.transform){
			string name = child.gameObject.name;
			if(name == "BtnOk"){
				if(sectionScript.GetGameMode() == GameMode.Multiplayer){
					// In multiplayer the OK button is hidden, and Update moves on by timer
					// instead.
					child.gameObject.active = false;
				}
			}
		}
		
		// Mode 0 gets an image chosen by winner and mode 3 gets a fixed text. Every other mode
		// names the winner, as in "Red wins!", or shows "Tie game!" when the winner is "Tie".
		if(sectionScript.GetGameMode() == 0){
			SetImage(sectionScript.GetWinner());
		} else if(sectionScript.GetGameMode() == 3){
			SetText("Game over!");
		} else{
			if(sectionScript.GetWinner() == "Tie"){
				SetText("Tie game!");
			} else{
				SetText(sectionScript.GetWinner() + " wins!");	
			}
		}
		
		float posDown = 768;

		Vector3 currentPos = contents.transform.localPosition;
		currentPos.y = posDown;
		contents.transform.localPosition = currentPos;
		
		// Real time from Awake is the base for the 2.5 s multiplayer timeout in Update.
		startTime = Time.realtimeSinceStartup;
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
		
		// Only multiplayer continues past the slide. The closing check stops the timeout from
		// firing again once the popup is leaving.
		if(sectionScript.GetGameMode() != GameMode.Multiplayer){ return; }
		if(closing){ return; }
		if(Time.realtimeSinceStartup >= startTime + 2.5f){
			if(global){
				// From the Gameplay or GameOver scene the timeout moves to the GameOver section;
				// from any other scene, or without Global, the popup just closes.
				if(globalScript.GetCurrentSceneName() == "Gameplay" || globalScript.GetCurrentSceneName() == "GameOver"){
					globalScript.setSection("GameOver");
				} else{
					closing = true;
				}
			} else{
				closing = true;
			}
				
		}
	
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
		foreach( Transform child in contents.transform){
			if(child.gameObject.name == "TxtMessage"){
				TextMesh text= child.gameObject.GetComponent(typeof(TextMesh)) as TextMesh;
				text.text = m;			
			}
		}	
	}
	
	public virtual void SetImage(string winner){
		// The integer Random.Range excludes its upper bound, so n is 1 or 2 and picks one of two
		// win or lose images.
		int n = Random.Range(1, 3);
		string file = "GameOverMessages/";
		if(winner == "Freedonia"){
			file += "messages_sp-win"+n;
		} else if(winner == "Tie"){
			file += "messages_tie";
		} else{
			file += "messages_sp-lose"+n;
		}
			
		// The image path is "GameOverMessages/" plus the chosen name, loaded from Resources as a
		// Texture2D.
		Texture texture = Resources.Load(file, typeof(Texture2D)) as Texture2D;

		foreach( Transform child in contents.transform){
			if(child.gameObject.name == "ImgMessage"){
				child.gameObject.renderer.enabled = true;
				child.gameObject.renderer.material.mainTexture = texture;
				Vector3 scale = child.localScale;
				// The ImgMessage quad is scaled to the texture's pixel size, so a 512 by 128
				// texture gives a scale of x 512 and y 128.
				scale.x = texture.width;
				child.localScale = scale;
				scale = child.localScale;
				scale.y = texture.height;
				child.localScale = scale;
			}
		}	
	}
	
	public virtual void OnClick(string btnName){
		switch(btnName){
			case "BtnOk":
				GameObject SfxClickObj = GameObject.Find("SfxClickButton");
				if(SfxClickObj){ SfxClickObj.audio.Play(); }

				if(global){
					//IF WE'RE ON GAMEOVER SCREEN, don't resplay that level to avoid looping
					if(globalScript.GetCurrentSceneName() == "Gameplay" || globalScript.GetCurrentSceneName() == "GameOver"){
						globalScript.setSection("GameOver");
					} else{
						closing = true;
					}
				} else{
					closing = true;	
				}
	
				break;
		}	
	}	
}
