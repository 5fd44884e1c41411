/*
 * Drives a top-scores screen in Unity with four tabs: single player, horde, pass-and-play and
 * online. Awake finds the shared "Global" object, makes sure a music object is playing, and shifts
 * edge elements sideways on screens taller than 3:2. Start opens the single-player tab. Tab clicks
 * arrive through OnClickNavigation, which may open a purchase or connection popup or start the
 * ShowScores coroutine. ShowScores reads up to ten rows from PlayerPrefs, or from a server for the
 * online tab, and rebuilds the list under the "Scores" object. The selected and ready fields are
 * shared between the click handlers and the coroutine, and gate input while a request is pending.
 */
using UnityEngine;
using System.Collections;


[System.Serializable]
public class TopScores : MonoBehaviour
{
    //Prefabs
    public GameObject musicMenusPrefab; //Prefab
    /// <summary>
    /// Row prefab for the single-player list, also used for horde rows.
    /// </summary>
    public GameObject listItemSinglePlayerPrefab; //Prefab
    public GameObject listItemPassAndPlayPrefab; //Prefab
    public GameObject listItemMultiPlayerPrefab; //Prefab
    /// <summary>
    /// Header prefab for the single-player list, also used for the horde header.
    /// </summary>
    public GameObject headerSinglePlayerPrefab; //Prefab
    public GameObject headerPassAndPlayPrefab; //Prefab
    public GameObject headerMultiPlayerPrefab; //Prefab

    /// <summary>
    /// Looked up in Awake but not read anywhere else in this class.
    /// </summary>
    private TouchToMouseDown touchToMouseDownScript;

    private AudioManager audioManager;

    /// <summary>
    /// Scene object named "Global"; it may be absent, and several branches fall back to an offline
    /// popup when it is.
    /// </summary>
    private GameObject global;
    private Global globalScript;

    /// <summary>
    /// Empty until the back button is pressed; once set, OnClick ignores every later click, so the
    /// exit to "Home" runs only once.
    /// </summary>
    private string selected = string.Empty;
    /// <summary>
    /// Cleared while the online request runs; SetReady also switches the four tab colliders to
    /// match it.
    /// </summary>
    private bool ready = true;

    /// <summary>
    /// Resolves the shared components first, because the music setup below calls audioManager.
    /// </summary>
    public void Awake ()
    {
        //Get Global
        global = GameObject.Find("Global");
        // Unity's bool conversion on GameObject is false for null or destroyed objects, so Global
        // and AudioManager are taken from it only when it exists.
        if (global)
        {
            globalScript = global.GetComponent(typeof(Global)) as Global;
            audioManager = global.GetComponent(typeof(AudioManager)) as AudioManager;
        }

        //Get Audio Manager
        if (!audioManager) audioManager = GetComponent(typeof(AudioManager)) as AudioManager;

        //Check For Existing Scene Objects
        GameObject musicMenusSceneObject = GameObject.Find("MusicMenus");
        // Creating the music only when it is missing stops a second copy from starting each time
        // this screen loads.
        if(!musicMenusSceneObject)
        {
            //Create Default Music Object
            musicMenusSceneObject = (GameObject)Instantiate(musicMenusPrefab);
            musicMenusSceneObject.name = "MusicMenus";
            // Sets the new music object's volume through the audio manager before it starts
            // playing.
            audioManager.UpdateVolumeOnMusic(musicMenusSceneObject);
            musicMenusSceneObject.audio.Play();
        }
        ///////////////////////////////

        //Get Components
        touchToMouseDownScript = gameObject.GetComponent(typeof(TouchToMouseDown)) as TouchToMouseDown;
        //////////////////////////////////

        //Resize
        float screenRatio = (float)Screen.height / Screen.width;
        // Clamps the height-to-width ratio to at least 2/3, the 3:2 case, so wider screens never
        // shift anything.
        if (!(screenRatio >= 0.6666667f)) screenRatio = 0.6666667f;
        float widthScale = 0;
        // widthScale is the share of a 1152-unit layout that falls outside the screen width. For
        // 1024x768 the ratio is 0.75 and widthScale is 1 - 0.6667/0.75 ≈ 0.111.
        if (!(screenRatio <= 0.6666667f)) widthScale = 1 - 0.6666667f / screenRatio;
        // Half of the spare width goes to each side. In the 4:3 example this is about 0.111 * 1152
        // / 2 ≈ 64 units; the int cast truncates, so float rounding can make it 63.
        int iPadLandscapeSizeModifier = (int)(widthScale * 1152 / 2);
        // Only direct children of this object are checked, matched by exact name.
        foreach (Transform asset in transform) {
     
            string name = asset.gameObject.name;
            // Background, Header and BtnBack move right by the modifier.
            if(name == "Background") {
                float newX = asset.gameObject.transform.localPosition.x + iPadLandscapeSizeModifier;
                Vector3 a = asset.gameObject.transform.localPosition;
                a.x = newX;
                asset.gameObject.transform.localPosition = a;
            }
            else if(name == "Header") {
                float newX = asset.gameObject.transform.localPosition.x + iPadLandscapeSizeModifier;
                Vector3 a = asset.gameObject.transform.localPosition;
                a.x = newX;
                asset.gameObject.transform.localPosition = a;
            }
            else if(name == "BtnBack") {
                float newX = asset.gameObject.transform.localPosition.x + iPadLandscapeSizeModifier;
                Vector3 a = asset.gameObject.transform.localPosition;
                a.x = newX;
                asset.gameObject.transform.localPosition = a;
            }
            else if(name == "BtnGameCenter") {
                // BtnGameCenter and Menu move the opposite way, toward the other edge.
                float newX = asset.gameObject.transform.localPosition.x - iPadLandscapeSizeModifier;
                Vector3 a = asset.gameObject.transform.localPosition;
                a.x = newX;
                asset.gameObject.transform.localPosition = a;
                // On Android the button is also switched off, along with all of its children.
                if(Application.platform == RuntimePlatform.Android) {
                    asset.gameObject.SetActiveRecursively(false);
                }
            }
            else if(name == "Menu") {
                float newX = asset.gameObject.transform.localPosition.x - iPadLandscapeSizeModifier;
                Vector3 a = asset.gameObject.transform.localPosition;
                a.x = newX;
                asset.gameObject.transform.localPosition = a;
            }
        }
		/////////////////////////////////////////
	}
	
	
	/// <summary>
	/// Opening the single-player tab here makes it the first list shown. It runs after Awake, so
	/// globalScript is already resolved.
	/// </summary>
	public void Start ()
    {
        OnClickNavigation("BtnPlaySingle");
    }
	
	
	public void Update ()
    {
        if (Time.timeScale == 0)
        {
        }//End: if (Time.timeScale == 0)
	}//End: void Update ()



    //TouchToMouseDown
    public void OnTouchDownMenuBtn (string target)
    {
        // Presses and releases only change the look of the named button through its SetState
        // receiver. The click action is done by OnClick or OnClickNavigation.
        GameObject.Find(target).SendMessage("SetState", "on", SendMessageOptions.DontRequireReceiver);
    }
    public void OnTouchOutMenuBtn (string target)
    {
        GameObject.Find(target).SendMessage("SetState", "off", SendMessageOptions.DontRequireReceiver);
    }
    /// <summary>
    /// Handles the back and Game Center buttons.
    /// </summary>
    public void OnClick (string target)
    {
        // After the back button has set selected, every later click is dropped.
        if(selected.Length != 0) return;

        GameObject menu = GameObject.Find(target);
        GameObject btn = null;
        // The loop looks for a child named "Btn" under the target; the object it finds is not used
        // after this.
        foreach (Transform asset in menu.transform) {
     
            string name = asset.gameObject.name;
            if(name == "Btn") {
                btn = asset.gameObject;
            }
        }

        switch (target) {
            case "BtnBack":
                // selected is set before the Global check, so with no Global the back button locks
                // further clicks without changing section.
                selected = target;

                if(!global) return;
                globalScript.setSection("Home");
                break;

            // Order of checks: no Global is reported as an internet failure; no full version opens
            // the purchase popup and dims the button; otherwise the Game Center popup opens only
            // when a connection is reported.
            case "BtnGameCenter":
                if(global) {
                    if(!globalScript.GetFullVersion()) {
                        gameObject.SendMessage("OpenPopupType", "PopupBuyFullVersion", SendMessageOptions.DontRequireReceiver);
                        // Dims the button by setting its material alpha; EnableBtn sets the alpha
                        // back.
                        DisableBtn(target);
                    }
                    else if(globalScript.getInternetConnection()) {
                        gameObject.SendMessage("OpenPopupType", "PopupGameCenter", SendMessageOptions.DontRequireReceiver);
                    }
                    else {
                        gameObject.SendMessage("OpenPopup", "Unable to connect to the internet", SendMessageOptions.DontRequireReceiver);
                    }
                }
                else {
                    gameObject.SendMessage("OpenPopup", "Unable to connect to the internet", SendMessageOptions.DontRequireReceiver);
                }
                            
                break;    
        }
    }
    public void DisableBtn (string target)
    {
        GameObject menu = GameObject.Find(target);
        if(!menu) return;
        float newAlpha = 0.33f;
        Color c = menu.renderer.material.color;
        c.a = newAlpha;
        menu.renderer.material.color = c;
    }
    public void EnableBtn (string target)
    {
        GameObject menu = GameObject.Find(target);
        if(!menu) return;
        // An int of 1 converts to a fully opaque alpha of 1.0f.
        int newAlpha = 1;
        Color c = menu.renderer.material.color;
        c.a = newAlpha;
        menu.renderer.material.color = c;
    }
	/// <summary>
	/// Switches between the four score tabs. Each tab that opens turns itself on, turns the other
	/// three off, and starts ShowScores with its type name.
	/// </summary>
	public void OnClickNavigation (string target)
    {
        // Returns only when a back exit is pending and an online request is still running. If
        // either is false the click goes through.
        if(selected.Length != 0 && !ready) return;
        
        GameObject obj = GameObject.Find(target);

        switch (target) {
            case "BtnPlaySingle":
                obj.SendMessage("SetState", "on", SendMessageOptions.DontRequireReceiver);
                GameObject.Find("BtnPlayHoard").SendMessage("SetState", "off", SendMessageOptions.DontRequireReceiver);
                GameObject.Find("BtnPlayPass").SendMessage("SetState", "off", SendMessageOptions.DontRequireReceiver);
                GameObject.Find("BtnPlayOnline").SendMessage("SetState", "off", SendMessageOptions.DontRequireReceiver);

                StartCoroutine(ShowScores("single"));
                break;

            case "BtnPlayHoard":
                // GetInt returns 0 when the key has never been saved, so horde is locked until a
                // non-zero value is stored.
                int purchasedHordeMode = PlayerPrefs.GetInt("purchasedHordeMode");
                if(purchasedHordeMode == 0) {
                    if(global) {
                        // While locked, the purchase popup appears only when a connection is
                        // reported; the tab is then turned off and dimmed to alpha 0.33. With no
                        // connection or no Global, it is only turned off.
                        if(globalScript.getInternetConnection()) {
                            gameObject.SendMessage("OpenPopupType", "PopupBuyFullVersion", SendMessageOptions.DontRequireReceiver);
                            obj.SendMessage("SetState", "off", SendMessageOptions.DontRequireReceiver);
                            float newAlpha = 0.33f;
                            Color c = obj.renderer.material.color;
                            c.a = newAlpha;
                            obj.renderer.material.color = c;
                        }
                        else {
                            gameObject.SendMessage("OpenPopup", "Unable to connect to the internet", SendMessageOptions.DontRequireReceiver);
                            obj.SendMessage("SetState", "off", SendMessageOptions.DontRequireReceiver);
                        }
                    }
                    else {
                        gameObject.SendMessage("OpenPopup", "Unable to connect to the internet", SendMessageOptions.DontRequireReceiver);
                        obj.SendMessage("SetState", "off", SendMessageOptions.DontRequireReceiver);
                    }
                }
                else {
                    obj.SendMessage("SetState", "on", SendMessageOptions.DontRequireReceiver);
                    GameObject.Find("BtnPlaySingle").SendMessage("SetState", "off", SendMessageOptions.DontRequireReceiver);
                    GameObject.Find("BtnPlayPass").SendMessage("SetState", "off", SendMessageOptions.DontRequireReceiver);
                    GameObject.Find("BtnPlayOnline").SendMessage("SetState", "off", SendMessageOptions.DontRequireReceiver);

               	StartCoroutine(ShowScores("horde"));
                }

                break;   

            case "BtnPlayPass":
                // With no Global this test fails and pass-and-play opens, unlike the Global-less
                // online tab.
                if(global && !globalScript.GetFullVersion())
                {
                    gameObject.SendMessage("OpenPopupType", "PopupBuyFullVersion", SendMessageOptions.DontRequireReceiver);
                    obj.SendMessage("SetState", "off", SendMessageOptions.DontRequireReceiver);
                    float newAlpha = 0.33f;
                    Color c = obj.renderer.material.color;
                    c.a = newAlpha;
                    obj.renderer.material.color = c;
                }
                else
                {
                    obj.SendMessage("SetState", "on", SendMessageOptions.DontRequireReceiver);
                    GameObject.Find("BtnPlaySingle").SendMessage("SetState", "off", SendMessageOptions.DontRequireReceiver);
                    GameObject.Find("BtnPlayHoard").SendMessage("SetState", "off", SendMessageOptions.DontRequireReceiver);
                    GameObject.Find("BtnPlayOnline").SendMessage("SetState", "off", SendMessageOptions.DontRequireReceiver);

                    StartCoroutine(ShowScores("pass"));
                }
                break;  

            case "BtnPlayOnline":
            // Every failure branch ends with break, which leaves the switch. Only a full version
            // with a connection reaches the shared code below.
            if(global) {
                    if(!globalScript.GetFullVersion()) {
                        gameObject.SendMessage("OpenPopupType", "PopupBuyFullVersion", SendMessageOptions.DontRequireReceiver);
                        obj.SendMessage("SetState", "off", SendMessageOptions.DontRequireReceiver);
                        float newAlpha = 0.33f;
                        Color c = obj.renderer.material.color;
                        c.a = newAlpha;
                        obj.renderer.material.color = c;
                        break;
                    }
                    else if(globalScript.getInternetConnection()) {
                        //Continue
                    }
                    else {
                        gameObject.SendMessage("OpenPopup", "Unable to connect to the internet", SendMessageOptions.DontRequireReceiver);
                        obj.SendMessage("SetState", "off", SendMessageOptions.DontRequireReceiver);
                        break;
                    }
            }
            else {
                gameObject.SendMessage("OpenPopup", "Unable to connect to the internet", SendMessageOptions.DontRequireReceiver);
                obj.SendMessage("SetState", "off", SendMessageOptions.DontRequireReceiver);
                break;
            }

            obj.SendMessage("SetState", "on", SendMessageOptions.DontRequireReceiver);
            GameObject.Find("BtnPlaySingle").SendMessage("SetState", "off", SendMessageOptions.DontRequireReceiver);
            GameObject.Find("BtnPlayHoard").SendMessage("SetState", "off", SendMessageOptions.DontRequireReceiver);
            GameObject.Find("BtnPlayPass").SendMessage("SetState", "off", SendMessageOptions.DontRequireReceiver);

            StartCoroutine(ShowScores("online"));
            break;

            default:
                break;
        }
    }//End: OnClickNavigation (string target)
    /// <summary>
    /// Stores the flag and switches the colliders of all four tabs, so tab clicks stop while ready
    /// is false.
    /// </summary>
    public void SetReady (bool @bool)
    {
        ready = @bool;
        GameObject.Find("BtnPlaySingle").collider.enabled = ready;
        GameObject.Find("BtnPlayHoard").collider.enabled = ready;
        GameObject.Find("BtnPlayPass").collider.enabled = ready;
        GameObject.Find("BtnPlayOnline").collider.enabled = ready;
    }


    /// <summary>
    /// Coroutine that rebuilds the list for type "single", "horde", "pass" or "online".
    /// </summary>
    IEnumerator ShowScores (string type) {
        string[] scoresLittle = null;
        if(type == "online") {
            // Only the online type waits for the network, so the tabs are locked just for the time
            // of the request.
            SetReady(false);
            string url = globalScript.getDatabaseURL()+"gethighscores.php";
            WWWForm form = new WWWForm();
            
            // The POST carries game, level, environment and hash fields, all built from Global
            // values.
            form.AddField("game", globalScript.getGame().ToString());
            form.AddField("level", "online");
            form.AddField("environment", globalScript.getDatabaseEnvironment().ToString());
            form.AddField("hash", globalScript.getHash().ToString());
            
            WWW www = new WWW(url, form);
            // Suspends the coroutine until the request finishes, with either a response or an
            // error.
            yield return www;
      
            // A transport error, one known server error text, or an empty body each shows a popup,
            // unlocks the tabs and stops before the old list is cleared.
            if (www.error != null) {
                gameObject.SendMessage("OpenPopup", "Unable to connect to the server", SendMessageOptions.DontRequireReceiver);
                SetReady(true);
                yield break;
            }
            else if(www.text.Length != 0) {
                if(IsErrorText(www.text)) {
                    gameObject.SendMessage("OpenPopup", "Unable to connect to the server", SendMessageOptions.DontRequireReceiver);
                    SetReady(true);
                    yield break;
                }
                else {
                    // A good response is a comma-separated list with one entry per row.
                    scoresLittle = www.text.Split(new char[]{','});
                }
            }
            else {
                gameObject.SendMessage("OpenPopup", "Unable to connect to the server", SendMessageOptions.DontRequireReceiver);
                SetReady(true);
                yield break;
            }
        }
        //Now safe to set ready to true
        SetReady(true);
        

        GameObject scoresContainer = GameObject.Find("Scores");
        // Destroy is deferred until the end of the frame, so the old rows are still children while
        // the loop runs.
        foreach (Transform asset in scoresContainer.transform) {
            Destroy(asset.gameObject);
        }

        // headerType selects the PlayerPrefs key group: 0 single, 1 pass, 2 online, 3 horde. Horde
        // shares the single-player prefabs but keeps its own saved scores.
        int headerType = 0;
        GameObject listHeaderObject = null;
        switch (type) {
            case "single":   
                listHeaderObject = (GameObject)Instantiate(headerSinglePlayerPrefab);
                headerType = 0;
                break;
            case "pass":
                listHeaderObject = (GameObject)Instantiate(headerPassAndPlayPrefab);
                headerType = 1;
                break;
            case "online":
                listHeaderObject = (GameObject)Instantiate(headerMultiPlayerPrefab);
                headerType = 2;
                break;
            //Horde mode same leaderboard as single player mode
            case "horde":
                listHeaderObject = (GameObject)Instantiate(headerSinglePlayerPrefab);
                headerType = 3;
                break;
        }
        // The new header is parented to the Scores container with unit scale and placed at its
        // local origin.
        listHeaderObject.name = "Categories";
        listHeaderObject.transform.parent = scoresContainer.transform;
        listHeaderObject.transform.localScale = new Vector3(1,1,1);
        Vector3 headerPosition = listHeaderObject.transform.localPosition;
        headerPosition.x = 0;
        listHeaderObject.transform.localPosition = headerPosition;
        headerPosition = listHeaderObject.transform.localPosition;
        headerPosition.y = 0;
        listHeaderObject.transform.localPosition = headerPosition;
        headerPosition = listHeaderObject.transform.localPosition;
        headerPosition.z = 0;
        listHeaderObject.transform.localPosition = headerPosition;

        // With no online entries only the header is left.
        if(type == "online") {
            if(scoresLittle == null) yield break;
            if(scoresLittle.Length == 0) yield break;
        }

        // Shows at most ten rows, and stops at the first missing or empty entry, so a gap hides
        // every row after it.
        for(int i=0;i<10;++i)
        {
            string itemData = null;
            if(headerType == 2) {
                if(i < scoresLittle.Length) {
                    itemData = scoresLittle[i];
                }
            }
            else {
                // Local rows use keys numbered from 1, such as "score_3_1" for the first horde
                // row.
                itemData = PlayerPrefs.GetString("score_" + headerType + "_" + (i+1));
            }
            if(string.IsNullOrEmpty(itemData)) yield break;
            if(itemData.Length == 0) yield break;
            // Each entry holds at least five '|' fields: player name, accuracy, position,
            // difficulty and points. Extra fields are ignored.
            string[] little = itemData.Split(new char[]{'|'});
            // A short entry shows a popup and stops, leaving the rows already built above it in
            // place.
            if(little.Length == 0 || little.Length < 5) {
                gameObject.SendMessage("OpenPopup", "Unable to retrieve scores", SendMessageOptions.DontRequireReceiver);
                yield break;
            }
            string playerName = little[0];
            string accuracy = little[1] + "%";
            string position = little[2];
            string difficulty = little[3];
            // float.Parse throws on text that is not a number, which ends the coroutine with the
            // rows built so far.
            float points = float.Parse(little[4]);


            GameObject listItemObject = null;
            switch (type) {
                case "single":   
                    listItemObject = (GameObject)Instantiate(listItemSinglePlayerPrefab);
                    break;
                case "pass":
                    listItemObject = (GameObject)Instantiate(listItemPassAndPlayPrefab);
                    break;
                case "online":
                    listItemObject = (GameObject)Instantiate(listItemMultiPlayerPrefab);
                    break;
                //Horde mode same leaderboard as single player mode
                case "horde":
                    listItemObject = (GameObject)Instantiate(listItemSinglePlayerPrefab);
                    break;
            }
            
            // Rows are named Score1 to Score10 after their rank.
            listItemObject.name = "Score" + (i+1);
            listItemObject.transform.parent = scoresContainer.transform;
            listItemObject.transform.localScale = new Vector3(1,1,1);
            Vector3 itemPosition = listItemObject.transform.localPosition;
            itemPosition.x = 0;
            listItemObject.transform.localPosition = itemPosition;
            itemPosition = listItemObject.transform.localPosition;
            // Rows are 43 units apart, starting at -50. For example i = 0 gives -50, i = 1 gives
            // -93 and i = 9 gives -437.
            itemPosition.y = -50 - (33+10) * i;
            listItemObject.transform.localPosition = itemPosition;
            itemPosition = listItemObject.transform.localPosition;
            itemPosition.z = 0;
            listItemObject.transform.localPosition = itemPosition;

            // Fills the row's TextMesh children by exact name. The position field goes to
            // "WinLoss" and accuracy has "%" added.
            foreach (Transform asset in listItemObject.transform) {
     
                string name = asset.gameObject.name;
                if(name == "Rank") {
                    TextMesh textMeshComponent = asset.gameObject.GetComponent(typeof(TextMesh)) as TextMesh;
                    textMeshComponent.text = (i+1).ToString();
                }
                else if(name == "PlayerName") {
                    TextMesh textMeshComponent = asset.gameObject.GetComponent(typeof(TextMesh)) as TextMesh;
                    textMeshComponent.text = playerName;
                }
                else if(name == "WinLoss") {
                    TextMesh textMeshComponent = asset.gameObject.GetComponent(typeof(TextMesh)) as TextMesh;
                    textMeshComponent.text = position;
                }
                else if(name == "Accuracy") {
                    TextMesh textMeshComponent = asset.gameObject.GetComponent(typeof(TextMesh)) as TextMesh;
                    textMeshComponent.text = accuracy;
                }
                else if(name == "Score") {
                    TextMesh textMeshComponent = asset.gameObject.GetComponent(typeof(TextMesh)) as TextMesh;
                    textMeshComponent.text = points.ToString();
                }
                else if(name == "Difficulty") {
                    TextMesh textMeshComponent = asset.gameObject.GetComponent(typeof(TextMesh)) as TextMesh;
                    textMeshComponent.text = difficulty;
                }
            }
        }

        yield return null;
    }


    /// <summary>
    /// Checks the response against one fixed server error message. Other error texts are treated as
    /// score data.
    /// </summary>
    private bool IsErrorText (string text)
    {
        if( text == "Table 'sytenia_highscore.tblIsiege' doesn't exist" ) {
            return true;
        }

        return false;
    }
}
