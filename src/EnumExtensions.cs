using UnityEngine;
using System;

/// <summary>
/// Letters map to 1 to 26; no member has the value 0.
/// </summary>
public enum LetterCode {
	A = 1,
	B = 2,
	C = 3,
	D = 4,
	E = 5,
	F = 6,
	G = 7,
	H = 8,
	I = 9,
	J = 10,
	K = 11,
	L = 12,
	M = 13,
	N = 14,
	O = 15,
	P = 16,
	Q = 17,
	R = 18,
	S = 19,
	T = 20,
	U = 21,
	V = 22,
	W = 23,
	X = 24,
	Y = 25,
	Z = 26
}

/// <summary>
/// Values must match the layer indices set up in the Unity project.
/// </summary>
public enum CustomLayers {
	TERRAIN = 8, // Attraction everything normal
	STATIC_OBSTACLES_CLIMBABLE = 9, // Attraction everything normal
	STATIC_OBSTACLES_NON_CLIMBABLE = 10, // Attraction everything normal
	OVERLAY = 11, // Overlay layer for overlay camera
    TBodyParts = 15,
    IgnoreUSequencer = 18, // Layer ignored by the USequencer cameras
	MEGA_PROPS = 19, // Attraction everything normal
	BIG_PROPS = 20, // Attraction everything normal
	SMALL_PROPS = 21, // Attraction everything normal
	STATIC_OBSTACLES_CAM_NON_OBSTRUCT = 23 // Attraction everything normal

}

public enum CurvyOrientation {
	None, 
	Tangent, 
	ControlPoints
}

public enum CurvyOrientationSwirl {
	None, 
	Segment, 
	Spline
}

public enum CurvyClamping {
	Clamp, 
	Loop, 
	PingPong
}

public enum CurvyInterpolation {
	Linear, 
	CatmulRom, 
	TCB, 
	Bezier
}

public enum CurvyInitialUpDefinition {
	ControlPoint,
	MinAxis
}

/// <summary>
/// Curve starts at 2, so bit 1 belongs to no member; All sets the low 16 bits.
/// </summary>
[System.Flags]
public enum CurvySplineGizmos {
	None = 0, 
	Curve = 2, 
	Approximation = 4, 
	Tangents = 8, 
	Orientation = 16, 
	Labels = 32, 
	UserValues = 64, 
	Network = 128, 
	All = 65535
}
