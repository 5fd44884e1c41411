/*
 * Clears the previous section and starts loading the next one. Awake finds Global, destroys any
 * object tagged Section, collects garbage and unloads unused assets. Update then waits over 0.25
 * seconds of real time and starts Global's loadSection coroutine exactly once.
 */
using System;
using UnityEngine;

[Serializable]
public class LoadingScreen : MonoBehaviour
{
    private GameObject global;
    private Global globalScript;
    private float startTime;
    private bool started;
    private bool finished;

    public virtual void Awake()
    {
        this.global = GameObject.Find("Global");
        if (this.global == null)
            return;
        this.globalScript = (Global) this.global.GetComponent(typeof (Global));
        GameObject section = GameObject.FindWithTag("Section");
        if (section != null)
            Destroy(section);
        GC.Collect();
        Resources.UnloadUnusedAssets();
        this.startTime = Time.realtimeSinceStartup;
        this.started = true;
    }

    public virtual void Update()
    {
        // realtimeSinceStartup ignores timeScale, so the delay still elapses when the game is
        // paused.
        if (!this.started || this.finished || (double) Time.realtimeSinceStartup - (double) this.startTime <= 0.25)
            return;
        this.finished = true;
        this.globalScript.StartCoroutine(this.globalScript.loadSection());
    }
}
