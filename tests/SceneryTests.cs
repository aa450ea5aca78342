/*
 * Tests scenery scripts: the cloud material's offset following the aircraft, the E767's flight and
 * replay, the object pool, and random music. The pool and music tests call the scripts directly
 * and run no frames.
 */
using UnityEngine;
using Xunit;

public class SceneryTests : SceneTest
{
	[Fact]
	public void Clouds()
	{
		Aereo aereo = Aircraft();
		GameObject clouds = Create("Clouds");
		Material material = new Material();
		clouds.AddComponent<Renderer>().sharedMaterial = material;
		clouds.AddComponent<CyvavanCloudsMove>();
		clouds.SetActive(true);

		// Westwards and northwards: the negative x speed wraps below 1
		for (int i = 0; i < 100; i++)
		{
			// The aircraft moves -1000 in x and 500 in z in all; the offset is expected at 0.8 and
			// 0.1, the negative x wrapped into 0 to 1, with z and w repeating x and y.
			aereo.transform.position += new Vector3(-10f, 0f, 5f);
			Frames(1);
		}
		Vector4 offset = material.GetVector("_WaveOffset");
		Assert.Equal(0.8f, offset.x, 3);
		Assert.Equal(0.1f, offset.y, 3);
		Assert.Equal(0.8f, offset.z, 3);
		Assert.Equal(0.1f, offset.w, 3);

		// In replay, movement leaves the offset alone.
		Master.Replay = true;
		aereo.transform.position += new Vector3(-100f, 0f, 0f);
		Frames(10);
		Assert.Equal(0.8f, material.GetVector("_WaveOffset").x, 3);
	}

	[Fact]
	public void E767()
	{
		GameObject plane = Create("E767");
		// Turned to face +x, it is expected to cover 150 along x in one second.
		plane.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
		E767 e767 = plane.AddComponent<E767>();
		plane.SetActive(true);

		Frames(60);
		AssertNear(new Vector3(150f, 0f, 0f), plane.transform.position);
		ObjectFrame frame = e767.RecordReplayFrame();

		Master.Paused = true;
		Frames(60);
		AssertNear(new Vector3(150f, 0f, 0f), plane.transform.position);

		Master.Paused = false;
		Frames(60);
		plane.transform.rotation = Quaternion.identity;
		// After another second of flight, the recorded frame restores both position and the
		// 90-degree heading.
		e767.SetReplayFrame(frame);
		AssertNear(new Vector3(150f, 0f, 0f), plane.transform.position);
		Assert.Equal(90f, plane.transform.rotation.eulerAngles.y, 2);
	}

	static GameObjectPool Pool(int size)
	{
		GameObject pool = Create("Pool");
		for (int i = 0; i < size; i++)
		{
			// Inactive children are what the pool hands out.
			Create("Missile", pool.transform).SetActive(false);
		}
		GameObjectPool gameObjectPool = pool.AddComponent<GameObjectPool>();
		pool.SetActive(true);
		return gameObjectPool;
	}

	[Fact]
	public void ObjectPool()
	{
		GameObjectPool pool = Pool(2);
		GameObject missile = pool.PoolInstantiate(new Vector3(1f, 2f, 3f), Quaternion.identity);
		Assert.True(missile.activeSelf);
		AssertNear(new Vector3(1f, 2f, 3f), missile.transform.position);

		GameObject other = new GameObject("Other");
		// An object outside the pool is refused and left active.
		Assert.False(pool.PoolDestroy(other));
		Assert.True(other.activeSelf);
		Assert.True(pool.PoolDestroy(missile));
		Assert.False(missile.activeSelf);
		// The returned missile is handed out again.
		Assert.Same(missile, pool.PoolInstantiate(Vector3.zero, Quaternion.identity));
	}

	[Fact]
	public void ObjectPoolGivesNullWhenAllAreInUse()
	{
		GameObjectPool pool = Pool(2);
		Assert.NotNull(pool.PoolInstantiate(Vector3.zero, Quaternion.identity));
		Assert.NotNull(pool.PoolInstantiate(Vector3.zero, Quaternion.identity));
		// With both in use the third request gets null.
		Assert.Null(pool.PoolInstantiate(Vector3.zero, Quaternion.identity));
	}

	[Fact]
	public void Music()
	{
		GameObject go = Create("Music");
		AudioSource source = go.AddComponent<AudioSource>();
		RandomMusic music = go.AddComponent<RandomMusic>();
		music.ClipResources = new[] { "music/track1", "music/track2" };
		go.SetActive(true);

		music.Play();
		Assert.True(source.isPlaying);
		// Clip names lack the music/ folder.
		Assert.Contains("music/" + source.clip.name, music.ClipResources);

		source.Pause();
		source.clip = null;
		music.ClipResources = new string[0];
		// With no resources Play starts nothing and sets no clip.
		music.Play();
		Assert.False(source.isPlaying);
		Assert.Null(source.clip);
	}
}
