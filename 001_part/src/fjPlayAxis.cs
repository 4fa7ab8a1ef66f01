using UnityEngine;

/// <summary>
/// The axes fjButtonControls.GetAxis reads. The game's scripts name the same control in several
/// ways; every such name is the same value as the control it reads.
/// </summary>
public enum fjPlayAxis {
	LS_X,
	LS_Y,
	RS_X,
	RS_Y,
	L2,
	R2,
	// Right trigger minus left trigger, one axis.
	TRIGGERS,
	// Left trigger minus right trigger, one axis.
	TRIGGERS2,
	// D-pad up minus d-pad down.
	DPADUPDOWN,
	FWD_BUTTON,
	REV_BUTTON,

	LX = LS_X, LeftStickX = LS_X, LeftH = LS_X, Horizontal = LS_X, HORIZONTAL = LS_X, LStickHorizontal = LS_X, FWD_AXIS = LS_X,
	LY = LS_Y, LeftStickY = LS_Y, LeftV = LS_Y, Vertical = LS_Y, VERTICAL = LS_Y, LStickVertical = LS_Y, REV_AXIS = LS_Y,
	RX = RS_X, RightStickX = RS_X, RightH = RS_X, Horizontal2 = RS_X,
	RY = RS_Y, RightStickY = RS_Y, RightV = RS_Y, Vertical2 = RS_Y, RStickVertical = RS_Y,
	LT = L2, LeftTrigger = L2, LEFTTRIGGER = L2,
	RT = R2, RightTrigger = R2, RIGHTTRIGGER = R2, ACCEL_BUTTON = R2,
	Triggers = TRIGGERS, Trigger = TRIGGERS,
	Triggers2 = TRIGGERS2, ACCEL_AXIS = TRIGGERS2
}
