/*
 * Shows a quit confirmation popup. Like the buy popup, it reparents itself under the Section's
 * PopupManager, starts its Contents at local y 768 and slides them toward 225 using real time.
 * BtnOkay sends Global to Home from the Gameplay or GameOver scene; in any other scene it sets
 * closing, and the next animate call destroys the popup and notifies the manager. BtnCancel sends
 * Pause "0" to the section.
 */
using UnityEngine;

[System.Serializable]
public class PopupConfirmQuit : MonoBehaviour
{
    private   GameObject global;
    private   Global globalScript;

    private   GameObject section;
    private   PopupManager popupManager;

    private   bool entered = false;
    private   bool closing = false;
    private   bool closed = false;

    private   GameObject contents;

    /// <summary>
    /// -1 means no frame has been timed yet, so the first slide step is zero.
    /// </summary>
    private   float currentTime = -1;

    public virtual void Awake ()
    {
            //--- Get Global ---//
        global = GameObject.FindWithTag("Global");
        if(global) globalScript = global.GetComponent(typeof(Global)) as Global;
        
            //--- Get the parent section ---//
        section = GameObject.FindWithTag("Section");
        if(section)
        {
            popupManager = section.GetComponent(typeof(PopupManager)) as PopupManager;
        
                //--- Define the parent object ---//
            transform.parent = popupManager.gameObject.transform;
        }
        
            //--- Reset animation ---//
        entered = true;
        
            //--- Find Components ---//
        Transform objTransform;
        
        foreach(object child in transform)
        {
            objTransform = child as Transform;
            
            string childName = objTransform.gameObject.name;
            
            if(childName == "Contents")
            {
                contents = objTransform.gameObject;
            }
        }
        
            //--- Move contents down ---//
        Vector3 localPosition = contents.transform.localPosition;
        localPosition.y = 768;
        contents.transform.localPosition = localPosition;
    } //Awake

    public virtual void Start () {
        
            //--- Notify PopupManager that a popup is opening ---//
        if(popupManager)
        {
            popupManager.OnPopupEvent(true);
        }
    }

    public virtual void Update () {
        animate();
        
        //--- Get the delta time ---//    
        if(currentTime < 0)
        {
            currentTime = Time.realtimeSinceStartup;
        }
        // Real time keeps the popup moving while Time.timeScale is 0.
        float deltaTime = Time.realtimeSinceStartup - currentTime;
        currentTime = Time.realtimeSinceStartup;
        
        //--- Animate the content box ---//
        float posY = Mathf.MoveTowards(contents.transform.localPosition.y, 225, 1500 * deltaTime);

        Vector3 localPosition = contents.transform.localPosition;
        localPosition.y = posY;
        contents.transform.localPosition = localPosition;
    }

    private void animate () {
        if(closed)
        {
            return;
        }
        
        // closed stops a second Destroy and a second notify on later frames. The manager call
        // still runs because Destroy waits until the end of the frame.
        if(closing)
        {   
            closed = true;
                
                //--- Destroy Popup off screen ---//
            Destroy(gameObject);  
            
             //--- Notify PopupManager that a popup is closing ---//
            popupManager.OnPopupEvent(false);
        }
    }

    public   virtual  void  OnClick ( string btnName ){
        
            //--- Play Sfx ---//
        GameObject sfxClickButton = GameObject.Find("SfxClickButton");
        if(sfxClickButton)  sfxClickButton.audio.Play();
        
        switch(btnName){
            case "BtnOkay":
            
                // Without Global, BtnOkay does nothing and the popup stays open.
                if(global) 
                {
                    if(globalScript.GetCurrentSceneName() == "Gameplay" || globalScript.GetCurrentSceneName() == "GameOver")
                    {
                        globalScript.setSection("Home");
                    }
                    else
                    {
                        closing = true;
                    }
                }
                break;
            
            case "BtnCancel":
                
                // The popup itself is not closed here. Any change to it depends on how the section
                // handles Pause.
                if(section) section.SendMessage("Pause", "0", SendMessageOptions.DontRequireReceiver);
                
                break;
        }
    }
}
