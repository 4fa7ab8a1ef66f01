/*
 * Hides a renderer at Start and shows it later on a timer. With useInitial it appears once
 * initialDelay seconds have passed and then stays. Otherwise it alternates, shown and hidden for
 * nointeractionDelay seconds each, and checkTime marks each switch.
 */
using System;
using UnityEngine;

[Serializable]
public class fjDelayShowRender : MonoBehaviour
{
    public Renderer rend;

    public float initialDelay;

    public bool useInitial;

    public float nointeractionDelay;

    public float checkTime;

    public fjDelayShowRender()
    {
        this.initialDelay = 20f;
        this.nointeractionDelay = 20f;
    }

    public virtual void Start()
    {
        this.rend.enabled = false;
        this.checkTime = Time.time;
    }

    public virtual void Update()
    {
        if (!this.rend.enabled)
        {
            if (this.useInitial)
            {
                // The negated <= means the delay must be strictly exceeded; with 20 the renderer
                // shows on the first frame after 20 s.
                if (!(Time.time - this.checkTime <= this.initialDelay))
                    this.rend.enabled = true;
            }
            else if (!(Time.time - this.checkTime <= this.nointeractionDelay))
            {
                this.rend.enabled = true;
                this.checkTime = Time.time;
            }
        }
        else if (!this.useInitial && !(Time.time - this.checkTime <= this.nointeractionDelay))
        {
            this.rend.enabled = false;
            this.checkTime = Time.time;
        }
    }

    public virtual void Main()
    {
    }
}
