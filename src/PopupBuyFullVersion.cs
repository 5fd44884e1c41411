/*
 * Shows a popup offering the full version. Awake parents the popup under the Section's
 * PopupManager, places its Contents child at local y 768 and fills in the price and buy button.
 * Update slides Contents toward y 205 at 1500 units per second of real time. BtnNoThanks asks the
 * manager to close the popup. BtnBuyIt calls purchase through Global. onPurchase records the
 * purchase in PlayerPrefs, refreshes the button, closes the popup and enables a mode button on the
 * Home or TopScores section.
 */
using UnityEngine;

[System.Serializable]
public class PopupBuyFullVersion : MonoBehaviour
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
    /// -1 means no frame has been timed yet, so the first Update measures a delta of 0.
    /// </summary>
    private   float currentTime = -1;

    public virtual void Awake ()
    {
            //--- Get Global ---//
        global = GameObject.FindWithTag("Global");
        if(global) globalScript = global.GetComponent(typeof(Global)) as Global;
        
            //--- Get the parent section ---//
        section = GameObject.FindWithTag("Section");
        // Without a Section-tagged object the popup is not reparented and popupManager stays null.
        // The checks in Start, OnClick and onPurchase then skip it.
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
        // At 1500 units per second, the 563-unit move down to 205 takes about 0.375 s.
        localPosition.y = 768;
        contents.transform.localPosition = localPosition;
        
        
        UpdateBuyButton();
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
        // Uses real time rather than Time.deltaTime, so the slide still runs when Time.timeScale
        // is 0.
        float deltaTime = Time.realtimeSinceStartup - currentTime;
        currentTime = Time.realtimeSinceStartup;
        
        //--- Animate the content box ---//
        float posY = Mathf.MoveTowards(contents.transform.localPosition.y, 205, 1500 * deltaTime);

        Vector3 localPosition = contents.transform.localPosition;
        localPosition.y = posY;
        contents.transform.localPosition = localPosition;
    }

    /// <summary>
    /// Destroys the popup the first time closing is seen. closed stops a repeat destroy and a
    /// repeat notify. Unity defers Destroy to the end of the frame, so the manager call below still
    /// runs.
    /// </summary>
    private void animate () {
        if(closed)
        {
            return;
        }
        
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
            case "BtnNoThanks":
            
                if(popupManager)    popupManager.CloseCurrentPopup();
                break;
            
            case "BtnBuyIt":
            
                purchase();
                
                break;
        }
    }

    public   virtual   void purchase(){
        // Only runs when Global exists, and passes this gameObject along with the product key.
        if(global) globalScript.GetObjectiveC().purchase("horde", gameObject);
    }

    /// <summary>
    /// Sets the flag that UpdateBuyButton reads, so the popup switches to PURCHASED before it
    /// closes.
    /// </summary>
    public   virtual   void onPurchase(){

        PlayerPrefs.SetInt("purchasedHordeMode", 1);
        
        UpdateBuyButton();
        
            //--- Notify PopupManager that a popup is closing ---//
        if(popupManager)
        {
            popupManager.CloseCurrentPopup();
        }
        
        if(section.name == "Home")
        {
            section.SendMessage("EnableBtn", "BtnHoard", SendMessageOptions.DontRequireReceiver);
        }
        
        if(section.name == "TopScores")
        {
            section.SendMessage("EnableBtn", "BtnPlayHoard", SendMessageOptions.DontRequireReceiver);
        }
        
    }

    /// <summary>
    /// Looks only at direct children of Contents. When purchased, TxtPrice shows PURCHASED at y
    /// -166 and BtnBuyIt is hidden. Otherwise it shows the price at y -164, and BtnBuyIt is active
    /// only if GetAvailable accepts that price.
    /// </summary>
    public   virtual   void UpdateBuyButton(){
            
        string price = GetPrice("horde");
        int isPurchased = PlayerPrefs.GetInt("purchasedHordeMode");
        
            //--- Find Components ---//
        Transform objTransform;
        
        foreach(object child in contents.transform)
        {
            objTransform = child as Transform;
            
            string childName = objTransform.gameObject.name;
            
            if(childName == "TxtPrice")
            {
                TextMesh txtPrice = objTransform.gameObject.GetComponent(typeof(TextMesh)) as TextMesh;
                Vector3 localPosition;
                
                if(isPurchased != 0)
                {
                    txtPrice.text = "PURCHASED";
                    localPosition = objTransform.localPosition;
                    localPosition.y = -166;
                    objTransform.localPosition = localPosition;
                }
                else
                {
                    txtPrice.text = price;
                    localPosition = objTransform.localPosition;
                    localPosition.y = -164;
                    objTransform.localPosition = localPosition;
                }
                
            }
            else if(childName == "BtnBuyIt")
            {
                //--- If its been purchased or the item is not available, hide ---//
                if(isPurchased != 0)
                {
                    objTransform.gameObject.active = false;
                }
                else if(!GetAvailable(price))
                {
                    objTransform.gameObject.active = false;
                } 
                else
                {
                    objTransform.gameObject.active = true;
                }
                
                
            }
        }
    }

    /// <summary>
    /// Every branch ends with "N/A". GetAvailable accepts "N/A", so BtnBuyIt stays visible while
    /// the mode is not purchased.
    /// </summary>
    public   virtual   string GetPrice( string type){
        
        string price;
        
        if(global)
        {
            if(globalScript.getInternetConnection())
            {
                string str = null;
                if(string.IsNullOrEmpty(str) || str.Length == 0) str = "Unavailable".ToUpper();
                str = "N/A";
                price = str;
            }
            else
            {
                price = "N/A";
            }
        }
        else
        {
            price = "N/A";
        }
        
        
        return price;
    }

    /// <summary>
    /// Null or empty gives false. "ONLINE ONLY" and "UNAVAILABLE", in any letter case, give false.
    /// Any other text gives true.
    /// </summary>
    private   bool GetAvailable ( string price ){
        bool available;
        
        if(string.IsNullOrEmpty(price)) return false;
        
        if(price.Length == 0) return false;
        
        switch( price.ToUpper() )
        {
            case "ONLINE ONLY":        available = false;        break;
            case "UNAVAILABLE":        available = false;        break;
            default:                   available = true;         break;
        }
        
        return available;
    }
}
