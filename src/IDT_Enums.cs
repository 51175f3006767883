/*
 * Nested enumerations grouped under one class. Each member's integer value is its position in the
 * list, so reordering members changes the numbers that are stored or serialized.
 */
using UnityEngine;

public class IDT_Enums {

	public enum EUVChannel {
		UV,
		UV2
	}

	public enum EShiftChannels {
		TEXTURE,
		UV
	}

	public enum ERNSMapping {
		CONTINUOUS,
		SECTIONS
	}

	public enum ERNSRiderState {
		PLAYING,
		PAUSED,
		STOPPED
	}

	public enum ENoteType {
		/// <summary>
		/// NONE is 0, the default for any unset field of this type.
		/// </summary>
		NONE,
		INFO,
		WARNING,
		ERROR
	}

	public enum EMaterialInstance {
		INSTANCE,
		SHARED
	}

	public enum EMeshAnchor {

		CENTER,

		TOP_LEFT,
		TOP_MIDDLE,
		TOP_RIGHT,

		MIDDLE_LEFT,  
		MIDDLE_RIGHT,

		BOTTOM_LEFT,
		BOTTOM_MIDDLE,
		BOTTOM_RIGHT
	}

	public enum EWorldAxes {

		X_PLUS,
		X_MINUS,
		Y_PLUS,
		Y_MINUS,
		Z_PLUS,
		Z_MINUS
	}

	public enum EWorldPlanes {
		XY,
		XZ,
		YZ
	}
}
