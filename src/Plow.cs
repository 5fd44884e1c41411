/*
 * Plays a logo intro. Awake shrinks PlowLogo to zero scale, and Init waits 0.5 s before Update
 * starts growing it. Update keeps y equal to x and adds 10 per second, so the logo reaches full
 * size in about 0.1 s. At full size the scale is clamped to 1, a shot sound plays, and Complete
 * loads the Title scene 1.75 s later.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Plow : MonoBehaviour
{
    private AudioManager audioManager;
     
    private GameObject logo;
    private GameObject sfxShoot;
     
    private   bool started;

    private   bool complete;

    public virtual void Awake () {
        audioManager = GetComponent(typeof(AudioManager)) as AudioManager;
        
        logo = GameObject.Find("PlowLogo");
        sfxShoot = GameObject.Find("SfxShoot");
        
        Vector3 scale = logo.transform.localScale;
        scale.x = 0;
        logo.transform.localScale = scale;
        
        scale = logo.transform.localScale;
        // y copies x, so both axes start at 0 and stay equal while the logo grows.
        scale.y = logo.transform.localScale.x;
        logo.transform.localScale = scale;
        
    }

    public virtual void Start () {
        StartCoroutine( Init() );
    }

    public virtual IEnumerator Init(){
        yield return new WaitForSeconds(0.5f);
        started = true;
    }

    public virtual void Update () {
        if(!started)
        {
            return;
        }
        
        if(complete)
        {
            return;
        }
        
        Vector3 scale = logo.transform.localScale;
        scale.x = logo.transform.localScale.x + Time.deltaTime * 10;
        logo.transform.localScale = scale;
        
        scale = logo.transform.localScale;
        scale.y = logo.transform.localScale.x;
        logo.transform.localScale = scale;
        
        if(logo.transform.localScale.x >= 1)
        {
            scale = logo.transform.localScale;
            scale.x = 1;
            logo.transform.localScale = scale;
            
            scale = logo.transform.localScale;
            scale.y = logo.transform.localScale.x;
            logo.transform.localScale = scale;
            
            sfxShoot.audio.Play();
                
                //--- Send Message that the logo animation is complete ---//
            StartCoroutine( Complete() );
        }

    }

    private IEnumerator Complete(){
        // Set before the wait, so later frames return early in Update and the sound and scene load
        // happen only once.
        complete = true;
        
        yield return new WaitForSeconds(1.75f);
        
        Application.LoadLevel("Title");
    }
}
