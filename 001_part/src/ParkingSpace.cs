/*
 * Unity component whose only state is a public, serializable isOccupied flag.
 */
using System;
using UnityEngine;

[Serializable]
public class ParkingSpace : MonoBehaviour
{
    public bool isOccupied;

    public ParkingSpace()
    {
    }
}
