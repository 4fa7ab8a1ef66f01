/*
 * While live, makes a trigger vaporize any frog entering it and play this object's AudioSource if
 * there is one.
 */
using System;
using UnityEngine;


#pragma warning disable 108

[Serializable()]
public class fjDeathTrigger : MonoBehaviour
{
    public bool isLive = true;
    public virtual void OnTriggerEnter(Collider other)
    {
        if (!isLive)
            return;
        if (fjScan.IsFrog(other.gameObject))
        {
            fjFrogData fd = fjScan.GetFrogData(other.gameObject);
            // Entries by a frog that has already been killed do nothing.
            if (!fd.HasBeenKilled())
            {
                StartCoroutine_Auto(fd.Vaperize());
                AudioSource source = gameObject.GetComponent(typeof(AudioSource)) as AudioSource;
                if (source != null)
                    source.Play();
            }
        }
    }
}
