/*
 * Holds a serializable position and rotation pair as one value.
 */
using UnityEngine;
[System.Serializable]
public struct CameraSettings
{
	public Vector3 Position;
	
	public Quaternion Rotation;
	
}
