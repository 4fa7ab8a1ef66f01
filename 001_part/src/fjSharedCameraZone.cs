/*
 * Declares a component with a serialized fjAmazingFrogCamera field and Start, OnTriggerEnter and
 * Update callbacks whose bodies do nothing.
 */
using UnityEngine;
using Boo.Lang;
using UnityScript.Lang;
using System;
using System.Runtime.CompilerServices;

[Serializable]
public class fjSharedCameraZone : MonoBehaviour
{
    public fjAmazingFrogCamera afCam;

    public fjSharedCameraZone()
    {
    }

    public virtual void Start()
    {
    }

    public virtual void OnTriggerEnter(Collider other)
    {
    }

    public virtual void Update()
    {
    }

    public virtual void Main()
    {
    }
}
