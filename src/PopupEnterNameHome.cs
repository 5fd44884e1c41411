/*
 * Collects a player name for the Home section and saves it to PlayerPrefs under "PlayerName".
 * Awake registers the popup with Home and hides it. Display(true) activates it, and a coroutine
 * waits 0.25 s before calling enterName(true), which starts capture in OnGUI. Each OnGUI pass
 * reads the iPhoneKeyboard text, caps it and echoes it to the TextName mesh. The keyboard's done
 * flag or Display(false) then calls enterName(false), which filters, uppercases and stores the
 * name.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class PopupEnterNameHome : MonoBehaviour
{
	private GameObject section;
	private Home sectionScript;
	
	private bool showingKeyboard;	
	private string inputName = string.Empty;
	private int maxChars = 16;
	private float screenOffset;
	private float screenRatio;
	private TextMesh textName;
	private iPhoneKeyboard keyboard;

	public virtual void Awake() {
		section =  GameObject.FindWithTag("Section");
		sectionScript = section.GetComponent(typeof(Home)) as Home;
		textName = GameObject.Find("TextName").GetComponent(typeof(TextMesh)) as TextMesh;
		textName.text = string.Empty;

		
		foreach( Transform child in transform){
			string name = child.gameObject.name;
			if(name == "BtnOk"){
				// On iPhone and Android the BtnOk child is destroyed, so there closing rests on
				// the keyboard's done flag or another caller of Display(false).
				if(this.isMobile()){Destroy(child.gameObject);}
			}
		}

		gameObject.SetActiveRecursively(false);
		sectionScript.SetPopupEnterName(gameObject);
		
	}
	
	public virtual void OnGUI(){
		if(showingKeyboard){
			if(keyboard == null){
				// The keyboard opens once per capture, because enterName(false) sets keyboard back
				// to null. Its text is cleared so each capture starts empty.
				keyboard = iPhoneKeyboard.Open(inputName, iPhoneKeyboardType.Default, false, false, false, false, string.Empty);
				keyboard.text = string.Empty;
			}
			
			inputName = keyboard.text;
			if(inputName.Length > maxChars){
				// A 20-character entry keeps its first 16. Writing it back below keeps the
				// keyboard's buffer at the same cap.
				inputName = inputName.Substring(0, maxChars);
			}
			
			keyboard.text = inputName;
			
			GUI.Label(new Rect(-5000, -5000, 200, 40), inputName);
			
			if(keyboard.done){
				Display(false);
			}
			
			if(!this.isMobile()){
				GUI.SetNextControlName("playerName");
				// Off mobile, this hidden field's value replaces what was read from the keyboard,
				// and it is limited to maxChars.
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
		if(inputName.Length > maxChars){
			inputName = this.inputName.Substring(0, maxChars);
		}
		this.inputName = string.Empty;
		textName.text = string.Empty;
		
		// A raw "ab_c" filters to "abc" and is stored as "ABC".
		inputName = inputName.ToUpper();
		PlayerPrefs.SetString("PlayerName", inputName);
	}

	private bool isMobile (){
		return Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android;
	}
	
	public virtual void Display(bool @bool){
		gameObject.SetActiveRecursively(@bool);
		if(@bool){
			StartCoroutine(OnDisplayTrue());
		} else {
			enterName(false);
		}
	}
	
	public virtual IEnumerator OnDisplayTrue(){
		yield return new WaitForSeconds (0.25f);
		enterName(true);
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
