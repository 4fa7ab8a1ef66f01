/*
 * Acts as a seat-triggered switch that spawns frogs through spawner and then waits for the seated
 * player to press the action-4 button before freeing the seat. Which spawn runs depends on spawnId
 * and on what the host frog holds, and the on and off renderers show whether the switch is active.
 */
using System;
using Boo.Lang.Runtime;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

#pragma warning disable 436

[Serializable]
public class fjStandSwitch : MonoBehaviour {
    public Renderer offRenderer;
    public Renderer onRenderer;
    public fjCharacterEditor characterEditor;
    public bool isControlled = false;
    public int playerNum = 1;
    public int spawnId;
    public fjFrogSpawner spawner;
    protected bool isWaiting;

    public virtual void PerformAction() {
    }

    /// <summary>
    /// Starts in the off look, and ActivatePlayerControl flips it on.
    /// </summary>
    public virtual void Start() {
        offRenderer.enabled = true;
        onRenderer.enabled = false;
    }

    public virtual void Update() {
    }

    public virtual IEnumerator spawnFrogs() {
        // Ten spawns three seconds apart, the last one at 27 seconds.
        for (int i = 0; i < 10; i++) {
            StartCoroutine(spawner.SpawnFrog(spawnId));
            yield return new WaitForSeconds(3);
        }
    }

    public virtual IEnumerator ActivatePlayerControl(Hashtable _data) {
        Debug.Log("Activate clothes controls");
        var hostFrog = _data["frog"] as fjFrogData;
        var hostPlacement = _data["placement"] as fjFrogPlacement;
        isControlled = true;
        playerNum = hostFrog.playerNum;
        // spawnId 0 always spawns one frog, 1 spawns one only while the frog holds a cookie, and 2
        // starts the ten-frog run only while it holds a TV; any other id spawns nothing.
        switch (spawnId) {
            case 0:
                StartCoroutine(spawner.SpawnFrog(spawnId));
                break;
            case 1:
                if (hostFrog.IsHoldingCookie()) {
                    StartCoroutine(spawner.SpawnFrog(spawnId));
                }

                break;
            case 2:
                if (hostFrog.IsHoldingTV()) {
                    StartCoroutine(spawnFrogs());
                }

                break;
        }

        offRenderer.enabled = false;
        onRenderer.enabled = true;
        // Clearing isWaiting ends any earlier WaitForPressY loop and lets the new wait start
        // instead of returning early.
        isWaiting = false;
        yield return StartCoroutine(WaitForPressY());
        // The seat is freed and the editor switched off only after the press.
        StartCoroutine(hostPlacement.ReleaseHold());
        DeactivateControls();
    }

    public virtual void DeactivateControls() {
        StartCoroutine(characterEditor.SwitchOff());
        isControlled = false;
    }

    public virtual IEnumerator WaitForPressY() {
        if (isWaiting) {
            yield break;
        }

        // Four end-of-frame waits pass before polling, so the button is not read in the frames
        // right after activation.
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        isWaiting = true;
        while (isWaiting) {
            if (fjButtonControls.GetInstance().GetAction4Down(playerNum)) {
                isWaiting = false;
            }

            yield return null;
        }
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
        bool fire = fjButtonControls.GetInstance().GetAction1(playerNum);
        // The Jump button counts as fire only for player 1.
        if (!fire) {
            fire = Input.GetButton("Jump");
            if (fire) {
                fire = playerNum == 1 ? true : false;
            }
        }
    }

    public virtual void Main() {
    }
}
