/*
 * A puff of exhaust that spawns at a random 50 to 99 percent of its prefab size, creeps along z
 * each physics step, and after one second fades out and destroys itself.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Exhaust : MonoBehaviour
{
    private bool canFade;

    public virtual void Awake ()
    {
        // Integer Random.Range excludes 100; one factor scales both width and height, so
        // proportions are kept.
        var randPercent = Random.Range(50, 100);
        var newWidth = transform.localScale.x * ((float)randPercent/100);
        Vector3 scale = transform.localScale;
        scale.x = newWidth;
        transform.localScale = scale;
        var newHeight = transform.localScale.y * ((float)randPercent/100);
        scale = transform.localScale;
        scale.y = newHeight;
        transform.localScale = scale;
    }

    public virtual void Start ()
    {
        StartCoroutine(init());
    }

    public virtual void FixedUpdate ()
    {
        if(Time.timeScale == 0)
            return;

        Vector3 position = transform.position;
        position.z = transform.position.z + 0.0001f;
        transform.position = position;

        if(!canFade)
            return;

        Color color = renderer.material.color;
        // In FixedUpdate Time.deltaTime is the fixed step, so alpha falls 2 per second and full
        // opacity is gone in half a second.
        color.a = Mathf.MoveTowards(renderer.material.color.a, 0, Time.deltaTime*2);
        renderer.material.color = color;

        if(renderer.material.color.a <= 0)
            Destroy(gameObject);
    }

    private IEnumerator init ()
    {
        yield return new WaitForSeconds(1);
        canFade = true;
    }
}
