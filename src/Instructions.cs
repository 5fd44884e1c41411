/*
 * Runs the instructions screen as a horizontal carousel of six pages. The pages loop endlessly as
 * they are dragged or stepped with the back and next buttons. Awake links to Global and an
 * AudioManager, starts the menu music if it is missing, and finds the Scroller object. Start lines
 * up Page1 to Page6 one page width apart from Page1's x and shifts the labels and edge buttons to
 * fit the aspect ratio. Each frame, reactToInput turns a drag over the scroller into a speed, and
 * scrollButtons moves the pages. scrollButtons either plays out a stepped distance or snaps the
 * nearest page back to Page1's starting x. It also moves a page from one end of btns to the other
 * when it passes the far side.
 */
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class Instructions : MonoBehaviour
{
    private TouchToMouseDown touchToMouseDownScript;
    
    private AudioManager audioManager;
    private GameObject global;
    private Global globalScript;
    
    public GameObject musicMenusPrefab;
    
    /// <summary>
    /// Holds the pages in left-to-right order. scrollButtons rotates this array whenever a page
    /// wraps round, so index 0 is always the leftmost page.
    /// </summary>
    private Array btns = new Array();
    
    /// <summary>
    /// Horizontal stride between pages, in world units. It matches the 1152 reference width used
    /// for the aspect fit.
    /// </summary>
    private float btnWidth = 1152;
    private float spacing;
    private float speed;
    
    private float startX;
    private float changeX;

    private GameObject scroller;
    private bool touchingOverScroller = false;
    
    /// <summary>
    /// A value of -1 means no press is being tracked. reactToInput restores both to -1 on release.
    /// </summary>
    private float touchXStart = -1;
    private float touchXPrevious = -1;
    private float touchOffset;
    
    private Vector3 touch;
    /// <summary>
    /// Signed distance still owed by a back or next step. Its sign gives the direction, and
    /// scrollButtons plays out values beyond 150.
    /// </summary>
    private int distanceToMove;
    
    private bool scrolled;
    private string selected = "";
    
    public virtual void Awake()
    {
        global = GameObject.Find("Global");
        if (global)
        {
            globalScript = global.GetComponent(typeof(Global)) as Global;
            audioManager = global.GetComponent(typeof(AudioManager)) as AudioManager;
        }
        // The one on this object is used when Global has none.
        if (!audioManager) audioManager = GetComponent(typeof(AudioManager)) as AudioManager;
        GameObject music = GameObject.Find("MusicMenus");
        if(!music)
        {
            music = (GameObject)Instantiate(musicMenusPrefab);
            music.name = "MusicMenus";
            audioManager.UpdateVolumeOnMusic(music);
            music.audio.Play();
        }
        
        
        scroller = GameObject.Find("Scroller");
        touchToMouseDownScript = gameObject.GetComponent(typeof(TouchToMouseDown)) as TouchToMouseDown;
        // Scales screen pixels to a 768-pixel-high reference. On a 1536-high screen this is 2, so
        // a 100-pixel drag counts as 50.
        touchOffset = Screen.height / 768.0f;
    }
    
    public virtual void Start()
    {

        //resize and reposition
        float gameAspectRatio = (float)Screen.height / Screen.width;
        if(gameAspectRatio < 0.6666666666666666f)
        {
            gameAspectRatio = 0.6666666666666666f;
        }
        float widthModifier = 0;
        if (gameAspectRatio > 0.6666666666666666f)
        {
            widthModifier = 1 - (0.6666666666666666f / gameAspectRatio);
        }
        int panelWidth = (int)((widthModifier * 1152.0f) / 2.0f);

        int i = 0;
        Transform child;

        // Page1 to Page6 must all exist. Their order here becomes the initial left-to-right order
        // in btns.
        for(i = 0; i < 6; i++)
        {
            GameObject go = GameObject.Find("Page" + (i+1));
            btns.push(go);
            
            if(i !=0)
            {
                Vector3 tempPos = go.transform.position;
                // startX has already been taken from Page1 at i = 0, so page i sits at startX + i
                // * 1152.
                tempPos.x = (i * btnWidth) + startX;
                go.transform.position = tempPos;
            }
            else
            {
                startX = go.transform.position.x;
            }
            
            // Labels inside each page move right by panelWidth, while the page itself keeps the
            // spacing set above.
            foreach(object obj in go.transform)
            {
                child = obj as Transform;
                string objName = child.gameObject.name;
                if(objName == "Label")
                {
                    Vector3 tempPos = child.gameObject.transform.localPosition;
                    tempPos.x = child.gameObject.transform.localPosition.x+panelWidth;
                    child.gameObject.transform.localPosition = tempPos;
                }
            }
        }
        
        // Background and BtnBack move right and BtnNext and BtnHome move left, both by panelWidth.
        foreach(object obj in transform)
        {
            child = obj as Transform;
            string objName = child.gameObject.name;
            if(objName == "Background")
            {
                Vector3 tempPos = child.gameObject.transform.localPosition;
                tempPos.x = child.gameObject.transform.localPosition.x+panelWidth;
                child.gameObject.transform.localPosition = tempPos;
            }
            else if(objName == "BtnBack")
            {
                Vector3 tempPos = child.gameObject.transform.localPosition;
                tempPos.x = child.gameObject.transform.localPosition.x+panelWidth;
                child.gameObject.transform.localPosition = tempPos;
            }
            else if(objName == "BtnNext")
            {
                Vector3 tempPos = child.gameObject.transform.localPosition;
                tempPos.x = child.gameObject.transform.localPosition.x-panelWidth;
                child.gameObject.transform.localPosition = tempPos;
            }
            else if(objName == "BtnHome")
            {
                Vector3 tempPos = child.gameObject.transform.localPosition;
                tempPos.x = child.gameObject.transform.localPosition.x-panelWidth;
                child.gameObject.transform.localPosition = tempPos;
            }
        }
    }
    
    public virtual void Update()
    {
    	if(Time.timeScale == 0)
        	return;
        // This order matters: reactToInput sets speed from the current drag before scrollButtons
        // uses it in the same frame.
        storeTouch();
        reactToInput();
        scrollButtons();
    }
    
     public virtual void scrollBtnsInDirection(string dirStr)
    {
        // The direction is sent as a string. Here 1 moves the pages right, showing the previous
        // one, and -1 moves them left.
        int dir = int.Parse(dirStr);
        
        float tempX = 0;
        // A step against a move that is still pending cancels the remaining distance instead of
        // adding to it.
        if((dir < 0 && distanceToMove > 0) || (dir > 0 && distanceToMove < 0))
        {
            distanceToMove = 0;
        }
        //find btn with smallest distance to startX and get its -(posX - startX)
        if(distanceToMove == 0)
        {
            float lowest = 0;
            int target = 0;
            int i = 0;
            for(i = 0; i < btns.length; i++)
            {
                GameObject go = btns[i] as GameObject;
                if(i == 0)
                {
                    lowest = Vector2.Distance(new Vector2(go.transform.position.x,0), new Vector2(startX,0));
                }
                else
                {
                    float dist = Vector2.Distance(new Vector2(go.transform.position.x,0), new Vector2(startX,0));
                    if(dist < lowest)
                    {
                        lowest = dist;
                        target = i;
                    }
                }
            }
            // tempX corrects for any page that sits off the rest position, so a step always ends
            // with a page exactly at startX.
            GameObject g = btns[target] as GameObject;
            tempX = -(g.transform.position.x - startX);
        }
        // With pages at rest and dir -1, this gives 0 + (1152 + spacing) * -1 + 0. With a spacing
        // of 0 that is -1152, and scrollButtons then moves the pages one full width left.
        distanceToMove = (int)(distanceToMove + (((btnWidth + spacing) * dir) + tempX));
        // Asks any component on this object that defines ResetPane to return its vertical pane to
        // the top when the page changes.
        gameObject.SendMessage("ResetPane", SendMessageOptions.DontRequireReceiver);
    }
    
    public virtual void collide(){
        // Arms reactToInput. Until something calls collide, drags are ignored.
        touchingOverScroller = true;
    }
    
    private void reactToInput()
    {
        // touchingOverScroller is set by collide, sent when a press begins over the scroller.
        if(!touchingOverScroller)
            return;
        // Exactly one finger counts as a touch. With two or more fingers, touched is false and the
        // mouse is not read, so the drag is treated as released.
        bool touched = Input.touchCount == 1;
        float touchX = -1;
        float touchY = -1;
        if(touched)
        {
            touchX = Input.touches[0].position.x;
            touchY = Input.touches[0].position.y;
        }
        
        //mouse only has 1 input, and we don't have to worry about medtodology not being fixed when more than 1 finger is put down while already swiping
        if(Input.touchCount == 0)
        {
            touched = Input.GetMouseButton(0);
            touchX = -1;
            touchY = -1;
            if(touched)
            {
                touchX = Input.mousePosition.x;
                touchY = Input.mousePosition.y;
            }
        }
        
        // Records where the press began, for the 10-pixel test that tells a drag from a tap.
        if(touchXStart == -1)
            touchXStart = touchX;
        
        // On release, all tracking resets and collide is needed again before the next drag is
        // followed. The scroller is switched off and back on only when the press was a tap rather
        // than a drag.
        if(!touched)
        {
            if(!scrolled)
                scroller.active = false;
            scrolled = false;
            
            changeX = 0;
            touchXStart = -1;
            touchXPrevious = -1;
            touchingOverScroller = false;
            scroller.active = true;
        }
        else
        {
            // While the scroller is inactive, drag movement is not turned into speed.
            if(!scroller.active)
                return;
            if(touchXPrevious < 0)
                touchXPrevious = touchX;
            // Eases toward three times the scaled movement since last frame. On a 768-high screen
            // a 30-pixel move targets 90, and from a changeX of 0 this frame gives 29.7.
            changeX = Mathf.Lerp(changeX, (touchX - touchXPrevious)/touchOffset * 3, 0.33f);
            if(changeX > 200)
                changeX = 200;
            else if(changeX < -200)
                changeX = -200;
            speed = changeX;
            if(!scrolled)
            {
	            // Compares the previous frame's position with the start, before touchXPrevious is
	            // updated below. Once the gap passes 10 pixels the press counts as a drag for
	            // good.
	            float distance = Vector3.Distance(new Vector2(touchXPrevious,0), new Vector2(touchXStart, 0));
	            if(distance > 10)
	                scrolled = true;
            }
            touchXPrevious = touchX;
        }
    }
    
    public virtual void scrollButtons()
    {
        int i;
        float approachSpeed = 1;//when speed is reaches this number, we stop scrolling
        float slowingDownMultiplier = (4 / (Time.deltaTime / 0.04f));//the lower this number the less it slows down
        float lowest = 0;
        // While a finger is down, speed is whatever reactToInput set this frame.
        if(touchingOverScroller)
        {}
        else if(Mathf.Abs(distanceToMove) > 150)//somtimes when we hit the bounds the speed go too fast
        {
            lowest = distanceToMove;
            if((lowest < approachSpeed && lowest > 0) || (lowest > -approachSpeed && lowest < 0) )
            {
                speed = lowest;
            }
            else
            {
                speed = lowest;
            }
            distanceToMove = (int)(distanceToMove - speed);
        }
        else
        {
            // With no large step pending, the page nearest startX becomes the target. speed is set
            // to the gap, so that page lands exactly on startX.
            int target = 0;
            for(i = 0; i < btns.length; i++)
            {
                GameObject go = btns[i] as GameObject;
                if(i == 0)
                {
                    lowest = Vector2.Distance(new Vector2(go.transform.position.x,0), new Vector2(startX,0));
                }
                else
                {
                    float dist = Vector2.Distance(new Vector2(go.transform.position.x,0), new Vector2(startX,0));
                    if(dist < lowest)
                    {
                        lowest = dist;
                        target = i;
                    }
                }
            }
            GameObject g = btns[target] as GameObject;
            
            lowest = -(g.transform.position.x - startX);
            if((lowest < approachSpeed && lowest > 0) || (lowest > -approachSpeed && lowest < 0) )
            {
                speed = lowest;
            }
            else
            {
                speed = lowest;
            }
            // Clears any remainder of 150 or less, so small leftovers give way to snapping.
            distanceToMove = 0;
        }
        
        // Only the lead page moves by speed. Every other page is then placed one stride from its
        // neighbour, which keeps the chain evenly spaced whatever drift has built up.
        if(speed != 0)
        {
	        GameObject first = null;
	        GameObject second = null;
	        GameObject temp = null;
	        i = 0;
	        if(speed < 0)
	        {
	            first = btns[0] as GameObject;
                
	            Vector3 tempPos = first.transform.position;
	            tempPos.x = first.transform.position.x+speed;
	            first.transform.position = tempPos;
	            
	            
	            
	            // Works from left to right, so each page takes its neighbour's position after that
	            // neighbour has already moved.
	            for(i = 1; i < btns.length; i++)//move relative to bnt in front of it
	            {
                    float distance;
	                second = btns[i] as GameObject;
	                temp = btns[i-1] as GameObject;
	                distance = temp.transform.position.x + btnWidth + spacing;
	                tempPos = second.transform.position;
	                tempPos.x = distance;
	                second.transform.position = tempPos;
	            }
	            //check if it comes into view, //last one + btn width + gap
	            if(first.transform.position.x <= -(btnWidth*2 + spacing) + startX)
	            {
                    float distance;
	                second = btns[btns.length-1] as GameObject;
	                distance = second.transform.position.x + btnWidth + spacing;
	                tempPos = first.transform.position;
	                tempPos.x = distance;
	                first.transform.position = tempPos;
	                
	                
	                // Reversing, popping and reversing again removes the first element. The push
	                // then puts that page at the end, keeping btns in left-to-right order.
	                btns.reverse();
	                btns.pop();
	                btns.reverse();
	                btns.push(first);
	            }
	        }
	        else if(speed > 0)
	        {
	            first = btns[btns.length-1] as GameObject;
	            
	            Vector3 tempPos = first.transform.position;
	            tempPos.x = first.transform.position.x+speed;
	            first.transform.position = tempPos;
	            
	            
	            // Works from right to left, placing each page one stride left of the page after
	            // it.
	            int no = btns.length-2;
	            for(i = no; i >= 0; i--)//move relative to bnt in front of it
	            {
                    float distance;
	                second = btns[i] as GameObject;
	                temp = btns[i+1] as GameObject;
	                distance = temp.transform.position.x - btnWidth - spacing;
	                tempPos = second.transform.position;
	                tempPos.x = distance;
	                second.transform.position = tempPos;
	            }
	            //check if it comes into view, //last one + btn width + gap
	            if(first.transform.position.x > ((btnWidth) * ((btns.length) - 1))+(spacing*2) + startX)
	            {
                    float distance;
	                second = btns[0] as GameObject;
	                distance = second.transform.position.x - btnWidth - spacing;
	                
	                tempPos = first.transform.position;
	                tempPos.x = distance;
	                first.transform.position = tempPos;
	                
	                // Pop removes the last element. Reversing, pushing and reversing again inserts
	                // it at the front.
	                btns.pop();
	                btns.reverse();
	                btns.push(first);
	                btns.reverse();
	            }
	        }
	    }
    }
    
    private void storeTouch()
    {
        // Keeps the latest single-finger or mouse position in touch. When nothing is pressed, the
        // previous value stays.
        bool mousePressed = Input.touchCount == 1;
        
        if(mousePressed)
        {
            touch = Input.GetTouch(0).position;
        }
        
        if(Input.touchCount == 0)
        {
            mousePressed = Input.GetMouseButton(0);
            if(mousePressed)
            {
                touch = Input.mousePosition;
            }
        }
    }
    
    public virtual void OnClick(string target)
    {
        // Once a section change has been made, later clicks are ignored.
        if(selected.Length!=0)
            return;
        GameObject btn = GameObject.Find(target);
        
        GameObject go = null;
        Transform child;
        foreach(object obj in btn.transform)
        {
            child = obj as Transform;
            if(child.gameObject.name == "Btn")
                go = child.gameObject;
        }
        // Without Global no section can be changed, so nothing happens.
        if (!global)
        {
            return;
        }
        while(true)
        {
            if(target=="BtnHome")
            {
                selected = target;
                globalScript.setSection( "Home");
            }
            break;
        }
    }
    
    public virtual void OnClickNavigation(string target)
    {
        // Navigation also stops once a section change has been chosen.
        if(selected.Length!=0)
            return;
        GameObject btn = GameObject.Find(target);
        
        GameObject go = null;
        Transform child;
        
        foreach(object obj in btn.transform)
        {
            child = obj as Transform;
            if(child.gameObject.name == "Btn")
                go = child.gameObject;
        }
        
        while(true)
        {
            // Back passes 1 and next passes -1, so the back button brings in the page on the left.
            if(target=="BtnBack")
            {
                scrollBtnsInDirection("1");
            }
            else if(target=="BtnNext")
            {
                scrollBtnsInDirection("-1");
            }
            break;
        }
        // The pressed button must have a child named Btn. That child is switched off after the
        // step so it does not stay pressed.
        go.SendMessage("SetState", "off", SendMessageOptions.DontRequireReceiver);
    }
}
