/*
 * Plays a splash logo. Start runs AnimateLogo, which turns the logo on and off through SetState
 * messages in step with two shot sounds, then loads the Plow scene. On iPhone the sequence is on
 * with shot 1, off after 0.25 s, on with shot 2 after another 0.25 s, and the load after 0.75 s,
 * for about 1.25 s in all. Other platforms add a 0.25 s off step at the start, for about 1.5 s.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class SyteNia : MonoBehaviour
{
    private AudioManager audioManager;
     
    private GameObject logo;
    private GameObject sfxShoot1;
    private GameObject sfxShoot2;
     
    public virtual void Awake () {
        audioManager = GetComponent(typeof(AudioManager)) as AudioManager;
        
        logo = GameObject.Find("SyteNiaLogo");
        sfxShoot1 = GameObject.Find("SfxShoot1");
        sfxShoot2 = GameObject.Find("SfxShoot2");
    }

    public virtual void Start () {
        StartCoroutine( AnimateLogo() );
    }


    private IEnumerator AnimateLogo(){

      // The iPhone branch starts with the logo already lit and skips the first off step used on
      // other platforms.
      if(Application.platform == RuntimePlatform.IPhonePlayer)
      {
         sfxShoot1.audio.Play();

         logo.SendMessage("SetState", "on", SendMessageOptions.DontRequireReceiver);

         yield return new WaitForSeconds(0.25f);
            
         logo.SendMessage("SetState", "off", SendMessageOptions.DontRequireReceiver);
            
         yield return new WaitForSeconds(0.25f);
            
         sfxShoot2.audio.Play();

         logo.SendMessage("SetState", "on", SendMessageOptions.DontRequireReceiver);

         yield return new WaitForSeconds(0.75f);
            
         Application.LoadLevel("Plow");
      }
      else
      {

         logo.SendMessage("SetState", "off", SendMessageOptions.DontRequireReceiver);

         yield return new WaitForSeconds(0.25f);
      
         sfxShoot1.audio.Play();

         logo.SendMessage("SetState", "on", SendMessageOptions.DontRequireReceiver);

         yield return new WaitForSeconds(0.25f);
            
         logo.SendMessage("SetState", "off", SendMessageOptions.DontRequireReceiver);
            
         yield return new WaitForSeconds(0.25f);
            
         sfxShoot2.audio.Play();

         logo.SendMessage("SetState", "on", SendMessageOptions.DontRequireReceiver);

         yield return new WaitForSeconds(0.75f);
            
         Application.LoadLevel("Plow");
        }
    }
}
