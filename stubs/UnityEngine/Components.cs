// Stand-in for Unity: the built-in components that the scripts look up. They keep their state for
// the scripts to read; nothing is drawn, simulated or heard.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		readonly Dictionary<string, object> properties = new Dictionary<string, object>();

		public void SetTexture(string propertyName, Texture2D texture) { properties[propertyName] = texture; }
		public Texture2D GetTexture(string propertyName) { return properties.GetValueOrDefault(propertyName) as Texture2D; }
		public void SetVector(string propertyName, Vector4 vector) { properties[propertyName] = vector; }
		public Vector4 GetVector(string propertyName) { return (Vector4)properties.GetValueOrDefault(propertyName, new Vector4()); }
	}

	public class Renderer : Component
	{
		public bool enabled { get; set; } = true;
		public Material sharedMaterial { get; set; }

		public Material material
		{
			// This returns the shared material itself. Unity gives the renderer its own copy on
			// first read.
			get { return sharedMaterial ?? (sharedMaterial = new Material()); }
		}
	}

	public class LineRenderer : Renderer
	{
		readonly List<Vector3> positions = new List<Vector3>();

		public bool useWorldSpace { get; set; } = true;
		public int positionCount { get { return positions.Count; } }

		public void SetVertexCount(int count)
		{
			while (positions.Count < count)
			{
				positions.Add(Vector3.zero);
			}
			positions.RemoveRange(count, positions.Count - count);
		}

		public void SetPosition(int index, Vector3 position) { positions[index] = position; }
		public Vector3 GetPosition(int index) { return positions[index]; }
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh { get; set; }
	}

	public class Camera : Behaviour
	{
		public float orthographicSize { get; set; } = 5f;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public bool isPlaying { get; private set; }
		bool paused;

		public void Play() { isPlaying = true; paused = false; }
		public void Pause() { paused |= isPlaying; isPlaying = false; }
		public void UnPause() { isPlaying |= paused; paused = false; }
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
	}

	public class WheelCollider : Collider
	{
	}

	public class ParticleEmitter : Component
	{
		public bool emit { get; set; }
	}
}
