/*
 * Drives the home screen. On wake it shifts the menu, the illustration and the single-player
 * submenu left to fit the screen's aspect ratio. It also links to the Global object and to an
 * AudioManager on this object, starts the menu music if no MusicMenus object exists yet, and hides
 * the submenu. Button presses arrive through OnClick. Depending on the button, it checks
 * full-version ownership, purchases and network state, then either stores a game mode in
 * PlayerPrefs and asks Global to switch section, or opens a popup by SendMessage and releases or
 * greys out the pressed button. The submenu is shown by moving its y to 0 and hidden by moving it
 * to 2048, which GetShowingMenuSinglePlayer reads back.
 */
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class Home : MonoBehaviour
{
    public GameObject musicMenusPrefab;
    private GameObject global;
    private Global globalScript;
    
    private AudioManager audioManager;
    
    private GameObject menu;
    private string selected = "";
    private PopupEnterNameHome popupEnterName;
    
    private GameObject menuSinglePlayer;
    
    public virtual void Awake()
    {
        //resize and reposition
        Transform child;
        // Height over width, clamped below at 2/3. Any screen at least as wide as 3:2 gets no
        // shift.
        float gameAspectRatio = (float)Screen.height / Screen.width;
        if(gameAspectRatio < 0.6666666666666666f)
        {
            gameAspectRatio = 0.6666666666666666f;
        }
        // Stays 0 at exactly 2/3. Above that, it is the fraction of a 1152-wide layout left over
        // by the narrower screen.
        float widthModifier = 0;
        if (gameAspectRatio > 0.6666666666666666f)
        {
            widthModifier = 1 - (0.6666666666666666f / gameAspectRatio);
        }
        // Half the spare width. For a 1024x768 screen the ratio is 0.75, the modifier is 1 -
        // 0.6667/0.75 = 0.111, and panelWidth is 0.111 * 1152 / 2 = 64, so each panel moves 64
        // units left.
        int panelWidth = (int)((widthModifier * 1152.0f) / 2.0f);
        
        // Only direct children with these exact names are moved. Menu and MenuSinglePlayer are
        // also kept, because OnClick relies on menuSinglePlayer.
        foreach(object obj in transform)
        {
            child = obj as Transform;
            string objName = child.gameObject.name;
            if(objName == "Menu")
            {
                menu = child.gameObject;
                Vector3 tempPos = menu.transform.localPosition;
                tempPos.x = menu.transform.localPosition.x-panelWidth;
                menu.transform.localPosition = tempPos;
            }
            else if(objName == "Illustration")
            {
                Vector3 tempPos = child.gameObject.transform.localPosition;
                tempPos.x = child.gameObject.transform.localPosition.x-panelWidth;
                child.gameObject.transform.localPosition = tempPos;
            }
            else if(objName == "MenuSinglePlayer")
            {
                menuSinglePlayer = child.gameObject;
                Vector3 tempPos = menuSinglePlayer.transform.localPosition;
                tempPos.x = menuSinglePlayer.transform.localPosition.x-panelWidth;
                menuSinglePlayer.transform.localPosition = tempPos;
            }
        }
        
        // Without a Global object globalScript stays null. Only the multiplayer and horde branches
        // of OnClick test for that.
        global = GameObject.Find("Global");
        if (global)
        {
            globalScript = global.GetComponent(typeof(Global)) as Global;
        }
        audioManager = GetComponent(typeof(AudioManager)) as AudioManager;

        // Looking up MusicMenus by name before creating it keeps a single music object. The new
        // one is given the same name so the next scene that checks finds it.
        GameObject music = GameObject.Find("MusicMenus");
        if(!music)
        {
            music = (GameObject)Instantiate(musicMenusPrefab);
            music.name = "MusicMenus";
            audioManager.UpdateVolumeOnMusic(music);
            music.audio.Play();
        }
        
        // Parks the single-player submenu at its hidden position on wake. This needs the
        // MenuSinglePlayer child found above.
        OnClick("BtnBack");
    }
    
    public virtual void Start(){}
    
    public virtual void Update()
    {
        // Returns at once when the game is paused; there is no other per-frame work.
        if(Time.timeScale == 0)
        	return;
    }
    
    /// <summary>
    /// The while loop runs once and ends at the break. Branches that return early skip the
    /// assignment to selected, so selected only records presses that reached the end.
    /// </summary>
    public virtual void OnClick(string target)
    {
        while(true)
        {
            if(target=="BtnInstructions")
            {
                globalScript.setSection( "Instructions");
            }
            else if(target=="BtnMultiPlayer")
            {
                // Checks run in this order: Global present, full version owned, internet
                // available, then a local-area connection. The first check that fails opens a
                // popup and stops.
                if(global)
                {
                    // Without the full version the button is both released and greyed out through
                    // DisableBtn.
                    if(!globalScript.GetFullVersion())
                    {
                        gameObject.SendMessage("OpenPopupType", "PopupBuyFullVersion", SendMessageOptions.DontRequireReceiver);
                        ReleaseBtn(target);
                        DisableBtn(target);
                        return;
                    }
                    if(globalScript.getInternetConnection())
                    {
                        // Only ReachableViaLocalAreaNetwork passes, so a carrier data connection
                        // is turned away with the wifi message.
                        if(Application.internetReachability != NetworkReachability.ReachableViaLocalAreaNetwork)
                        {
                            gameObject.SendMessage("OpenPopup", "Please connect through wifi to play", SendMessageOptions.DontRequireReceiver);
                            ReleaseBtn(target);
                            return;
                        }
                    }
                    else
                    {
                        gameObject.SendMessage("OpenPopup", "Unable to connect to the internet", SendMessageOptions.DontRequireReceiver);
                        ReleaseBtn(target);
                        return;
                    }
                }
                else
                {
                    gameObject.SendMessage("OpenPopup", "Unable to connect to the internet", SendMessageOptions.DontRequireReceiver);
                    ReleaseBtn(target);
                    return;
                }
                // Multiplayer uses the GameMode constant. Pass and play, single player and horde
                // store the literals 1, 0 and 3 in the same key.
                PlayerPrefs.SetInt("gameMode", GameMode.Multiplayer);
                globalScript.setSection( "Multiplayer");
            }
            else if(target=="BtnOptions")
            {
                globalScript.setSection( "Options");
            }
            else if(target=="BtnPassAndPlay")
            {
                // Unlike the multiplayer branch, this reads globalScript without first checking
                // for the Global object.
                if(!globalScript.GetFullVersion())
                {
                    gameObject.SendMessage("OpenPopupType", "PopupBuyFullVersion", SendMessageOptions.DontRequireReceiver);
                    ReleaseBtn(target);
                    DisableBtn(target);
                    return;
                }
                PlayerPrefs.SetInt("gameMode", 1);
                globalScript.setSection( "Gameplay");
            }
            else if(target=="BtnSinglePlayer")
            {
                // Shows the single-player submenu, the mirror of BtnBack.
                Vector3 tempPos = menuSinglePlayer.transform.position;
                // A y of 0 is what GetShowingMenuSinglePlayer treats as showing.
                tempPos.y = 0;
                menuSinglePlayer.transform.position = tempPos;
                return;
            }
            else if(target=="BtnTopScores")
            {
                globalScript.setSection( "TopScores");
            }
            else if(target=="BtnHoard")
            {
				// PlayerPrefs.GetInt returns 0 for a missing key, so a device that has never
				// stored the purchase counts as not owning horde mode.
				int available = PlayerPrefs.GetInt("purchasedHordeMode");
				if(available == 0){
					if(global){
						// The buy popup is offered only when online. Offline, or with no Global
						// object, only the connection message appears and the button is not greyed
						// out.
						if(globalScript.getInternetConnection()){
							gameObject.SendMessage("OpenPopupType", "PopupBuyFullVersion", SendMessageOptions.DontRequireReceiver);
	                        ReleaseBtn(target);
	                        DisableBtn(target);
							return;
						}else{
							gameObject.SendMessage("OpenPopup", "Unable to connect to the internet", SendMessageOptions.DontRequireReceiver);
	                        ReleaseBtn(target);
							return;
						}
					}else{
						gameObject.SendMessage("OpenPopup", "Unable to connect to the internet", SendMessageOptions.DontRequireReceiver);
	                    ReleaseBtn(target);
						return;
					}
				}else{
					PlayerPrefs.SetInt("gameMode", 3);
	                globalScript.setSection( "Gameplay");
				}
            }
            else if(target=="BtnSinglePlayerMenu")
            {
                PlayerPrefs.SetInt("gameMode", 0);
                globalScript.setSection( "Gameplay");
            }
            else if(target=="BtnBack")
            {
                // Moves the submenu to world y 2048. After rounding, GetShowingMenuSinglePlayer
                // reports that position as not showing.
                int topOffScreenY = 2048;
                Vector3 tempPos = menuSinglePlayer.transform.position;
                tempPos.y = topOffScreenY;
                menuSinglePlayer.transform.position = tempPos;
                return;
            }
            break;
        }
        selected = target;
    }
    
    /// <summary>
    /// Takes the last direct child named Btn and sends it SetState "off". The named button and a
    /// Btn child must both exist, because neither lookup is checked here.
    /// </summary>
    public virtual void ReleaseBtn(string target)
    {
        GameObject btn = GameObject.Find(target);
        GameObject go = null;
        Transform child;
        foreach(object obj in btn.transform)
        {
            child = obj as Transform;
            if(child.gameObject.name == "Btn")
                go = child.gameObject;
        }
        go.SendMessage("SetState", "off", SendMessageOptions.DontRequireReceiver);
    }
    
    public virtual void SetPopupEnterName(GameObject popup)
    {
        // The component is stored on every call, so OnClickAccountButton and OnClickPopup work
        // even when the popup is not displayed.
        popupEnterName = popup.GetComponent(typeof(PopupEnterNameHome)) as PopupEnterNameHome;
        int initialized = PlayerPrefs.GetInt("initialized");
        // The popup opens only while the initialized key is 0 or missing. Setting it to 1
        // afterwards means it appears on the first run only.
        if(initialized != 0)
            return;
        popupEnterName.Display(true);
        PlayerPrefs.SetInt("initialized", 1);
    }
    
    public virtual void OnClickAccountButton(string target)
    {
        if(target=="BtnOk")
        {
            popupEnterName.Display(false);
        }
    }
    
    /// <summary>
    /// Greys a button out by setting its Btn child's material alpha to 0.33. It returns quietly if
    /// no object has the given name.
    /// </summary>
    public virtual void DisableBtn(string target)
    {
        GameObject btn = GameObject.Find(target);
        if(!btn)
            return;
        GameObject go = null;
        Transform child;
        foreach(object obj in btn.transform)
        {
            child = obj as Transform;
            if(child.gameObject.name == "Btn")
                go = child.gameObject;
        }
        float alpha = 0.33f;
        Color temp = go.renderer.material.color;
        temp.a = alpha;
        go.renderer.material.color = temp;
    }
    
    public virtual void EnableBtn(string target)
    {
        GameObject btn = GameObject.Find(target);
        if(!btn)
            return;
        GameObject go = null;
        Transform child;
        foreach(object obj in btn.transform)
        {
            child = obj as Transform;
            if(child.gameObject.name == "Btn")
                go = child.gameObject;
        }
        // The int 1 converts to alpha 1.0, which restores full opacity after DisableBtn.
        int alpha = 1;
        Color temp = go.renderer.material.color;
        temp.a = alpha;
        go.renderer.material.color = temp;
    }
    
    public virtual bool GetShowingMenuSinglePlayer()
    {
        // Rounding absorbs float drift, so any y within 0.5 of zero counts as showing.
        return Mathf.Round(menuSinglePlayer.transform.position.y) == 0;    
    }
    
    public virtual void OnClickPopup()
    {
        // SetPopupEnterName must have run first, or popupEnterName is null.
        popupEnterName.OnClickPopup();
    }
}
