/*
 * Wraps the InControl input library behind a singleton that survives scene loads, so game code can
 * ask for controls by player number or for all players at once. Player numbers start at 1 and map
 * to positions in InputManager.Devices; a missing device gives false or 0 rather than an error.
 * Most controls come as a pair: a held query (IsPressed) and a pressed-this-frame query
 * (WasPressed). Each has a per-player overload and an overload that polls players 1 through
 * maxPlayers. GetAxis adds dead-zone rescaling and, for the keyboard/mouse device's right stick, a
 * sensitivity multiplier read from PlayerPrefs.
 */
using UnityEngine;
using InControl;

//Wrape some InControll functions so that they can be more easily customized with controller schemes
public class fjButtonControls : MonoBehaviour {

	/// <summary>
	/// Static cache filled by GetInstance. Unity's overloaded bool test treats a destroyed
	/// component as missing, so GetInstance rebuilds it in that case.
	/// </summary>
	public static fjButtonControls instance;
	/// <summary>
	/// Magnitudes under 0.13 read as zero in GetAxis, and the same value is the offset removed when
	/// rescaling what remains.
	/// </summary>
	private float deadZone = 0.13f;
	/// <summary>
	/// Upper bound for every any-player loop; a device at position five or later in the list is
	/// only reachable through the per-player overloads.
	/// </summary>
	int maxPlayers = 4;

	/// <summary>
	/// Finds the manager object by name, or instantiates it from Resources. It then makes sure the
	/// object carries this component and marks it to persist. Later calls return the cached
	/// instance without any lookup.
	/// </summary>
	public static fjButtonControls GetInstance() {
		if (!instance) {

			GameObject go = GameObject.Find("fjControllerManager");
			if (!go) {
				go = (GameObject)Instantiate((GameObject)Resources.Load("world/controls/fjControllerManager"));
				// Instantiate names the copy with a "(Clone)" suffix, so the name is reset for a
				// later Find by name to locate this object instead of creating another.
				go.name = "fjControllerManager";
			}
			instance = go.GetComponent<fjButtonControls>();
			// The prefab or found object may lack the component; adding it here means the returned
			// reference is not left null after a successful find or load.
			if (!instance) {
				instance = go.AddComponent<fjButtonControls>();
			}

			// Keeps the object, and so the cached instance, alive across scene loads.
			DontDestroyOnLoad(go);
		}
		return instance;
	} //GetInstance

	/// <summary>
	/// Returns the library's current active device, which does not depend on player numbering.
	/// </summary>
	InputDevice GetInputDevice() {
		return InputManager.ActiveDevice;
	}

	InputDevice GetInputDevice(int playerNum) {
		// Converts the 1-based player number to a 0-based device index; for example, player 1
		// reads Devices[0].
		int controllerNumber = playerNum - 1;

		// Player 0 or a negative number has no device.
		if (controllerNumber < 0) {
			return null;
		}

		
		// A player beyond the connected device count gets null, which every caller turns into
		// false or 0.
		return InputManager.Devices.Count > controllerNumber ? InputManager.Devices[controllerNumber] : null;
	}

	/// <summary>
	/// Identifies the keyboard/mouse device by its exact name string; an absent device counts as
	/// not the keyboard.
	/// </summary>
	public bool IsMainKeyboard ( int playerNum ) {
		InputDevice ip = GetInputDevice (playerNum);
		if (ip != null) {
			return ip.Name == "Keyboard/Mouse";
		}

		return false;
	}


	/// <summary>
	/// Returns the value of the highest-numbered player whose stick is past the dead zone, not the
	/// largest magnitude; later players overwrite earlier ones. The result is already dead-zone
	/// adjusted, so any non-zero value counts.
	/// </summary>
	public float GetAxis( fjPlayAxis axis ) {
		float highestAxis = 0f;
		for ( int i = 1; i <= maxPlayers; i++) {
			float playerAxis = GetAxis( i, axis );
			if ( playerAxis != 0f ) {
				highestAxis = playerAxis;
			}
		}
		return highestAxis;
		
	}

	/// <summary>
	/// Reads one raw axis or control from the player's device and applies the keyboard sensitivity
	/// where it is relevant. The dead zone is then applied, and values past it are rescaled so
	/// output starts at 0 just outside the zone.
	/// </summary>
	public float GetAxis( int playerNum, fjPlayAxis axis ) {
		InputDevice inputDevice = GetInputDevice( playerNum );
		float sensitivityMultiplier = 1f;

		// With no device for this player, the axis reads as 0 before any processing.
		if (inputDevice == null) {
			return 0;
		}
		float axisValue = 0f;

		// Any axis value not listed below leaves axisValue at 0.
		switch( axis ) {
			case fjPlayAxis.LS_X:
				axisValue = inputDevice.LeftStickX;
				break;
			case fjPlayAxis.LS_Y:
				axisValue = inputDevice.LeftStickY;
				break;
			case fjPlayAxis.RS_X:
				axisValue = inputDevice.RightStickX;
				
				if ( IsMainKeyboard(playerNum) ) {
					// The cast happens before dividing so 50/100 gives 0.5 rather than integer 0.
					// With the default 50 the multiplier is 0.5*3 = 1.5, and 100 gives 3. Scaling
					// happens before the dead zone, so a raw 0.4 becomes 0.6 and then
					// (0.6-0.13)/0.87 ≈ 0.54.
					sensitivityMultiplier = ((float)PlayerPrefs.GetInt("mousesensitivity", 50) /100)*3f;
					axisValue *= sensitivityMultiplier;
				}
				break;
			case fjPlayAxis.RS_Y:
				axisValue = inputDevice.RightStickY;
				
				if ( IsMainKeyboard(playerNum) ) {
					sensitivityMultiplier = ((float)PlayerPrefs.GetInt("mousesensitivity", 50) /100)*3f;
					axisValue *= sensitivityMultiplier;
				}
				break;
			case fjPlayAxis.L2:
				axisValue = inputDevice.LeftTrigger;
				break;
			case fjPlayAxis.R2:
				axisValue = inputDevice.RightTrigger;
				break;
			case fjPlayAxis.TRIGGERS:
				// Combines both triggers into one signed axis: right fully pressed gives +1, left
				// fully pressed gives -1, and both pressed cancel to 0.
				axisValue = inputDevice.RightTrigger - inputDevice.LeftTrigger;
				break;
			case fjPlayAxis.TRIGGERS2:
				// Same combination with the sign flipped, so the left trigger is positive.
				axisValue = inputDevice.LeftTrigger - inputDevice.RightTrigger;
				break;
			case fjPlayAxis.DPADUPDOWN:
				// Up minus down gives +1, -1 or 0 for a digital pad.
				axisValue = inputDevice.DPadUp - inputDevice.DPadDown;
				break;
			case fjPlayAxis.FWD_BUTTON:
				axisValue = inputDevice.DPadUp;
				break;
			case fjPlayAxis.REV_BUTTON:
				axisValue = inputDevice.DPadDown;
				break;
		}
		// Anything with magnitude under 0.13 is zeroed, so 0.1 or -0.12 returns 0.
		axisValue = Mathf.Abs( axisValue ) < deadZone ? 0 : axisValue;
		if ( axisValue != 0 ) {
			if ( axisValue > 0 ) {
				// Rescales so the zone edge maps to 0 and 1 stays 1. For example, 0.5 becomes
				// (0.5-0.13)/0.87 ≈ 0.425. A keyboard value above 1 stays above 1.
				axisValue = ( axisValue - deadZone ) / ( 1f - deadZone );
			} else {
				// Mirror of the positive case: -0.5 becomes ≈ -0.425.
				axisValue = ( axisValue + deadZone ) / ( 1f - deadZone );
			}
		}
		return axisValue;
	}

	/// <summary>
	/// True if any of players 1 to maxPlayers pressed the menu button this frame; the loop stops at
	/// the first match.
	/// </summary>
	public bool GetGetMenuDown() {
		for ( int i = 1; i <= maxPlayers; i++ ) {
			if ( GetGetMenuDown(i) ) {
				return true;
			}
		}
		return false;
	}

	public bool GetGetMenuDown( int playerNum ) {
		InputDevice inputDevice = GetInputDevice( playerNum );
		if ( inputDevice == null ) {
			return false;
		}

		// MenuWasPressed holds only for the frame in which the press happened.
		return inputDevice.MenuWasPressed;
	}



	#region right stick buttons
	/// <summary>
	/// Any-player form: returns true as soon as one player's device reports the control, so later
	/// players are not checked after a match.
	/// </summary>
	public bool RightStickButton() {
		for ( int i = 1; i <= maxPlayers; i++ ) {
			if ( RightStickButton(i) ) {
				return true;
			}
		}
		return false;
	}

	public bool RightStickButton( int playerNum ) {
		InputDevice inputDevice = GetInputDevice( playerNum );
		if ( inputDevice == null) {
			return false;
		}

		InputControl ic = inputDevice.RightStickButton;
		// IsPressed stays true for as long as the control is held down.
		return ic.IsPressed;
	}

	public bool RightStickButtonDown() {
		for ( int i = 1; i <= maxPlayers; i++ ) {
			if ( RightStickButtonDown(i) ) {
				return true;
			}
		}
		return false;
	}

	public bool RightStickButtonDown( int playerNum ) {
		InputDevice inputDevice = GetInputDevice( playerNum );
		if ( inputDevice == null ) {
			return false;
		}

		InputControl ic = inputDevice.RightStickButton;
		// WasPressed is true only on the frame the press began, so holding the button does not
		// repeat it.
		return ic.WasPressed;
	}
	#endregion

	#region left stick buttons
	public bool LeftStickButton() {
		for ( int i = 1; i <= maxPlayers; i++ ) {
			if ( LeftStickButton(i) ) {
				return true;
			}
		}
		return false;
	}

	public bool LeftStickButton( int playerNum ) {
		InputDevice inputDevice = GetInputDevice( playerNum );
		if ( inputDevice == null) {
			return false;
		}

		InputControl ic = inputDevice.LeftStickButton;
		return ic.IsPressed;
	}

	public bool LeftStickButtonDown() {
		for ( int i = 1; i <= maxPlayers; i++ ) {
			if ( LeftStickButtonDown(i) ) {
				return true;
			}
		}
		return false;
	}

	public bool LeftStickButtonDown( int playerNum ) {
		InputDevice inputDevice = GetInputDevice( playerNum );
		if ( inputDevice == null ) {
			return false;
		}

		InputControl ic = inputDevice.LeftStickButton;
		return ic.WasPressed;
	}
	#endregion

	#region top right trigger
	public bool TopRightTrigger() {
		for ( int i = 1; i <= maxPlayers; i++ ) {
			if ( TopRightTrigger(i) ) {
				return true;
			}
		}
		return false;
	}

	public bool TopRightTrigger( int playerNum ) {
		InputDevice inputDevice = GetInputDevice( playerNum );
		if ( inputDevice == null ) {
			return false;
		}

		// Treats the analog right trigger as a button through its pressed state; the analog value
		// itself comes from GetAxis with R2.
		InputControl ic = inputDevice.RightTrigger;
		return ic.IsPressed;
	}

	public bool TopRightTriggerDown() {
		for ( int i = 1; i <= maxPlayers; i++ ) {
			if ( TopRightTriggerDown(i) ) {
				return true;
			}
		}
		return false;
	}

	public bool TopRightTriggerDown( int playerNum ) {
		InputDevice inputDevice = GetInputDevice( playerNum );
		if ( inputDevice == null ) {
			return false;
		}

		InputControl ic = inputDevice.RightTrigger;
		return ic.WasPressed;
	}
	#endregion

	#region top left trigger
	public bool TopLeftTrigger() {
		for ( int i = 1; i <= maxPlayers; i++ ) {
			if ( TopLeftTrigger(i) ) {
				return true;
			}
		}
		return false;
	}

	public bool TopLeftTrigger( int playerNum ) {
		InputDevice inputDevice = GetInputDevice( playerNum );
		if ( inputDevice == null ) {
			return false;
		}

		// Pressed state of the left trigger; GetAxis with L2 gives its analog value.
		InputControl ic = inputDevice.LeftTrigger;
		return ic.IsPressed;
	}

	public bool TopLeftTriggerDown() {
		for ( int i = 1; i <= maxPlayers; i++ ) {
			if ( TopLeftTriggerDown(i) ) {
				return true;
			}
		}
		return false;
	}

	public bool TopLeftTriggerDown( int playerNum ) {
		InputDevice inputDevice = GetInputDevice( playerNum );
		if ( inputDevice == null ) {
			return false;
		}

		InputControl ic = inputDevice.LeftTrigger;
		return ic.WasPressed;
	}
	#endregion

	#region bumpers
	public bool RightBumper() {
		for ( int i = 1; i <= maxPlayers; i++ ) {
			if ( RightBumper(i) ) {
				return true;
			}
		}
		return false;
	}
	
	public bool RightBumper( int playerNum ) {
		InputDevice inputDevice = GetInputDevice( playerNum );
		if ( inputDevice == null ) {
			return false;
		}
		
		InputControl ic = inputDevice.RightBumper;
		return ic.IsPressed;
	}
	
	public bool RightBumperDown() {
		for ( int i = 1; i <= maxPlayers; i++ ) {
			if ( RightBumperDown(i) ) {
				return true;
			}
		}
		return false;
	}
	
	public bool RightBumperDown( int playerNum ) {
		InputDevice inputDevice = GetInputDevice( playerNum );
		if ( inputDevice == null ) {
			return false;
		}
		
		InputControl ic = inputDevice.RightBumper;
		return ic.WasPressed;
	}

	public bool LeftBumper() {
		for ( int i = 1; i <= maxPlayers; i++ ) {
			if ( LeftBumper(i) ) {
				return true;
			}
		}
		return false;
	}
	
	public bool LeftBumper( int playerNum ) {
		InputDevice inputDevice = GetInputDevice( playerNum );
		if ( inputDevice == null ) {
			return false;
		}
		
		InputControl ic = inputDevice.LeftBumper;
		return ic.IsPressed;
	}
	
	public bool LeftBumperDown() {
		for ( int i = 1; i <= maxPlayers; i++ ) {
			if ( LeftBumperDown(i) ) {
				return true;
			}
		}
		return false;
	}
	
	public bool LeftBumperDown( int playerNum ) {
		InputDevice inputDevice = GetInputDevice( playerNum );
		if ( inputDevice == null ) {
			return false;
		}
		
		InputControl ic = inputDevice.LeftBumper;
		return ic.WasPressed;
	}
	#endregion

	#region top right stick
	public bool TopRightStick() {
		for ( int i = 1; i <= maxPlayers; i++ ) {
			if ( TopRightStick(i) ) {
				return true;
			}
		}
		return false;
	}

	public bool TopRightStick( int playerNum ) {
		InputDevice inputDevice = GetInputDevice( playerNum );
		if ( inputDevice == null ) {
			return false;
		}

		// Reads the same control as RightStickButton, so both give identical results.
		InputControl ic = inputDevice.RightStickButton;
		return ic.IsPressed;
	}

	public bool TopRightStickDown() {
		for ( int i = 1; i <= maxPlayers; i++ ) {
			if ( TopRightStickDown(i) ) {
				return true;
			}
		}
		return false;
	}

	public bool TopRightStickDown( int playerNum ) {
		InputDevice inputDevice = GetInputDevice( playerNum );
		if ( inputDevice == null ) {
			return false;
		}

		InputControl ic = inputDevice.RightStickButton;
		return ic.WasPressed;
	}
	#endregion

	#region top left stick
	public bool TopLeftStick() {
		for ( int i = 1; i <= maxPlayers; i++ ) {
			if ( TopLeftStick(i) ) {
				return true;
			}
		}
		return false;
	}
	
	public bool TopLeftStick( int playerNum ) {
		InputDevice inputDevice = GetInputDevice( playerNum );
		if ( inputDevice == null ) {
			return false;
		}
		
		// Reads the same control as LeftStickButton, so both give identical results.
		InputControl ic = inputDevice.LeftStickButton;
		return ic.IsPressed;
	}
	
	public bool TopLeftStickDown() {
		for ( int i = 1; i <= maxPlayers; i++ ) {
			if ( TopLeftStickDown(i) ) {
				return true;
			}
		}
		return false;
	}
	
	public bool TopLeftStickDown( int playerNum ) {
		InputDevice inputDevice = GetInputDevice( playerNum );
		if ( inputDevice == null ) {
			return false;
		}
		
		InputControl ic = inputDevice.LeftStickButton;
		return ic.WasPressed;
	}
	#endregion

	#region action buttons
	public bool GetAction1() {
		for ( int i = 1; i <= maxPlayers; i++ ) {
			if ( GetAction1(i) ) {
				return true;
			}
		}
		return false;
	}
	
	public bool GetAction1( int playerNum ) {
		InputDevice inputDevice = GetInputDevice( playerNum );
		if ( inputDevice == null ) {
			return false;
		}
		
		InputControl ic = inputDevice.Action1;
		return ic.IsPressed;
	}
	
	public bool GetAction1Down() {
		// Passing true lets every player, keyboard included, count.
		return GetAction1Down(true);
	}

	/// <summary>
	/// When canUseKeyboard is false, the keyboard/mouse device is skipped. A keyboard press then
	/// cannot trigger this, while gamepads still can.
	/// </summary>
	public bool GetAction1Down( bool canUseKeyboard ) {
		for ( int i = 1; i <= maxPlayers; i++ ) {
			// IsMainKeyboard looks the device up separately from GetAction1Down, so each player's
			// device is fetched twice.
			if ( !canUseKeyboard && IsMainKeyboard (i) ) {
				continue;
			}

			if ( GetAction1Down(i) ) {
				return true;
			}
		}
		return false;
	}
	
	public bool GetAction1Down( int playerNum ) {
		InputDevice inputDevice = GetInputDevice( playerNum );
		if ( inputDevice == null ) {
			return false;
		}
		
		InputControl ic = inputDevice.Action1;
		return ic.WasPressed;
	}



	//###  action 2
	public bool GetAction2() {
		for ( int i = 1; i <= maxPlayers; i++ ) {
			if ( GetAction2(i) ) {
				return true;
			}
		}
		return false;
	}
	
	public bool GetAction2( int playerNum ) {
		InputDevice inputDevice = GetInputDevice( playerNum );
		if ( inputDevice == null ) {
			return false;
		}
		
		InputControl ic = inputDevice.Action2;
		return ic.IsPressed;
	}
	
	public bool GetAction2Down() {
		for ( int i = 1; i <= maxPlayers; i++ ) {
			if ( GetAction2Down(i) ) {
				return true;
			}
		}
		return false;
	}

	public bool GetAction2Down( int playerNum ) {
		InputDevice inputDevice = GetInputDevice( playerNum );
		if ( inputDevice == null ) {
			return false;
		}
		
		InputControl ic = inputDevice.Action2;
		return ic.WasPressed;
	}


	//###  action 3
	public bool GetAction3() {
		for ( int i = 1; i <= maxPlayers; i++ ) {
			if ( GetAction3(i) ) {
				return true;
			}
		}
		return false;
	}
	
	public bool GetAction3( int playerNum ) {
		InputDevice inputDevice = GetInputDevice( playerNum );
		if ( inputDevice == null ) {
			return false;
		}
		
		InputControl ic = inputDevice.Action3;
		return ic.IsPressed;
	}
	
	public bool GetAction3Down() {
		for ( int i = 1; i <= maxPlayers; i++ ) {
			if ( GetAction3Down(i) ) {
				return true;
			}
		}
		return false;
	}

	public bool GetAction3Down( int playerNum ) {
		InputDevice inputDevice = GetInputDevice( playerNum );
		if ( inputDevice == null ) {
			return false;
		}
		
		InputControl ic = inputDevice.Action3;
		return ic.WasPressed;
	}
	
	//###  action 4
	public bool GetAction4() {
		for ( int i = 1; i <= maxPlayers; i++ ) {
			if ( GetAction4(i) ) {
				return true;
			}
		}
		return false;
	}
	
	public bool GetAction4( int playerNum ) {
		InputDevice inputDevice = GetInputDevice( playerNum );
		if ( inputDevice == null ) {
			return false;
		}
		
		InputControl ic = inputDevice.Action4;
		return ic.IsPressed;
	}
	
	public bool GetAction4Down() {
		for ( int i = 1; i <= maxPlayers; i++ ) {
			if ( GetAction4Down(i) ) {
				return true;
			}
		}
		return false;
	}
	
	public bool GetAction4Down( int playerNum ) {
		InputDevice inputDevice = GetInputDevice( playerNum );
		if ( inputDevice == null ) {
			return false;
		}
		
		InputControl ic = inputDevice.Action4;
		return ic.WasPressed;
	}
	#endregion

	#region dpad
		public bool GetDPADUP() {
			for ( int i = 1; i <= maxPlayers; i++ ) {
				if ( GetDPADUP(i) ) {
					return true;
				}
			}
			return false;
		}
		
		public bool GetDPADUP( int playerNum ) {
			InputDevice inputDevice = GetInputDevice( playerNum );
			if ( inputDevice == null ) {
				return false;
			}
			
			// The D-pad directions are exposed as separate buttons; GetAxis offers them as axes
			// through DPADUPDOWN, FWD_BUTTON and REV_BUTTON.
			InputControl ic = inputDevice.DPadUp;
			return ic.IsPressed;
		}
		
		public bool GetDPADUPDown() {
			for ( int i = 1; i <= maxPlayers; i++ ) {
				if ( GetDPADUPDown(i) ) {
					return true;
				}
			}
			return false;
		}
		
		public bool GetDPADUPDown( int playerNum ) {
			InputDevice inputDevice = GetInputDevice( playerNum );
			if ( inputDevice == null ) {
				return false;
			}
			
			InputControl ic = inputDevice.DPadUp;
			return ic.WasPressed;
		}

		//#### DOWN
		public bool GetDPADDOWN() {
			for ( int i = 1; i <= maxPlayers; i++ ) {
				if ( GetDPADDOWN(i) ) {
					return true;
				}
			}
			return false;
		}
		
		public bool GetDPADDOWN( int playerNum ) {
			InputDevice inputDevice = GetInputDevice( playerNum );
			if ( inputDevice == null ) {
				return false;
			}
			
			InputControl ic = inputDevice.DPadDown;
			return ic.IsPressed;
		}
		
		public bool GetDPADDOWNDown() {
			for ( int i = 1; i <= maxPlayers; i++ ) {
				if ( GetDPADDOWNDown(i) ) {
					return true;
				}
			}
			return false;
		}
		
		public bool GetDPADDOWNDown( int playerNum ) {
			InputDevice inputDevice = GetInputDevice( playerNum );
			if ( inputDevice == null ) {
				return false;
			}
			
			InputControl ic = inputDevice.DPadDown;
			// Only the frame the down press starts returns true; a held direction does not repeat.
			return ic.WasPressed;
		}

		//#### LEFT
		public bool GetDPADLEFT() {
			for ( int i = 1; i <= maxPlayers; i++ ) {
				if ( GetDPADLEFT(i) ) {
					return true;
				}
			}
			return false;
		}
		
		public bool GetDPADLEFT( int playerNum ) {
			InputDevice inputDevice = GetInputDevice( playerNum );
			if ( inputDevice == null ) {
				return false;
			}
			
			InputControl ic = inputDevice.DPadLeft;
			return ic.IsPressed;
		}
		
		public bool GetDPADLEFTDown() {
			for ( int i = 1; i <= maxPlayers; i++ ) {
				if ( GetDPADLEFTDown(i) ) {
					return true;
				}
			}
			return false;
		}
		
		public bool GetDPADLEFTDown( int playerNum ) {
			InputDevice inputDevice = GetInputDevice( playerNum );
			if ( inputDevice == null ) {
				return false;
			}
			
			InputControl ic = inputDevice.DPadLeft;
			return ic.WasPressed;
		}

		//#### RIGTH
		public bool GetDPADRIGHT() {
			for ( int i = 1; i <= maxPlayers; i++ ) {
				if ( GetDPADRIGHT(i) ) {
					return true;
				}
			}
			return false;
		}
		
		/// <summary>
		/// A missing device for this player reads as not pressed, like every per-player query
		/// above.
		/// </summary>
		public bool GetDPADRIGHT( int playerNum ) {
			InputDevice inputDevice = GetInputDevice( playerNum );
			if ( inputDevice == null ) {
				return false;
			}
			
			InputControl ic = inputDevice.DPadRight;
			return ic.IsPressed;
		}
		
		public bool GetDPADRIGHTDown() {
			for ( int i = 1; i <= maxPlayers; i++ ) {
				if ( GetDPADRIGHTDown(i) ) {
					return true;
				}
			}
			return false;
		}
		
		public bool GetDPADRIGHTDown( int playerNum ) {
			InputDevice inputDevice = GetInputDevice( playerNum );
			if ( inputDevice == null ) {
				return false;
			}
			
			InputControl ic = inputDevice.DPadRight;
			return ic.WasPressed;
		}
	#endregion

}
