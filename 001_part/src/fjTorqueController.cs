/*
 * Rolls a rigidbody ball from the seated player's stick, relative to the follow camera.
 * ActivatePlayerControl records the player and the camera, and Update then feeds SendInput every
 * frame until the controls are deactivated. Stick input becomes both a rolling torque and a push
 * force, with an optional jump.
 */
using System;
using System.Collections;
using Boo.Lang.Runtime;
using UnityEngine;

#pragma warning disable 436

[Serializable]
public class fjTorqueController : MonoBehaviour {
    public Rigidbody ball;
    public bool isControlled = false;
    protected fjFollowCamera followCamera;
    public int playerNum = 1;
    public float torqueForce = 1f;
    public float moveForce = 1f;
    public bool restrictY = true;
    public bool useJumpForce;
    public float jumpForce = 1f;
    protected bool isWaiting = false;

    public virtual void Update() {
        if (isControlled) {
            SendInput();
        }
    }

    /// <summary>
    /// _data must hold "frog", whose follow camera has to be stored before SendInput runs.
    /// </summary>
    public virtual void ActivatePlayerControl(Hashtable _data) {
        Debug.Log("Activate car controls");
        var hostFrog = _data["frog"] as fjFrogData;
        var hostPlacement = _data["placement"] as fjFrogPlacement;
        this.isControlled = true;
        playerNum = hostFrog.playerNum;
        followCamera = hostFrog.GetFollowCamera();
    }

    public virtual void DeactivatePlayerControl(Hashtable _data) {
        var frogData = _data["frog"] as fjFrogData;
        var hostPlacement = _data["placement"] as fjFrogPlacement;
        StartCoroutine(hostPlacement.ReleaseHold());
        DeactivateControls();
    }

    public virtual void DeactivateControls() {
        isControlled = false;
    }

    public virtual void SendInput() {
        float leftH = 0;
        float leftV = 0;
        float rightH = 0;
        float rightV = 0;
        float leftT = 0;
        float rightT = 0;
        leftH = fjButtonControls.GetInstance().GetAxis(playerNum, fjPlayAxis.LeftH);
        leftV = fjButtonControls.GetInstance().GetAxis(playerNum, fjPlayAxis.LeftV);
        rightH = fjButtonControls.GetInstance().GetAxis(playerNum, fjPlayAxis.RightH);
        rightV = fjButtonControls.GetInstance().GetAxis(playerNum, fjPlayAxis.RightV);
        rightT = -fjButtonControls.GetInstance().GetAxis(playerNum, fjPlayAxis.RightTrigger);
        leftT = fjButtonControls.GetInstance().GetAxis(playerNum, fjPlayAxis.LeftTrigger);
        var jump = fjButtonControls.GetInstance().GetAction1Down(playerNum);
        var tr = followCamera.transform;
        // restrictY flattens the camera's forward onto the ground: (0.6, 0.8, 0) becomes (0.6, 0,
        // 0), normalized to (1, 0, 0).
        var forward = (!restrictY) ? tr.forward : Vector3.Scale(tr.forward, new Vector3(1, 0, 1)).normalized;
        var dir = leftV * forward + leftH * tr.right;
        // The magnitude is kept before normalizing so stick deflection scales the strength; a full
        // diagonal gives about 1.41 when forward and right are perpendicular, and no input makes
        // both forces zero.
        var mag = dir.magnitude;
        dir = dir.normalized;
        // The negated cross with up is the axis that rolls the ball toward dir: dir = +z gives a
        // cross of -x, so the torque is about +x.
        var cp = Vector3.Cross(dir, new Vector3(0, 1, 0));
        if (torqueForce > 0)
            ball.AddTorque(-cp * mag * torqueForce * 100);
        if (moveForce > 0)
            ball.AddForce(dir * mag * moveForce * 10);
        if (useJumpForce) {
            // On the frame action 1 is pressed, this passes jumpForce × 1000, 0.3 and the up axis
            // to the physics toolbox at the ball's centre of mass.
            if (jump) {
                Debug.Log("Start Adding force ");
                StartCoroutine(fjPhysicsToolBox.GetInstance().StartAddingForcePosition(ball, jumpForce * 1000f, 0.3f, new Vector3(0, 1, 0),
                    ball.worldCenterOfMass));
            }
        }
    }

    public virtual void Main() {
    }
}
