/*
 * Shows a floating label made of a child sprite and a child text mesh: it drifts upward from the
 * start, begins fading after a one-second delay, keeps the text's alpha equal to the sprite's, and
 * destroys itself once the sprite is fully transparent.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Bonus : MonoBehaviour
{
    private GameObject sprite;
    private GameObject text;
    private bool canFade;

    public virtual void Awake ()
    {
        // initialization
        foreach(Transform child in transform)
        {
            // Only children named exactly "Sprite" and "Text" are kept; Update and SetText read
            // both, so each must be present.
            switch(child.gameObject.name)
            {
                case "Sprite":
                    sprite = child.gameObject;
                    break;
                case "Text":
                    text = child.gameObject;
                    break;
            }
        }
        StartCoroutine(Init());
    }

    public virtual System.Collections.IEnumerator Init ()
    {
        yield return new WaitForSeconds(1);
        canFade = true;
    }

    public virtual void Update ()
    {
        // move up slowly
        Vector3 position = transform.position;
        position.y = transform.position.y + Time.deltaTime*50;
        transform.position = position;

        // fade out
        if(!canFade)
            return;

        Color spriteColor = sprite.renderer.material.color;
        // Alpha drops by one per second, so a fully opaque sprite vanishes about one second after
        // fading begins.
        spriteColor.a = Mathf.MoveTowards(sprite.renderer.material.color.a, 0, Time.deltaTime);
        sprite.renderer.material.color = spriteColor;
        var alpha = sprite.renderer.material.color.a;
        Color textColor = text.renderer.material.color;
        textColor.a = alpha;
        text.renderer.material.color = textColor;

        if(sprite.renderer.material.color.a <= 0)
            Destroy(gameObject);
    }

    public virtual void SetText (string value)
    {
        TextMesh tmesh = (TextMesh) text.GetComponent(typeof(TextMesh));
        tmesh.text = value;
    }
}
