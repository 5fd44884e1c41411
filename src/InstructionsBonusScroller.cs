/*
 * Scrolls a tall pane vertically by dragging, within bounds and with a rubber-band pull past
 * either end. Awake finds Global by tag, a SingleTouch component and a camera named Camera2 under
 * an Instructions parent. InitScroll starts a drag. While the drag lasts, CalculateScroll turns
 * finger or mouse movement into a target y, nextY. Scroll eases the pane toward nextY every frame,
 * and on release nextY is clamped back inside the bounds. ResetPane returns the pane and the
 * target to the top.
 */
using UnityEngine;

[System.Serializable]
public class InstructionsBonusScroller : MonoBehaviour
{
    //View - start
    private GameObject global;
    private Global globalScript;
    
    //controller
    private SingleTouch singleTouch;
    
    private GameObject top;
    private GameObject bottom;
    
    private Camera cam;
    private GameObject pane;
    private Vector3 startTouchPosition = new Vector3(0,0,0.0f);
    
    
    private bool scrolling = false;
    /// <summary>
    /// The top bound is 10000 and the bottom bound is set to 950 below that in Start, so the pane
    /// can travel 950 units.
    /// </summary>
    private int scrollBoundTopBase = 10000;
    private int scrollBoundTop;
    private int scrollBoundBottom;
    private float scrollSpeed = 0.0f;
    private Vector3 scrollPosition = new Vector3(0,0,0);
    private float nextY;
    private float touchYPrevious = -1;
    /// <summary>
    /// Pixels per 768-pixel reference height, used to make drag distance independent of screen
    /// resolution.
    /// </summary>
    private float touchOffset;
    
    public virtual void Awake()
    {
        global = GameObject.FindWithTag("Global");
        if (global)
        {
            globalScript = global.GetComponent(typeof(Global)) as Global;
        }
        singleTouch = GetComponent(typeof(SingleTouch)) as SingleTouch;
        SetCameras();
        touchOffset = Screen.height / 768.0f;
    }
    
    public virtual void Start()
    {
        scrollBoundTop = scrollBoundTopBase;
        scrollBoundBottom = scrollBoundTopBase + (950);
        
        pane = GameObject.Find("Pane");
        ResetPane();
    }
    
    public virtual void Update()
    {
        CalculateScroll();
        Scroll();
        
    }
    
    public virtual void ResetPane()
    {
        // Sets the target and the pane's local y to the top bound, so a page change in the
        // horizontal carousel starts each page at its top.
        scrollPosition = new Vector3(0,scrollBoundTop,0);
        nextY = scrollBoundTopBase;
        
        Vector3 tempPos = pane.transform.localPosition;
        tempPos.y = scrollBoundTopBase;
        pane.transform.localPosition = tempPos;
    }
    
    public virtual void InitScroll()
    {
        // Converts the touch point to world space at the pane's depth. scrolling becomes true only
        // here, so dragging needs InitScroll first, and cam must have been found.
        Vector3 vec = cam.WorldToScreenPoint(pane.transform.position);
        Vector3 singleTouchScreenPosition = new Vector3(singleTouch.GetPosition().x, singleTouch.GetPosition().y, vec.z);
        Vector3 touchWorldPosition = cam.ScreenToWorldPoint(singleTouchScreenPosition);
        touchWorldPosition *= scrollSpeed;
        
        startTouchPosition = pane.transform.position - touchWorldPosition;
        scrolling = true;
    }
    
    private void CalculateScroll()
    {
        if(!scrolling)
        	return;
        
        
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
        
        
        // On release, a target past either bound is pulled back inside it. Scroll then eases the
        // pane there.
        if(!touched)
        {
            touchYPrevious = -1;
            scrolling = false;
            
            if(nextY < scrollBoundTop)
                nextY = scrollBoundTop;
            if(nextY > scrollBoundBottom)
                nextY = scrollBoundBottom;
        }
        else
        {
            if(touchYPrevious < 0)
                touchYPrevious = touchY;
            
            // The drag is scaled to the reference height and multiplied by 2.25. A 40-pixel move
            // on a 768-high screen shifts nextY by 90.
            float changeY = (touchY - touchYPrevious)/touchOffset;
            changeY *= 2.25f;
            
            float distance = 0;
            // Past a bound, movement further out is damped by 1 - overshoot / 400. At 200 beyond
            // the top, a change of -10 becomes -5, and at 400 or more beyond, movement stops.
            if(nextY < scrollBoundTop && changeY < 0)
            {
                distance = Vector2.Distance(new Vector2(0,nextY), new Vector2(0,scrollBoundTop));
            }
            if(nextY > scrollBoundBottom && changeY > 0)
            {
                distance = Vector2.Distance(new Vector2(0,nextY), new Vector2(0,scrollBoundBottom));
            }
            if(distance != 0)
            {
                float percent = 1 - (distance/400);
                if(percent < 0)
                    percent = 0;
                changeY *= percent;
            }
            
            nextY += changeY;
            touchYPrevious = touchY;
        }
    }
    
    private void Scroll()
    {
        if(scrolling)
        {
            // Each frame closes Time.deltaTime * 5 of the remaining gap. At 60 frames per second
            // that is about 8 percent, and the same easing runs whether or not a drag is active.
            float nextYLerped = Mathf.Lerp(pane.transform.position.y, nextY, Time.deltaTime*5.0f);
            Vector3 newVec = pane.transform.position;
            newVec.y = nextYLerped;
            pane.transform.position = newVec;
        }
        else
        {
            float nextYLerped = Mathf.Lerp(pane.transform.position.y, nextY, Time.deltaTime*5.0f);
            Vector3 newVec = pane.transform.position;
            newVec.y = nextYLerped;
            pane.transform.position = newVec;
        }
    }
    
    /// <summary>
    /// If several cameras match, the last one found is kept. If none match, cam stays null.
    /// </summary>
    public virtual void SetCameras()
    {
        Camera[] cams = Camera.allCameras;
        for(int i = 0; i < cams.Length; i++)
        {
            Camera c = cams[i];
            // The camera must be named Camera2 under an Instructions parent.
            if(c.transform.parent && c.transform.parent.gameObject.name == "Instructions" && c.name == "Camera2")
                cam = c;
        }
    }
}
