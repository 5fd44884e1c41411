/*
 * Runs an options screen. Awake finds scene objects by name, starts menu music if no "MusicMenus"
 * object exists yet, and loads the saved volumes from PlayerPrefs. It also shifts chosen children
 * sideways so the layout suits screens that are closer to square. Each unpaused frame, getTouching
 * reads one touch or the left mouse button, and dragSlider moves the grabbed knob by the pointer's
 * horizontal world movement, clamped between EndLeft and EndRight. A knob can only be grabbed
 * after OnClickSlider calls setCurrentSlider; updateVolume then turns knob positions back into
 * 0–100 volumes, saves them and applies them. Button callbacks set difficulty, restore defaults,
 * reset the account name or return Home, and the selected field blocks most of them once OnClick
 * has run.
 */
using UnityEngine;

[System.Serializable]
public class Options : MonoBehaviour
{
    /// <summary>
    /// Instantiated and named "MusicMenus" only when no object with that name is found in the
    /// scene.
    /// </summary>
    public GameObject musicMenusPrefab;
    
    private   GameObject global;
    private   Global globalScript;
    private   AudioManager audioManager;
    
    private   GameObject sliderSFX;
    private   GameObject sliderMusic;
    
    private   GameObject pointLeft;
    private   GameObject pointRight;
    
    private   bool touching;
    /// <summary>
    /// -1 means no pointer this frame. Update copies touchX into touchPrevX at the end of every
    /// unpaused frame, so touchPrevX also goes back to -1 one frame after release.
    /// </summary>
    private   float touchX  = -1;
    private   float touchY  = -1;
    private   float touchPrevX  = -1;
    
    private   GameObject currentSlider;
    /// <summary>
    /// Set by setCurrentSlider and cleared by getTouching on any frame with no touch or mouse
    /// press. While it is false, dragSlider moves nothing.
    /// </summary>
    private   bool grabbingSlider;
    
    /// <summary>
    /// Both volumes use a 0–100 scale, matching the knob's fraction of the way from EndLeft to
    /// EndRight.
    /// </summary>
    private   float volumeSFX;
    private   float volumeMusic;
    
    /// <summary>
    /// Empty until OnClick stores a target. After that, OnClick, OnClickBtnRestore,
    /// OnClickDifficulty and OnClickSlider return at once, and nothing in this class clears it.
    /// </summary>
    private   string selected  = string.Empty;
    
    private   PopupEnterNameOptions popupEnterName;
    private   TextMesh textCurrentName;
    private   GameObject musicMenus;
    private   GameObject sfxClickButton;
    
    public   virtual   void  Awake ()
    {
            //--- Get Global ---//
        global = GameObject.Find("Global");
        // Global can be absent, so later uses of globalScript are guarded by a check on global.
        if(global) globalScript = global.GetComponent(typeof(Global)) as Global;
        
            //--- Get Audio Manager ---//
        audioManager = GetComponent(typeof(AudioManager)) as AudioManager;
        
    //---------------------------------//
            //--- Music Menus ---//
    //---------------------------------//
        
        musicMenus = GameObject.Find("MusicMenus");
        // An existing MusicMenus object is left as it is. Only a newly created one gets its volume
        // set through AudioManager and is started.
        if(!musicMenus)
        {
                //--- Create Music Menus ---//
            musicMenus = (GameObject) Instantiate( musicMenusPrefab );
            musicMenus.name = "MusicMenus";
            
            audioManager.UpdateVolumeOnMusic( musicMenus );
        
            musicMenus.audio.Play();
        }
        
        sfxClickButton = GameObject.Find("SfxClickButton");
        
    //---------------------------------//
            //--- Find Sliders ---//
    //---------------------------------//
        
        sliderSFX = GameObject.Find("SliderSfx");
        sliderMusic = GameObject.Find("SliderMusic");
        
        pointLeft = GameObject.Find("EndLeft");
        pointRight = GameObject.Find("EndRight");
        
    //---------------------------------//
            //--- Get User Volume ---//
    //---------------------------------//
        volumeSFX     = PlayerPrefs.GetFloat("volumeSFX");
        volumeMusic   = PlayerPrefs.GetFloat("volumeMusic");
        
    //---------------------------------//
            //--- Offset to the left ---//
    //---------------------------------//
          
        float screenScale  =  (float)Screen.height / Screen.width;
        float desiredRatio = 4.0f  /  6.0f;
        
        if(screenScale < desiredRatio)
        {
            screenScale = desiredRatio;
        }
        
        float offsetIntersection = 0;
        
        if(screenScale > desiredRatio)
        {
            //--- Deltas ---//
            float deltaY = desiredRatio  /  screenScale;
            
            offsetIntersection = ( 1 - deltaY) * 1152 / 2;
        }
        
        int offset = (int)(offsetIntersection);
        
        Transform objTransform;
        Vector3 localPosition;
        
        // Background, Header, Music, Sfx, Account and BtnBack move by +offset, while BtnRestore
        // and Menu move by -offset. Other children keep their positions.
        foreach(object child in transform)
        {
            objTransform = child as Transform;
            
            string childName = objTransform.gameObject.name;
            
            if(childName == "Background")
            {
                localPosition = objTransform.gameObject.transform.localPosition;
                localPosition.x = localPosition.x + offset;
                objTransform.gameObject.transform.localPosition = localPosition;
            }
            else if(childName == "Header")
            {
                localPosition = objTransform.gameObject.transform.localPosition;
                localPosition.x = localPosition.x + offset;
                objTransform.gameObject.transform.localPosition = localPosition;
            }
            else if(childName == "Music")
            {
                localPosition = objTransform.gameObject.transform.localPosition;
                localPosition.x = localPosition.x + offset;
                objTransform.gameObject.transform.localPosition = localPosition;
            }
            else if(childName == "Sfx")
            {
                localPosition = objTransform.gameObject.transform.localPosition;
                localPosition.x = localPosition.x + offset;
                objTransform.gameObject.transform.localPosition = localPosition;
            }
            else if(childName == "Account")
            {
                localPosition = objTransform.gameObject.transform.localPosition;
                localPosition.x = localPosition.x + offset;
                objTransform.gameObject.transform.localPosition = localPosition;
            }
            else if(childName == "BtnBack")
            {
                localPosition = objTransform.gameObject.transform.localPosition;
                localPosition.x = localPosition.x + offset;
                objTransform.gameObject.transform.localPosition = localPosition;
            }
            else if(childName == "BtnRestore")
            {
                localPosition = objTransform.gameObject.transform.localPosition;
                localPosition.x = localPosition.x - offset;
                objTransform.gameObject.transform.localPosition = localPosition;
            }
            else if(childName == "Menu")
            {
                localPosition = objTransform.gameObject.transform.localPosition;
                localPosition.x = localPosition.x - offset;
                objTransform.gameObject.transform.localPosition = localPosition;
            }
            
        }
        
       
    //------------------------------------//
            //--- Get TextNicknames ---//
    //------------------------------------//
        
        textCurrentName = GameObject.Find("TextCurrentName").GetComponent(typeof(TextMesh)) as TextMesh;
        
        // Needs textCurrentName, so it must run after the lookup on the line above.
        UpdateCurrentNameText();
    } //Awake


        
    /// <summary>
    /// Runs after every Awake. positionSliders depends on the volumes, knobs and end markers that
    /// Awake loaded.
    /// </summary>
    public   virtual   void  Start (){
        positionSliders();
        UpdateDifficultyBtns();
    } //Start


    public   virtual   void  Update ()
    {
            //--- Dont allow to interact if paused ---//
        if(Time.timeScale == 0)
        {
            // A paused frame also skips the touchPrevX update, so the value from before the pause
            // is kept.
            return;
        }
        
            
            //--- Define if we are touching, and at what coordinates ---//
        getTouching();
        
            //--- Update Slider position if needed ---//
        dragSlider();
        
        // Saved here so that next frame's dragSlider can measure how far the pointer moved.
        touchPrevX = touchX;
    } //Update


    /// <summary>
    /// A single touch takes priority. With zero touches or more than one, the left mouse button is
    /// read instead.
    /// </summary>
    public   virtual   void  getTouching (){
            //--- Are we touching on a touch device ---//
        touching = Input.touchCount == 1;
        
            //--- Initial Touch Location, define by device ---// 
        touchX = -1;
        touchY = -1;
         
            //--- Set touch coordinates for touch device ---//
        if(touching){
            touchX = Input.touches[0].position.x;
            touchY = Input.touches[0].position.y;
        }
        
            //--- Are we clicking with a mouse ---//
        if(!touching){
            touching = Input.GetMouseButton(0);
            
                //--- Initial Touch Location, define by mouse                     ---// 
            touchX = -1;
            touchY = -1;
            
                //--- Set touch coordinates for mouse ---//
            if(touching){
                touchX = Input.mousePosition.x;
                touchY = Input.mousePosition.y;
            }
        }
        
            //--- Set the previous touch ---//
        if(!touching)
        {
            grabbingSlider = false;
        }
        else
        {
            // On the first pressed frame touchPrevX is still -1. Seeding it with the current x
            // makes the first drag delta zero, so the knob does not jump.
            if(touchPrevX < 0)
            {
                touchPrevX = touchX;
            }
        }
        
            //--- Was the touch outside the screen?  If so, set touching to false ---//
        if(touchX < 0 || touchX > Screen.width || touchY < 0 || touchY > Screen.height){
            touching = false;
        }
    } //getTouching

    /// <summary>
    /// Does nothing unless the pointer is pressed, a slider has been chosen and the grab is still
    /// held.
    /// </summary>
    public   virtual   void  dragSlider ()
    {
        if(!touching)
        {
            return;
        }
        
        if(!currentSlider)
        {
            return;
        }
        
        if(!grabbingSlider)
        {
            return;
        }
        
        //---------------------------//
            //--- Screen Coord    ---//
        //---------------------------//
        
        Vector3 touchWorldPoint = Camera.main.ScreenToWorldPoint(new Vector3(touchX, 0,0));
        Vector3 prevWorldPoint = Camera.main.ScreenToWorldPoint(new Vector3(touchPrevX, 0,0));
        
        float touchPosX = currentSlider.transform.position.x + (touchWorldPoint.x - prevWorldPoint.x);
        
        Vector3 position = currentSlider.transform.position;
        position.x = touchPosX;
        currentSlider.transform.position = position;
        
        // Clamps the knob to the marker x range, so the volume computed from it stays between 0
        // and 100.
        if(currentSlider.transform.position.x < pointLeft.transform.position.x)
        {
            position = currentSlider.transform.position;
            position.x = pointLeft.transform.position.x;
            currentSlider.transform.position = position;
        }
        else if(currentSlider.transform.position.x > pointRight.transform.position.x)
        {
            position = currentSlider.transform.position;
            position.x = pointRight.transform.position.x;
            currentSlider.transform.position = position;
        }
        
        // Recomputes and saves both volumes, even though only one knob moved.
        updateVolume();
    } // dragSlider


    /// <summary>
    /// Maps volume to x: left marker x + volume/100 * width. With markers at -2 and 2 and a volume
    /// of 50, the knob goes to x = 0. Only x changes.
    /// </summary>
    public   virtual  void positionSliders (){
        float sliderWidth;
        float offset;
        
        sliderWidth = pointRight.transform.position.x - pointLeft.transform.position.x;
        
        //------------------------//
            //--- Position SFX ---//
        //------------------------//
        
        offset = (volumeSFX / 100) * sliderWidth;
        
        float posX = pointLeft.transform.position.x + offset;
        
        Vector3 position = sliderSFX.transform.position;
        position.x = posX;
        sliderSFX.transform.position = position;
        
        //------------------------//
            //--- Position Music ---//
        //------------------------//
        
        offset = (volumeMusic / 100) * sliderWidth;
        
        posX = pointLeft.transform.position.x + offset;
        
        position = sliderMusic.transform.position;
        position.x = posX;
        sliderMusic.transform.position = position;
    }


    /// <summary>
    /// Any other key leaves currentSlider unchanged, but grabbingSlider is still set to true.
    /// </summary>
    public   virtual   void setCurrentSlider (string slider){
        grabbingSlider = true;
        
        switch (slider)
        {
            case "sfx":
                currentSlider = sliderSFX;
                break;
            case "music":
                currentSlider = sliderMusic;
                break;
        }
        
    }


    /// <summary>
    /// Does the reverse of positionSliders. With markers at -2 and 2, a knob at x = 0 gives 2/4*100
    /// = 50. It writes PlayerPrefs on every call, which means every frame of a drag.
    /// </summary>
    public   virtual   void updateVolume (){
        
        float sliderWidth;
        float offset;
        
        sliderWidth = pointRight.transform.position.x - pointLeft.transform.position.x;
        
        offset = sliderSFX.transform.position.x - pointLeft.transform.position.x;
        volumeSFX = (offset / sliderWidth) * 100;
        
        offset = sliderMusic.transform.position.x - pointLeft.transform.position.x;
        volumeMusic = (offset / sliderWidth) * 100;
        
        PlayerPrefs.SetFloat("volumeSFX", volumeSFX);
        PlayerPrefs.SetFloat("volumeMusic", volumeMusic);
        
        float SFXVolumeScaler = 1;
        // Music is scaled by half, so a full music slider sets volume 0.5 while a full SFX slider
        // sets 1.0.
        float musicVolumeScaler = 0.5f;
        
        sfxClickButton.audio.volume = SFXVolumeScaler * ((volumeSFX)/100);
        musicMenus.audio.volume  = (musicVolumeScaler) * ((volumeMusic)/100);
    }

    /// <summary>
    /// Saves the new values first, because UpdateDifficultyBtns reads difficulty from PlayerPrefs
    /// and positionSliders reads the volume fields. updateVolume then reads the values back from
    /// the knobs and applies them to the audio sources.
    /// </summary>
    public   virtual   void setDefaults (){
        //--- Update Volume ---//
        volumeSFX     = 50;
        volumeMusic   = 50;
        
        PlayerPrefs.SetFloat("volumeSFX", volumeSFX);
        PlayerPrefs.SetFloat("volumeMusic", volumeMusic);
        
        //--- Update Difficulty ---//
        PlayerPrefs.SetInt("difficulty", 1); //Medium
        
        UpdateDifficultyBtns();
        
        //--- Push out ---//
        positionSliders();
        updateVolume();
    }


    /// <summary>
    /// The first call stores its target in selected and so disables the guarded handlers. Only
    /// BtnBack does anything further, and only when Global exists.
    /// </summary>
    public   virtual   void  OnClick (string target){
        
        if(selected.Length != 0)
        {
            return;
        }
        
        selected = target;
        
        switch (target)
        {
            case "BtnBack":
                if(global)
                {
                    globalScript.setSection("Home");
                }
                break;
        }
    }

    public   virtual   void  OnClickBtnRestore (string target){
        if(selected.Length != 0)
        {
            return;
        }
        
        // Takes the last direct child named "Btn" under the named object and sends it "off" before
        // the defaults are applied.
        GameObject obj = GameObject.Find(target);
        
        GameObject objBtn = null;
        
        Transform objTransform;
        
        foreach(object child in obj.transform)
        {
            objTransform = child as Transform;
            if(objTransform.gameObject.name == "Btn") objBtn = objTransform.gameObject;
        }
        
        objBtn.SendMessage("SetState", "off", SendMessageOptions.DontRequireReceiver);
        

        setDefaults();
    }

    /// <summary>
    /// This handler is not guarded by selected. popupEnterName must be set through
    /// SetPopupEnterName before either button is used.
    /// </summary>
    public   virtual   void  OnClickAccountButton (string target){
        
        switch(target)
        {
            case "BtnResetAccount":
            
                popupEnterName.Display(true);
            
                break;
            case "BtnOk":
            
                GameObject.Find(target).SendMessage("SetState", "off", SendMessageOptions.DontRequireReceiver);
                
                popupEnterName.Display(false);
            
                UpdateCurrentNameText();
            
                break;
        }
    }

    /// <summary>
    /// Difficulty is stored as 0 Easy, 1 Medium or 2 Hard. Hard is refused only when Global exists
    /// and reports no full version; without Global it is allowed.
    /// </summary>
    public   virtual   void  OnClickDifficulty (string target){
        if(selected.Length != 0)
        {
            return;
        }
        
        switch(target)
        {
            case "BtnEasy":
                PlayerPrefs.SetInt("difficulty", 0);
                break;
            case "BtnMedium":
                PlayerPrefs.SetInt("difficulty", 1);
                break;
            case "BtnHard":
                    //--- Hard is only available in the full version ---//
                if(global && !globalScript.GetFullVersion())
                {
                    // The message goes to this gameObject. The button is then turned off and its
                    // alpha lowered to 0.33, and nothing is saved.
                    gameObject.SendMessage("OpenPopupType", "PopupBuyFullVersion", SendMessageOptions.DontRequireReceiver);
                    
                    GameObject.Find(target).SendMessage("SetState", "off", SendMessageOptions.DontRequireReceiver);
                    
                    Color color = GameObject.Find(target).renderer.material.color;
                    color.a = 0.33f;
                    GameObject.Find(target).renderer.material.color = color;
                    
                    return;
                }
                
                PlayerPrefs.SetInt("difficulty", 2);
                break;
        }
        
        // This highlight is immediately followed by UpdateDifficultyBtns, which redraws all three
        // buttons from the saved value.
        GameObject.Find(target).SendMessage("SetState", "on", SendMessageOptions.DontRequireReceiver);
        
        UpdateDifficultyBtns();
    }

    /// <summary>
    /// Turns all three buttons off, then turns on the one for the saved value; any other value
    /// leaves all three off. A missing key reads as 0, which is Easy.
    /// </summary>
    public   virtual   void  UpdateDifficultyBtns (){
        int difficulty = PlayerPrefs.GetInt("difficulty");
        
        GameObject.Find("BtnEasy").SendMessage("SetState", "off", SendMessageOptions.DontRequireReceiver);
        GameObject.Find("BtnMedium").SendMessage("SetState", "off", SendMessageOptions.DontRequireReceiver);
        GameObject.Find("BtnHard").SendMessage("SetState", "off", SendMessageOptions.DontRequireReceiver);
        
        switch(difficulty)
        {
            case 0:
                GameObject.Find("BtnEasy").SendMessage("SetState", "on", SendMessageOptions.DontRequireReceiver);
                break;
            case 1:
                GameObject.Find("BtnMedium").SendMessage("SetState", "on", SendMessageOptions.DontRequireReceiver);
                break;
            case 2:
                GameObject.Find("BtnHard").SendMessage("SetState", "on", SendMessageOptions.DontRequireReceiver);
                break;
        }
    }

    /// <summary>
    /// Press feedback for a button. Releasing off the button sends "off" through
    /// OnTouchOutDifficultyBtn.
    /// </summary>
    public   virtual   void  OnTouchDownDifficultyBtn (string target){
        GameObject.Find(target).SendMessage("SetState", "on", SendMessageOptions.DontRequireReceiver);
    }

    public   virtual   void  OnTouchOutDifficultyBtn (string target){
        GameObject.Find(target).SendMessage("SetState", "off", SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// Translates knob object names into the keys that setCurrentSlider accepts.
    /// </summary>
    public   virtual   void  OnClickSlider (string target){
        if(selected.Length != 0)
        {
            return;
        }
        
        switch(target)
        {
            case "SliderMusic":
                setCurrentSlider("music");
                break;
            case "SliderSfx":
                setCurrentSlider("sfx");
                break;
        }
    }

    public   virtual   void SetPopupEnterName( GameObject popup){
        popupEnterName = popup.GetComponent(typeof(PopupEnterNameOptions)) as PopupEnterNameOptions;
    }

    public   virtual   void UpdateCurrentNameText(){
        
        textCurrentName.text = PlayerPrefs.GetString("PlayerName");

    }


    /// <summary>
    /// Returns true only on Android and iPhone players.
    /// </summary>
    private bool isMobile(){
        return Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer ? true : false;
    }

    /// <summary>
    /// Passes the popup click through to the stored PopupEnterNameOptions.
    /// </summary>
    public   virtual   void OnClickPopup(){
        popupEnterName.OnClickPopup();
    }
}
