/*
 * Lets a frog's player take over a character editor. ActivatePlayerControl receives the frog and
 * its placement in a hashtable, swaps the off renderer for the on one and switches the editor on
 * with the frog's material. It then waits for an Action4 press, releases the placement hold and
 * switches the editor off. isWaiting is shared by the wait coroutine and DeactivateControls.
 */
using System;  // For [Serializable]
using UnityEngine;
using UnityScript.Lang;
using Object = System.Object;

// Allows players to edit stuff like their clothes

[Serializable]
public class fjClassSwitch : MonoBehaviour
{
    public Renderer offRenderer;
    public Renderer onRenderer;
    public fjCharacterEditor characterEditor;
    public bool isControlled;
		
    public int playerNum = 1;
    protected bool isWaiting;

    public virtual void Start()
    {
        offRenderer.enabled = true;
        onRenderer.enabled = false;
    }

    public virtual void Update()
    {
        if (isControlled)
        {
        }
    }

    public virtual System.Collections.IEnumerator ActivatePlayerControl(System.Collections.Hashtable _data)
    {
        Debug.Log("Activate clothes controls");
        fjFrogData hostFrog = (fjFrogData) _data["frog"];
        fjFrogPlacement hostPlacement = (fjFrogPlacement) _data["placement"];
        isControlled = true;
        playerNum = hostFrog.playerNum;
        
        
        // The as cast yields null when the material is not procedural, and that null is passed on.
        ProceduralMaterial substance = hostFrog.frogMaterial as ProceduralMaterial;
        characterEditor.SwitchOn(substance, playerNum);

        offRenderer.enabled = false;
        onRenderer.enabled = true;
        // Cleared first so that WaitForPressY's guard does not return at once.
        isWaiting = false;
        yield return StartCoroutine(WaitForPressY());
        StartCoroutine(hostPlacement.ReleaseHold());
        DeactivateControls();
    }

    public virtual void DeactivateControls()
    {
        // Clearing the flag also ends a running WaitForPressY loop on its next frame.
        isWaiting = false;
        StartCoroutine(characterEditor.SwitchOff());
        isControlled = false;
    }

    public virtual System.Collections.IEnumerator WaitForPressY()
    {
        // A second wait exits at once. Polling begins only after four end-of-frame waits, so it
        // cannot fire in the frame the controls opened.
        if (isWaiting) yield break;
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        
        isWaiting = true;
        while (isWaiting)
        {
            if (fjButtonControls.GetInstance().GetAction4Down(playerNum)) isWaiting = false;
            yield return null;
        }
    }

    public virtual void SendInput()
    {
        float x = 0;
        float z = 0;
        float cx = 0;
        float cy = 0;
        float throwScalar = 0;
        float aimScalar = 0;
        
        x = fjButtonControls.GetInstance().GetAxis(playerNum, fjPlayAxis.LX);
        z = fjButtonControls.GetInstance().GetAxis(playerNum, fjPlayAxis.LY);
        cx = fjButtonControls.GetInstance().GetAxis(playerNum, fjPlayAxis.RX);
        cy = fjButtonControls.GetInstance().GetAxis(playerNum, fjPlayAxis.RY);
        // LT is negated.
        aimScalar = -fjButtonControls.GetInstance().GetAxis(playerNum,fjPlayAxis.LT);
        throwScalar = fjButtonControls.GetInstance().GetAxis(playerNum,fjPlayAxis.RT);
        
        bool pickingUp = fjButtonControls.GetInstance().GetAction1(playerNum);
        if (pickingUp==false)
        {
            // The keyboard Jump fallback counts only for player 1.
            pickingUp = Input.GetButton("Jump");
            if (pickingUp)
            {
                pickingUp = (playerNum == 1);
            }
        }
    }

    public virtual void Main()
    {
    }
}
