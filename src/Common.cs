/*
 * Two enums that name random-move coordinate planes and fade-in/out timing modes.
 */
using UnityEngine;


public enum RandomMoveCoordinates
{
	None = 0,		
	XY,		
	XZ,
	YZ,
	XYZ
}

public enum FadeInOutStatus
{
	In,
	Out,
	InOut,
	In_OutAfterCollision,
	InAfterCollision,
	OutAfterCollision,
	InOutAfterCollision
}
