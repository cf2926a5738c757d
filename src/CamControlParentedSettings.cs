/*
 * Holds the tunable values CamControlParented reads on every tick: camera offsets, rotation and
 * follow speeds, surface tilt, field of view, and the shred and throw framings. Each field carries
 * a TweakableParam attribute with two numbers. TempCamHeightSetting overwrites camHeight,
 * cameraLookAhead and speedBackupRolling at runtime, so values set here can be replaced.
 */
using UnityEngine;

public class CamControlParentedSettings : MonoBehaviour {
    [TweakableParam (0.0f, 1.0f)]
    public bool tiltCamRigToSurface = false;
    
    [TweakableParam(0.0f, 170.0f)]
    public float fieldOFView = 60.0f;

    [TweakableParam (0.0f, 10.0f)]
    public float fieldOFViewZoomSpeed = 4.0f;

    [TweakableParam (0.0f, 1000.0f)]
    public float manualRotaSpeed = 100.0f;

    /// <summary>
    /// Also serves as the ray length in both occlusion searches.
    /// </summary>
    [TweakableParam (0.0f, 10.0f)]
    public float groundDist = 4.0f;

    [TweakableParam (0.0f, 10.0f)]
    public float camHeight = 2.0f;

    [TweakableParam(0.0f, 10.0f)]
    public float groundDistCompensating = 4.0f;

    [TweakableParam(0.0f, 10.0f)]
    public float camHeightCompensating = 2.0f;

    [TweakableParam(0.0f, 180.0f)]
    public float shreadCameraAngle = 70.0f;

    [TweakableParam(0.0f, 20.0f)]
    public float shreadMinDistance = 2.0f;

    [TweakableParam(0.0f, 10.0f)]
    public float preRollRotationSpeed = 2.0f;

    /// <summary>
    /// Multiplies the follow speed in the yaw rate, so faster following turns the rig faster.
    /// </summary>
    [TweakableParam (0.0f, 1.0f)]
    public float preRollRotationDepOnMoveSpeed = 2.0f;

    [TweakableParam(0.0f, 50.0f)]
    public float speedBackupRolling = 0.1f;

    [TweakableParam(0.0f, 20.0f)]
    public float cameraLookAhead = 3.0f;

    [TweakableParam(0.0f, 10.0f)]
    public float speedForwardRolling = 1.0f;

    [TweakableParam(0.0f, 50.0f)]
    public float speedForwardFlying = 1.0f;

    [TweakableParam(0.0f, 10.0f)]
    public float additionalBlockedSpeed = 1.0f;

    [TweakableParam(0.0f, 10.0f)]
    public float tUnderFingerCompensation = 40.0f;

    [TweakableParam(0.0f, 10.0f)]
    public float tiltToSurfaceDegree = 1.0f;


    /// <summary>
    /// Used as a fixed fraction per tick, not scaled by time.
    /// </summary>
    [TweakableParam(0.0f, 1.0f)]
    public float tiltToSurfaceSlerp = 0.2f;

    [TweakableParam(0.0f, 5.0f)]
    public float throwCamOffsetZ = 1.0f;

    [TweakableParam(0.0f, 5.0f)]
    public float throwCamOffsety = 1.0f;

	[TweakableParam(0.0f, 5.0f)]
	public float throwCamOTilt = -10f;


    
}
