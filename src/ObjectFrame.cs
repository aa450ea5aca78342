using UnityEngine;

// Frame di replay di un oggetto
public class ObjectFrame
{
	public Vector3 Position;
	public Quaternion Rotation;
	public string Events = string.Empty;
}
