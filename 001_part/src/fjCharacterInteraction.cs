/*
 * Reads one player's interaction input each frame, looks ahead of the frog for carryable
 * rigidbodies or interaction triggers, and picks up, carries, throws or drops the held item, plus
 * a separately worn hat. UpdateInteraction is the per-frame entry: it fills inputState, then
 * UpdateRadar runs CheckObjects, which sets pendingTrigger, pickUpObject, objectDetected and
 * hasSelectionObject. CheckObjectInteraction or CheckPickUp then consume the press. Pickup and
 * drop share one button, so whichever consumer handles the press clears both flags, and only an
 * unconsumed drop reaches LateUpdate. Ragdoll entry and exit are passed on to the carried item and
 * the hat, and wasCarrying links the two calls.
 */
using System;  // For [Serializable]
using Boo.Lang;
using UnityEngine;

// Manages player interaction with objects. Handles both pickups and throws.

[Serializable]
public class fjCharacterInteraction : MonoBehaviour
{
    /// <summary>
    /// Found by scanning up the hierarchy in Start when left unassigned; every update reads its
    /// enable flags and player number from it.
    /// </summary>
    public fjFrogData frogData;
    protected fjCharacterRagdollFrog characterController;
    protected fjTriggerFrogAction triggerAction = null;

    public LayerMask pickupLayers;
    public LayerMask punchableLayers;      // Layers that can be punched
    public LayerMask frogInteractionLayer; // Layers with stuff like zip line handlers and other things the frog can interact with
    
    // ObjectInteraction
    protected Rigidbody pickUpObject;
    protected bool attached;
    protected bool isHolding;
    protected float origionalMass;
    protected float raiseHeight = 3.0f;
    public Vector3 localPoint;
    protected Vector3 leftHandLocalPos;
    protected Vector3 rightHandLocalPos;

    public bool updateBody;

    // TossObject
    protected bool isThrowing;
    
    
    // FrogObjectDetect
    protected bool objectDetected;
    /// <summary>
    /// True while an interaction trigger lies ahead; UpdateInteraction offers it the press before
    /// any pickup.
    /// </summary>
    protected bool hasSelectionObject;
    /// <summary>
    /// Time.time when AttachObject ran; CarryObject ignores throw and drop until minimumHoldTime
    /// has passed since then.
    /// </summary>
    protected float pickUpTime;
    /// <summary>
    /// Set when ragdoll starts while holding, so that ExitRagdoll knows to restore the item.
    /// </summary>
    protected bool wasCarrying;
    
    
    // Interaction
    public float minimumHoldTime = .5f;
    protected fjInteractionInput inputState = new fjInteractionInput();
    protected bool profilesCached;
    protected fjFrogCarriedItem frogItem;
    protected fjFrogCarriedItem hat;
    public bool hasHat;
    /// <summary>
    /// Copied from frogData once in Start; every cast length and radius in CheckObjects is
    /// multiplied by it.
    /// </summary>
    protected float frogScale = 1.0f;
    /// <summary>
    /// Target of CheckObjectInteraction's message; it keeps the last trigger found and is not
    /// cleared when a later scan finds nothing.
    /// </summary>
    public GameObject pendingTrigger = null;


    /// <summary>
    /// A frog data component must be found here, because the next lines dereference it without a
    /// check.
    /// </summary>
    public virtual void Start()
    {
        if (frogData == null)
            frogData = fjFrogData.ScanUpwardForFrogData(transform);
        if (characterController == null)
            characterController = frogData.GetCharacter();
        frogScale = frogData.frogScale;
    }

    public virtual bool SensesObject()
    {
        // True when a carryable is detected and the hands are free, or whenever an interaction
        // trigger is ahead, holding or not.
        return (objectDetected&&!IsHolding()||hasSelectionObject);
    }

    public virtual void UpdateInteraction()
    {
        // Input is read before the 2D and frozen checks, so a drop press still reaches LateUpdate
        // and sheds the hat in those states; throw counts once RT passes 0.1.
        if (!frogData.objectInteractionEnabled) return;
        
        int playerNum = frogData.playerNum;
        float throwButton = fjButtonControls.GetInstance().GetAxis(playerNum,fjPlayAxis.RT);
        
        inputState.throwItem = (throwButton>0.1f);
        inputState.drop = fjButtonControls.GetInstance().GetAction4Down(playerNum);
        // Pickup and drop come from the same Action4 press, so one press sets both flags.
        inputState.pickup = fjButtonControls.GetInstance().GetAction4Down(playerNum);

        if (frogData.use2DControls) return;
        if (BodyMovementManager.GetInstance().IsFrozen()) return;
        
        // Standing: scan, give an interaction trigger the press first, and pick up only when no
        // trigger took it. While ragdolled only the carry logic runs, so no new pickup can start.
        if (!frogData.GetRagdoll().IsRagdoll())
        {
            UpdateRadar();
            bool interaction = false;
            if (hasSelectionObject)
                interaction = CheckObjectInteraction();

            if (!IsHolding())
            {
                if (objectDetected && !interaction)
                    CheckPickUp();
            }
            else
            {
                CarryObject();
            }
        }
        else
        {
            if (isHolding)
            { 
                CarryObject();
            }
            
        }
        
    }

    public virtual void UpdateRagdollInteraction()
    {
        if (wasCarrying)
        {
        }
    }

    public virtual fjFrogCarriedItem GetCarriedObject()
    {
        return frogItem;
    }

    public virtual string GetCarriedName()
    {
        // Empty string whenever nothing is held.
        if (IsHolding())
            return pickUpObject.gameObject.name;
        
        return string.Empty;
    }

    public virtual bool IsCarriedObject(Rigidbody rb)
    {
        // Compares against the carried item's rigidbody, not against pickUpObject.
        return (isHolding && frogItem != null && rb == frogItem.rigidbody);
    }

    public virtual void CarryObject()
    {
        // Without a carried-item component the holding flag is cleared. When throw and drop arrive
        // in the same frame, throw wins.
        if (frogItem == null)
        {
            EmptyHands();
            return;
        }

        if (Time.time - pickUpTime > minimumHoldTime)
        {
            if (inputState.throwItem)
                frogItem.ThrowObject();
            else if (inputState.drop)
            {
                Debug.Log("DROP IT");
                frogItem.DropObject();
            }
        }
        
    }

    public virtual void DropAllObjects()
    {
        // Drops the item only if one is held, but always drops the hat and clears the holding
        // flag.
        if (frogItem && isHolding)
            frogItem.DropObject();
        
        LoseHat();
        EmptyHands();
    }

    public virtual void LateUpdate()
    {
        if (!frogData.objectInteractionEnabled) return;
        
        // A drop press that no pickup or trigger consumed sheds the hat.
        if (inputState.drop)
            LoseHat();
    }

    public virtual void EnterRagdoll()
    {
        // The hat is handled before the item check, so a frog with a hat and empty hands still
        // passes ragdoll on to the hat.
        if (hasHat)
            hat.EnterRagdoll();
        if (!frogItem) return;
        
        if (IsHolding())
        {
            wasCarrying = true;
            frogItem.EnterRagdoll();
        }
    }

    public virtual void ExitRagdoll()
    {
        Debug.Log("exitRagdoll item");
        if (hasHat)
            hat.ExitRagdoll();
        if (wasCarrying)
        {
            if (frogItem != null)
            {
                frogItem.ExitRagdoll();
                wasCarrying = false;
                // Holding is re-read from the item, since the item may have been released while
                // the frog was ragdolled.
                isHolding = frogItem.IsHeld();
            }
        }
    }

    public virtual void EmptyHands()
    {
        isHolding = false;
    }

    public virtual void Disable()
    {
        objectDetected = false;
    }

    public virtual void UpdateRadar()
    {
        objectDetected = CheckObjects();
    }

    public virtual bool IsObjectDetected()
    {
        // pickUpObject keeps its last value after detection ends, so both values are checked.
        return objectDetected&&pickUpObject!=null;
    }

    public virtual Rigidbody GetDetectedObject()
    {
        return pickUpObject;
    }

    public virtual float GetBumperOffset()
    {
        if (frogItem == null)
            return 0f;
        
        // Zero unless an item is held; otherwise the item's own displacement.
        return (isHolding) ? frogItem.GetDisplacement() : 0f;
    }

    public virtual bool CheckObjects()
    {
        objectDetected = false;
        hasSelectionObject = false;
        
        RaycastHit hit = new RaycastHit();
        // Interaction-layer ray of length 2 × frogScale (2 units at scale 1, 3 at 1.5). A hit
        // returns false and skips the pickup sweep entirely.
        if (Physics.Raycast(transform.position, transform.forward, out hit, 2 * frogScale, frogInteractionLayer))
        {
            pendingTrigger = hit.collider.gameObject;

            // When the useOculus preference is 1, placements marked disableOnOculus are not
            // offered.
            if (PlayerPrefs.GetInt("useOculus", 0) == 1)
            {
                fjFrogSelectPlacement fsp = pendingTrigger.GetComponent<fjFrogSelectPlacement>();
                hasSelectionObject = true;
                if (fsp != null && fsp.disableOnOculus)
                    hasSelectionObject = false;
            }
            else
                 hasSelectionObject = true;
            return false;
        }

        // While holding, the sweep is skipped, so pickUpObject stays on the held body.
        if (IsHolding()) return false;
        
        RaycastHit[] hits;
        // The sweep starts half a scaled unit behind the frog, with radius 1.25 and reach 2.25; at
        // scale 1 its centre travels from 0.5 behind to 1.75 ahead.
        hits = Physics.SphereCastAll(transform.position - transform.forward * 0.5f * frogScale, 
            1.25f * frogScale, transform.forward, 2.25f * frogScale, pickupLayers);
        Debug.DrawLine(transform.position - transform.forward * 0.5f * frogScale, 
            transform.position - transform.forward * 0.5f * frogScale + transform.forward * 2.25f * frogScale, 
            Color.red, 0.05f);
        
        // The first entry in the returned array that passes every filter is taken, and a
        // FrogInteraction-tagged hit ahead of it in the array wins instead.
        foreach (var t in hits)
        {
            if (t.collider.gameObject.tag == "FrogInteraction")
            {
                pendingTrigger = t.collider.gameObject;
                hasSelectionObject = true;
                return false;
            }

            Rigidbody body = t.rigidbody;
            // no rigidbody
            if (body==null) { continue; }
            // body is on the frog
            if (t.rigidbody.isKinematic) continue;
            if (t.rigidbody.gameObject.tag=="nopickup"||t.rigidbody.gameObject.tag=="FocusBody") continue;
            
            // test for self
            if (characterController.IsPartOfFrog(body)) continue;
            
            // Hitting a ragdoll limb selects that limb's parent body rather than the limb.
            fjRagdollLimbUnit limbUnit = (fjRagdollLimbUnit)t.rigidbody.gameObject.GetComponent(typeof(fjRagdollLimbUnit));
            if (limbUnit != null)
                body = limbUnit.GetParentBody();
            
            //action
            pickUpObject = body;
            objectDetected = true;
            Debug.DrawLine(t.point, t.point + t.normal, Color.blue, 0.05f);
            return true;
        }

        return false;
    }

    public virtual void AttachObject()
    {
        pickUpTime = Time.time;
        // An existing carried-item component is reused, or one is added. Items marked for
        // automatic pickup return here with isHolding unchanged; only RequestAutoPickup accepts
        // them.
        frogItem = pickUpObject.gameObject.GetComponent<fjFrogCarriedItem>();
        if (frogItem)
        {
            // exclusion
            if (frogItem.automaticPickUp) return;            
        }
        else
        {
            frogItem = (fjFrogCarriedItem) pickUpObject.gameObject.AddComponent(typeof(fjFrogCarriedItem));
        }

        if (pickUpObject.gameObject.tag == "Weapon")
        {
            // The Weapon tag forces the GUN hold type before the pickup check.
            frogItem.holdType = fjHoldType.GUN;
        }
        
        if (!frogItem.CanPickup())
        {
            isHolding = false;
            return;
        }

        frogItem.SetFrogData(frogData);
        frogItem.PickUpObject();
        
        isHolding = true;
    }

    public virtual void RequestAutoPickup(fjFrogCarriedItem _hat)
    {
        Debug.Log("checking auto pickup");
        // A hat is taken only when none is worn, the item is marked automatic and its CanPickup
        // agrees.
        if (hasHat) return;

        if (!_hat.automaticPickUp) return;
        if (_hat.CanPickup())
        {
            Debug.Log("auto pick up hat");
            hat = _hat;
            hat.SetFrogData(frogData);
            hasHat = true;
            hat.PickUpObject();
        }
    }

    public virtual void LoseHat()
    {
        if (hasHat)
        {
            Debug.Log("dropping hat because LoseHat");
            hat.DropHat();
            hasHat = false;
        }
    }

    public virtual bool IsHolding()
    {
        // False whenever pickUpObject is null or destroyed, whatever isHolding says.
        if (pickUpObject)
            return isHolding;
        return false;
    }

    public virtual fjFrogItemPlacement OverrideItemPlacement()
    {
        // Requires a carried item; frogItem is dereferenced without a check.
        return frogItem.GetFrogItemPlacement();
    }

    public virtual fjWeaponController GetWeapon()
    {
        if (!isHolding)
            return null;
        
        if (frogItem)
            return frogItem.gameObject.GetComponent<fjWeaponController>();
        
        return null;
    }

    public virtual bool CheckPickUp()
    {
        // Clearing drop as well stops the same press from shedding the hat in LateUpdate. The
        // return value reports whether the pickup succeeded.
        if (inputState.pickup)
        {
            AttachObject();
            inputState.pickup = false;
            inputState.drop = false;
            return isHolding;
        }

        return false;
    }

    public virtual bool CheckObjectInteraction()
    {
        if (hasSelectionObject && inputState.pickup)
        { 
            Debug.Log("pickup "+pendingTrigger.name);
            // The receiver gets a Boo Hash whose "frog" key holds this frog's data.
            pendingTrigger.SendMessage("ActivateInteraction", new Hash {{"frog", frogData}});
            inputState.pickup = false;
            inputState.drop = false;
            
            return true;
        }

        return false;
    }

    public virtual void ApplyImpact(fjHoldItemAnimationController animationController)
    {
        // The impact origin sits one radius behind the character, along its forward. The character
        // goes to the invincible layer, and AvatarAfterImpact calls Avatar once the
        // ImpactExplosion enumerator has finished.
        float radius = animationController.impactRadius;
        float reach = animationController.impactReach;
        float strength = animationController.impactStrength;

        characterController.InvincibleLayer();
        Vector3 position = characterController.transform.position - characterController.transform.forward * radius;
        StartCoroutine(AvatarAfterImpact(fjPhysicsToolBox.GetInstance().ImpactExplosion(position, characterController.transform.forward, 
            radius, reach, strength, 0.2f, 0f, punchableLayers)));
    }

    // Restores the frog once the impact's sweep has run.
    public virtual System.Collections.IEnumerator AvatarAfterImpact(System.Collections.IEnumerator impact)
    {
        yield return StartCoroutine(impact);
        characterController.Avatar();
    }

    public virtual void Drop()
    {
        
    }

    public virtual void Throw()
    {
        
    }

    public virtual void Main()
    {
        
    }
}
