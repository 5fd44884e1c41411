/*
 * Collects a player name in the Options section, with the same keyboard capture, cap, filtering
 * and "PlayerName" storage as the Home popup. Awake registers the popup with Options before hiding
 * it. Display starts or ends capture immediately, with no delay. It switches BtnResetAccount on or
 * off by message. After a save it asks Options to refresh the shown name, and only then sets the
 * popup's active state.
 */
using UnityEngine;

[System.Serializable]
public class PopupEnterNameOptions : MonoBehaviour
{
	private GameObject section;
	private Options sectionScript;
	
	private bool showingKeyboard;	
	private string inputName = string.Empty;
	private int maxChars = 16;
	private float screenOffset;
	private float screenRatio;
	private TextMesh textName;
	private iPhoneKeyboard keyboard;
	
	public virtual void Awake() {
		section =  GameObject.FindWithTag("Section");
		sectionScript = section.GetComponent(typeof(Options)) as Options;
		textName = GameObject.Find("TextName").GetComponent(typeof(TextMesh)) as TextMesh;
		textName.text = string.Empty;

		
		foreach( Transform child in transform){
			string name = child.gameObject.name;
			if(name == "BtnOk"){
				// On iPhone and Android the BtnOk child is removed, so the keyboard's done flag
				// closes the popup there.
				if(this.isMobile()){Destroy(child.gameObject);}
			}
		}
		
		sectionScript.SetPopupEnterName(gameObject);
		gameObject.SetActiveRecursively(false);
	}
	
	public virtual void OnGUI(){
		if(showingKeyboard){
			if(keyboard == null){
				// The keyboard is opened only when keyboard is null, which enterName(false)
				// restores, so each display gets a fresh keyboard with empty text.
				keyboard = iPhoneKeyboard.Open(inputName, iPhoneKeyboardType.Default, false, false, false, false, string.Empty);
				keyboard.text = string.Empty;
			}
			
			inputName = keyboard.text;
			if(inputName.Length > maxChars){
				inputName = inputName.Substring(0, maxChars);
			}
			
			keyboard.text = inputName;
			
			GUI.Label(new Rect(-5000, -5000, 200, 40), inputName);
			
			if(keyboard.done){
				// When the keyboard reports done, Display(false) saves the name, switches the
				// reset button off and hides the popup.
				Display(false);
			}
			
			if(!this.isMobile()){
				GUI.SetNextControlName("playerName");
				inputName = GUI.TextField(new Rect(-5000, -5000, 200, 40), inputName, maxChars, "textField");
				GUI.FocusControl("playerName"); //To allow the TextField to gain the focus !
			}

			textName.text = inputName;
		}
	}
	
	public virtual void enterName(bool @bool){
		showingKeyboard = @bool;
		if(@bool){ return; }
		keyboard = null;
		string inputName = this.inputName;
		inputName = FilterName(inputName);
		// A typed "PLAYER_NAME,IS|LONG" filters to "PLAYERNAMEISLONG", which is 16 characters and
		// fits the cap.
		if(inputName.Length > maxChars){
			inputName = this.inputName.Substring(0, maxChars);
		}
		this.inputName = string.Empty;
		textName.text = string.Empty;
		
		inputName = inputName.ToUpper();
		PlayerPrefs.SetString("PlayerName", inputName);
	}

	private bool isMobile (){
		return Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android;
	}

	public virtual void Display(bool @bool){
		enterName(@bool);
		if(@bool)
			GameObject.Find("BtnResetAccount").SendMessage("SetState", "on", SendMessageOptions.DontRequireReceiver);
		else{
			GameObject.Find("BtnResetAccount").SendMessage("SetState", "off", SendMessageOptions.DontRequireReceiver);
			// Runs after enterName(false) has written PlayerPrefs, so Options can show the newly
			// saved name.
			sectionScript.UpdateCurrentNameText();
		}
		
		gameObject.SetActiveRecursively(@bool);
	}
	
	public virtual void OnClickPopup(){
		if(!showingKeyboard){ 
		}
	}
	
	private string FilterName(string value){
		string tmp = value.Replace(",", string.Empty);
		tmp = tmp.Replace("|", string.Empty);
		return tmp.Replace("_", string.Empty);
	}
}
