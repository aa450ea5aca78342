// The start: builds one scene with every script of src/ the way Unity loads a scene (objects
// inactive, inspector fields set, then activated) and runs it on the stand-in's player loop for three
// seconds at 60 frames a second. It plays no game. The first argument, when given, is the remote
// config's URL prefix.
using System;
using System.Threading;
using UnityEngine;

GameObject Create(string name, Transform parent)
{
	GameObject go = new GameObject(name);
	// A root starts inactive, so nothing added to it or its children wakes before its fields are
	// set below. A child stays active itself and wakes together with its root.
	if (parent == null)
	{
		go.SetActive(false);
	}
	else
	{
		go.transform.SetParent(parent);
	}
	return go;
}

// Level and aircraft
GameObject level = Create("Level", null);
GameObject aircraft = Create("F18", null);
Aereo aereo = aircraft.AddComponent<Aereo>();
aircraft.AddComponent<Collisione>();
// The hook's local position is set after parenting, so it is relative to the aircraft.
aereo.Wire = Create("Hook", aircraft.transform).transform;
aereo.Wire.localPosition = new Vector3(0.0f, -1.0f, -6.0f);
level.AddComponent<Level>().ActiveAircraft = aereo;

GameObject canopy = Create("Canopy", aircraft.transform);
canopy.AddComponent<AudioSource>();
// The canopy test shows that Open and Close move it while disabled and that it ends disabled
// again.
canopy.AddComponent<CockpitMove>().enabled = false;

GameObject wheel = Create("Wheel", aircraft.transform);
wheel.AddComponent<WheelCollider>();
wheel.AddComponent<WheelSmoke>();
Create("Smoke", wheel.transform).AddComponent<ParticleEmitter>();

// Carrier and its wire
GameObject carrier = Create("Carrier", null);
GameObject wire = Create("Wire1", carrier.transform);
wire.AddComponent<LineRenderer>();
CarrierWire carrierWire = wire.AddComponent<CarrierWire>();
carrierWire.WireNumber = 1;
carrierWire.WireEndA = Create("WireEndA", carrier.transform).transform;
carrierWire.WireEndA.localPosition = new Vector3(-15.0f, 20.0f, -60.0f);
carrierWire.WireEndB = Create("WireEndB", carrier.transform).transform;
carrierWire.WireEndB.localPosition = new Vector3(15.0f, 20.0f, -60.0f);
// The carrier moves last. Its children keep their local positions, so the wire ends sit at (±15,
// 20, 1940) in world space.
carrier.transform.position = new Vector3(0.0f, 0.0f, 2000.0f);

// Escort, clouds, pool, music, remote config
GameObject e767 = Create("E767", null);
e767.transform.position = new Vector3(0.0f, 3000.0f, -5000.0f);
e767.AddComponent<E767>();

GameObject clouds = Create("Clouds", null);
clouds.AddComponent<Renderer>().sharedMaterial = new Material();
clouds.AddComponent<CyvavanCloudsMove>();

GameObject pool = Create("Pool", null);
// Each missile is inactive itself, so activating the pool root does not wake it.
for (int i = 0; i < 3; i++)
{
	Create("Missile", pool.transform).SetActive(false);
}
pool.AddComponent<GameObjectPool>();

GameObject music = Create("Music", null);
music.AddComponent<AudioSource>();
RandomMusic randomMusic = music.AddComponent<RandomMusic>();
randomMusic.ClipResources = new[] { "music/track1", "music/track2" };

GameObject config = Create("RemoteConfig", null);
RemoteConfig remoteConfig = config.AddComponent<RemoteConfig>();
// Without an argument, the component keeps its own prefix.
if (args.Length > 0)
{
	remoteConfig.ConfigUrlPrefix = args[0];
}

// World around Rome, and the map zoomed in on its tile
GameObject world = Create("World", null);
RW_WorldManager worldManager = world.AddComponent<RW_WorldManager>();
worldManager.CurrentLatitude = 41.9028f;
worldManager.CurrentLongitude = 12.4964f;
worldManager.settings = Resources.Load("rworld/settings") as Texture2D;

GameObject map = Create("Map", null);
map.transform.localPosition = new Vector3(-0.219f, -0.595f, 0.0f);
GameObject mapCamera = Create("MapCamera", null);
mapCamera.AddComponent<Camera>().orthographicSize = 0.03f;
GameObject detail = Create("MapDetail", map.transform);
Renderer detailRenderer = detail.AddComponent<Renderer>();
MapDetail mapDetail = detail.AddComponent<MapDetail>();
mapDetail.map = map.transform;
mapDetail.cameraRef = mapCamera.GetComponent<Camera>();
mapDetail.emptyElevationMap = Resources.Load("rworld/heights/heightdata_0") as TextAsset;
mapDetail.Airspace00 = Create("Airspace00", detail.transform).AddComponent<MeshFilter>();
mapDetail.Airspace10 = Create("Airspace10", detail.transform).AddComponent<MeshFilter>();
mapDetail.Airspace01 = Create("Airspace01", detail.transform).AddComponent<MeshFilter>();
mapDetail.Airspace11 = Create("Airspace11", detail.transform).AddComponent<MeshFilter>();
mapDetail.mapMove = map.AddComponent<MapMove>();
mapDetail.mapMove.mapDetail = mapDetail;

// Activation wakes each root's behaviours in this order, after every field above is set. MapDetail
// is not listed because it wakes with its parent, map. mapCamera comes before map.
foreach (GameObject root in new[] { level, aircraft, carrier, e767, clouds, pool, music, config, world, mapCamera, map })
{
	root.SetActive(true);
}

// The host starts the music
randomMusic.Play();

// 180 frames of 1/60 s make three seconds of game time.
for (int frame = 0; frame < 180; frame++)
{
	PlayerLoop.RunFrame(1.0f / 60.0f);
	// 1000 / 60 is 16 by integer division, so each frame waits 16 ms rather than 16.7 ms.
	Thread.Sleep(1000 / 60);
}

RW_WorldPart current = worldManager.CurrentWorldPart;
Console.WriteLine("E-767 at " + e767.transform.position);
Console.WriteLine(string.Format("World: {0}x{1} pixels of the 3x3 tiles around tile {2},{3} ({4}, texture set {5}); {6} airports, {7} buildings, {8} weathers, {9} waypoints here",
	worldManager.World.width, worldManager.World.height, current.QuadroX, current.QuadroY, current.WorldArea, current.TextureSet,
	worldManager.Airports.Count, worldManager.Buildings.Count, worldManager.Weathers.Count, current.GetWaypoints().Count));
Console.WriteLine("Music: " + music.GetComponent<AudioSource>().clip.name + (music.GetComponent<AudioSource>().isPlaying ? " playing" : " stopped"));
Console.WriteLine("Detailed map " + (detailRenderer.enabled ? "shows" : "hidden") + (Master.isDetailedMapAvailable() ? "" : " (lite version)"));
