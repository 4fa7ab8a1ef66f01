/*
 * Runs one player's networked ship. While the ship is controlled and in flight, it counts down a
 * 120-second round, shows the time and the beta and gamma kill counts read from PlayerPrefs, and
 * maps controller axes into ship.input each frame. Once the ship leaves flight, it detaches the
 * follow-camera anchor and shows a game-over panel that drifts back from the wreck. Two seconds
 * after ship.deathTime it sends the CrashShip RPC, which runs HitExplosion to free the seats,
 * reset the host frog, spawn debris and destroy the networked object. OnSerializeNetworkView sets
 * which peer drives input: the writing peer enables Update, and reading peers only mirror the
 * received pose.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using UnityEngine;

#pragma warning disable 436

[Serializable]
public class fjSpaceShipController : MonoBehaviour {
    public fjSpaceShipControl ship;
    public bool isControlled = false;
    protected fjFrogPlacement hostPlacement;
    public int playerNum = 1;
    protected bool exploded = false;
    public GameObject ExplodedShip;
    public UnityEngine.Transform ExplosionPos;
    public UnityEngine.Transform followTrans;
    public bool inputDeactivated = true;
    public fjFrogData hostFrog;
    public fjFrogPlacement frogSeat;
    protected bool released = false;
    protected float releaseTime;
    protected Vector3 releasePos;
    protected Vector3 releaseVector;
    public GameObject gameOverInterface;
    protected int destroyedBeta = 0;
    protected int destroyedGamma = 0;
    public TextMesh betaText;
    public TextMesh gammaText;
    public float startTime;
    public TextMesh timeRemaining;
    protected string timeDisplay = string.Empty;
    /// <summary>
    /// Both start at -1, below any stored count, so the first flying frame always writes both
    /// labels.
    /// </summary>
    protected int displayGd = -1;
    protected int displayBd = -1;
    protected bool isExploded = false;
    protected bool isWaiting = false;

    public virtual void Update() {
        // OnSerializeNetworkView clears this on the peer writing the stream and sets it on reading
        // peers, so remote copies skip all input and timing here.
        if (inputDeactivated) {
            return;
        }

        if (isExploded) {
            return;
        }

        if (isControlled) {
            if (!ship.inFlight) {
                ReleaseShip();
                float t;
                // The camera anchor backs away along releaseVector at 5 units per second and stops
                // after one second; for example, 0.4 s after release t = 2, so it sits 2 units
                // behind releasePos.
                if (released) {
                    t = (Time.time - releaseTime) * 5f;
                    t = t <= 5 ? t : 5;
                    followTrans.position = releasePos + releaseVector * t;
                    followTrans.LookAt(ship.transform.position, followTrans.up);
                }

                var shipT = Time.time - ship.deathTime;

                // Two seconds after ship.deathTime the crash is broadcast, and this repeats each
                // frame until HitExplosion sets isExploded and the early return above stops it.
                if (shipT > 2) {
                    NetworkViewID viewID = Network.AllocateViewID();
                    networkView.RPC("CrashShip", RPCMode.All, viewID);
                }
            }
            else {
                float dT = Time.time - startTime;
                // The round is fixed at 120 seconds from the time ActivatePlayerControl stored; at
                // zero the clock clamps and ship.TimeOut is called on every frame the ship stays
                // in flight.
                float tr = 120 - dT;
                if (tr <= 0) {
                    tr = 0;
                    ship.TimeOut();
                }

                string newTime = SexToTimeText(tr);
                // The label is reassigned only when the formatted string changes, roughly once per
                // second.
                if (timeDisplay != newTime) {
                    timeRemaining.text = newTime;
                    timeDisplay = newTime;
                }

                // The counts live in PlayerPrefs, which ActivatePlayerControl resets to 0, so they
                // are read back each frame and only pushed to the labels when they differ.
                int betaCount = PlayerPrefs.GetInt("betaDestroyed", 0);
                int gammaCount = PlayerPrefs.GetInt("gammaDestroyed", 0);
                if (displayBd != betaCount) {
                    displayBd = betaCount;
                    betaText.text = RuntimeServices.op_Addition("BETA DESTROYED : ", displayBd);
                }

                if (displayGd != gammaCount) {
                    displayGd = gammaCount;
                    gammaText.text = RuntimeServices.op_Addition("GAMMA DESTROYED : ", displayGd);
                }

                SendInput();
            }
        }
    }

    /// <summary>
    /// Minutes, then zero-padded seconds: tr = 75.4 gives Floor(75.4 / 60) = 1 and Floor(75.4) % 60
    /// = 15, so "1:15"; tr = 0 gives "0:00".
    /// </summary>
    public virtual string SexToTimeText(float tr) {
        return string.Format("{0:#0}:{1:00}", Mathf.Floor(tr / 60), Mathf.Floor(tr) % 60);
    }

    [RPC]
    public virtual IEnumerator CrashShip(NetworkViewID viewID) {
        yield return StartCoroutine(HitExplosion());
    }

    public virtual void ReleaseShip() {
        // After the first call this returns at once, so the game-over panel is spawned a single
        // time.
        if (released) {
            return;
        }

        // Moves the anchor up to this object's parent so it no longer follows this transform; the
        // panel is parented to it and moves with it.
        followTrans.parent = transform.parent;
        var go =
            (GameObject) Instantiate(this.gameOverInterface, followTrans.position, followTrans.rotation);
        var gom = go.GetComponent<fjGameOverDisplay>();
        gom.title.DrawText(PlayerPrefs.GetString("CauseOfDeath", "You Crashed"));
        gom.totalBeta.text = RuntimeServices.op_Addition(string.Empty, PlayerPrefs.GetInt("betaDestroyed", 0));
        gom.totalGamma.text = RuntimeServices.op_Addition(string.Empty, PlayerPrefs.GetInt("gammaDestroyed", 0));
        go.transform.parent = followTrans;
        // The drift direction and start point are snapshotted here, and Update interpolates from
        // them.
        releaseVector = -followTrans.forward;
        releasePos = followTrans.position;
        releaseTime = Time.time;
        released = true;
        // The anchor, and the panel under it, are removed ten seconds after release.
        Destroy(followTrans.gameObject, 10);
    }

    public virtual void CrashShip() {
    }

    /// <summary>
    /// Expects _data to hold "frog" (fjFrogData) and "placement"; a missing frog makes the
    /// playerNum read throw. Starts the round clock, zeroes both kill counters and points the
    /// frog's follow camera at followTrans.
    /// </summary>
    public virtual void ActivatePlayerControl(Hashtable _data) {
        startTime = Time.time;
        Debug.Log("Activate car controls");
        this.hostFrog = _data["frog"] as fjFrogData;
        this.hostPlacement = _data["placement"] as fjFrogPlacement;
        this.isControlled = true;
        this.playerNum = hostFrog.playerNum;
        this.ship.inFlight = true;
        ship.StartControlled();
        PlayerPrefs.SetInt("betaDestroyed", 0);
        PlayerPrefs.SetInt("gammaDestroyed", 0);
        var fc = hostFrog.GetFollowCamera();
        fc.SetCameraToTrans(followTrans);
        hostFrog.ActivateCamera();
    }

    public virtual void DeactivatePlayerControl(Hashtable _data) {
        var frogData = _data["frog"] as fjFrogData;
        this.hostPlacement = _data["placement"] as fjFrogPlacement;
        StartCoroutine(hostPlacement.ReleaseHold());
        Debug.Log("deactivate called");
        DeactivateControls();
    }

    public virtual void DeactivateControls() {
        isControlled = false;
    }

    public virtual void HitByBullet() {
        Debug.Log("hitbybullet fjShip");
    }

    public virtual IEnumerator HitExplosion() {
        // This guard makes repeated CrashShip calls do nothing after the first.
        if (isExploded) yield break;
        isExploded = true;
        // Position and velocity are captured before the ship is torn down, so the debris and the
        // blast use the pre-crash values.
        Vector3 expPos = ExplosionPos.position;
        var placements = gameObject.GetComponentsInChildren<fjFrogPlacement>();
        // Frees every seat found under this ship.
        foreach (var t in placements) {
            StartCoroutine(t.ReleaseHold());
        }

        if (hostFrog) {
            hostFrog.playerNum = playerNum;
            hostFrog.AwaitReset();
        }

        DeactivateControls();
        var vel = ship.gameObject.rigidbody.velocity;
        if (hostFrog)
            hostFrog.GetRagdoll().SetVelocity(vel);
        // Waits until the end of the frame before spawning debris and destroying the networked
        // object.
        yield return new WaitForEndOfFrame();
        GameObject expCar = null;
        if (ExplodedShip != null) {
            Debug.Log("add exploded ship");
            expCar = (GameObject) Instantiate(ExplodedShip, ship.transform.position, ship.transform.rotation);
        }

        // DestroyNetwork goes to this object and its children; then buffered RPCs for this view
        // are dropped before the object is destroyed across the network.
        BroadcastMessage("DestroyNetwork");
        Network.RemoveRPCs(((NetworkView) GetComponent(typeof(NetworkView))).viewID);
        Network.Destroy(((NetworkView) GetComponent(typeof(NetworkView))).viewID);
        if (expCar != null) {
            var rbs = expCar.GetComponentsInChildren<Rigidbody>();
            // Each debris rigidbody inherits the ship's last velocity.
            foreach (var rb in rbs) {
                rb.velocity = vel;
            }
        }

        fjPhysicsToolBox.GetInstance().PointExplosion(expPos, 0, 10, 150, 0.4f, 0.1f);
    }

    public virtual void SendInput() {
        float leftH = 0;
        float leftV = 0;
        float rightH = 0;
        float rightV = 0;
        float leftT = 0;
        float rightT = 0;
        leftH = fjButtonControls.GetInstance().GetAxis(playerNum, fjPlayAxis.LeftH);
        leftV = -fjButtonControls.GetInstance().GetAxis(playerNum, fjPlayAxis.LeftV);
        rightH = fjButtonControls.GetInstance().GetAxis(playerNum, fjPlayAxis.RightH);
        rightV = fjButtonControls.GetInstance().GetAxis(playerNum, fjPlayAxis.RightV);
        rightT = -fjButtonControls.GetInstance().GetAxis(playerNum, fjPlayAxis.RightTrigger);
        leftT = fjButtonControls.GetInstance().GetAxis(playerNum, fjPlayAxis.LeftTrigger);
        bool fire = fjButtonControls.GetInstance().GetAction1(playerNum);
        // acc and dec each end up in 0..1: the left trigger drives acc, and the negated right
        // trigger is clamped to -1..0 and then flipped.
        float yaw = Mathf.Clamp(leftH, -1, 1);
        float acc = Mathf.Clamp(leftT, 0, 1);
        float dec = -1 * Mathf.Clamp(rightT, -1, 0);
        // On the main keyboard the vertical axis replaces the triggers: leftV = 0.6 gives acc 0.6
        // and dec 0, while leftV = -0.6 gives acc 0, dec 0.6 and acceleration -0.6.
        if (fjButtonControls.GetInstance().IsMainKeyboard(playerNum)) {
            acc = Mathf.Clamp(leftV, 0, 1);
            dec = -1 * Mathf.Clamp(leftV, -1, 0);
        }


        // leftBumper follows the raw right trigger and rightBumper the raw left trigger, each once
        // it passes 0.1.
        ship.input.leftBumper = (fjButtonControls.GetInstance().GetAxis(playerNum, fjPlayAxis.RightTrigger) > 0.1f) ? true : false;

        ship.input.rightBumper = (fjButtonControls.GetInstance().GetAxis(playerNum, fjPlayAxis.LeftTrigger) > 0.1f) ? true : false;

        ship.input.roll = -rightH;

        // Holding the left bumper button cancels roll.
        if (fjButtonControls.GetInstance().LeftBumper(playerNum)) {
            ship.input.roll = 0;
        }

        ship.input.pitch = -leftV;
        ship.input.yaw = leftH;
        ship.input.acceleration = acc - dec;
    }

    public virtual void OnSerializeNetworkView(BitStream stream, NetworkMessageInfo info) {
        Vector3 pos = default(Vector3);
        Quaternion rot = default(Quaternion);
        // Both branches serialize position then rotation, and that order must stay matched between
        // them.
        if (stream.isWriting) {
            inputDeactivated = false;
            pos = ship.myBody.position;
            rot = ship.myBody.rotation;
            Debug.Log("is writing to stream");
            stream.Serialize(ref pos);
            stream.Serialize(ref rot);
        }
        else {
            inputDeactivated = true;
            stream.Serialize(ref pos);
            stream.Serialize(ref rot);
            ship.SetNetworklocation(pos, rot);
        }
    }

    public virtual void Main() {
    }
}
