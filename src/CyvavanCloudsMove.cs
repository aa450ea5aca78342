/*
 * Scrolls a cloud material's wave texture to follow the active aircraft's horizontal motion. Each
 * physics step outside replay, it estimates velocity from the aircraft's position change,
 * accumulates a scaled offset and writes its wrapped value to the material.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CyvavanCloudsMove : MonoBehaviour
{
	private Material mat;
	private Vector4 waveSpeed = new Vector4(4.0f, 2.0f, -4.0f, 3.0f);
	private Vector3 lastPosition = Vector3.zero;
	private Vector4 offset4;

	void Start()
	{
		// Uses the shared material, so the offset shows on every renderer using it.
		mat = GetComponent<Renderer>().sharedMaterial;
	}

	void FixedUpdate()
	{
		if (!Master.Replay)
		{
			Vector3 velocity = (Level.ActiveLevel.ActiveAircraft.transform.position - lastPosition) / Time.deltaTime;
			lastPosition = Level.ActiveLevel.ActiveAircraft.transform.position;
			float velocityForwardComponent = Vector3.Project(velocity, Vector3.back).magnitude;
			float velocityRightComponent = Vector3.Project(velocity, Vector3.right).magnitude;
			Vector3 crossForward = Vector3.Cross(velocity, Vector3.back);
			Vector3 crossRight = Vector3.Cross(velocity, Vector3.right);
			// The sign checks reduce to velocity z and x, so velocity (3,0,-4) yields forward -4,
			// right 3.
			if (crossRight.y < 0)
			{
				velocityForwardComponent = -velocityForwardComponent;
			}
			if (crossForward.y < 0)
			{
				velocityRightComponent = -velocityRightComponent;
			}
			offset4 += new Vector4(velocityRightComponent, velocityForwardComponent, velocityRightComponent, velocityForwardComponent) * (Time.deltaTime / 5000f);
			
			
			// Wrapping into [0,1) keeps shader offsets small; the unwrapped total keeps
			// accumulating.
			Vector4 offset = new Vector4(
				Mathf.Repeat(offset4.x, 1.0f),
				Mathf.Repeat(offset4.y, 1.0f),
				Mathf.Repeat(offset4.z, 1.0f),
				Mathf.Repeat(offset4.w, 1.0f)
				);
			mat.SetVector("_WaveOffset", offset);
		}
	}

}
