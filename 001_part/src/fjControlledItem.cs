/*
 * Holds an ActivateWeapon method that accepts frog data and does nothing.
 */
using System;
using UnityEngine;


#pragma warning disable 108

[Serializable()]
public class fjControlledItem : MonoBehaviour
{
    public virtual void ActivateWeapon(fjFrogData fd)
    {
    }
}
