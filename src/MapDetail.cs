/*
 * Shows a 1024×1024 height texture built from a 4×4 block of 256×256 tiles starting at the map's
 * current grid cell, and, at closer zoom, four airspace meshes. isMapMoving is the entry point: it
 * turns the map's local position into a wrapped cell (columns 0–63, rows 0–41) and stamps
 * loadRequestReference on every cell change. It then starts LoadDetail or UpdateAirspace
 * coroutines. Both coroutines wait across frames and, after each wait, compare the stamp or the
 * airspace cell, so a newer request makes stale work stop or drop its result. Start creates the
 * World texture, which LoadDetail writes into.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;

public class MapDetail : MonoBehaviour
{
    public MapMove mapMove;
    public Transform map;
    /// <summary>
    /// Current grid cell of the map, recomputed on every isMapMoving call.
    /// </summary>
    private int quadro_x = 6;
    private int quadro_y = 6;

    public Camera cameraRef;
    public MeshFilter Airspace00;
    public MeshFilter Airspace10;
    public MeshFilter Airspace01;
    public MeshFilter Airspace11;

    /// <summary>
    /// Cell the last detail load was started for; -100 matches no cell, so the first call always
    /// counts as a change.
    /// </summary>
    private int old_quadroX = -100;
    private int old_quadroY = -100;

    /// <summary>
    /// Cell whose airspace meshes are shown or loading; -1 means none, and resetting to -1 makes
    /// running UpdateAirspace coroutines discard their meshes.
    /// </summary>
    private int airspace_quadro_x = -1;
    private int airspace_quadro_y = -1;

    /// <summary>
    /// Stamp of the latest cell change; each LoadDetail copies it at start and abandons its work
    /// once the field differs.
    /// </summary>
    private float loadRequestReference = 0f;

    private Texture2D World;
    /// <summary>
    /// Cell the World texture fully holds; -100 marks it invalid so no one-row or one-column shift
    /// is built on partial content.
    /// </summary>
    private int textured_QuadroX = -100;
    private int textured_QuadroY = -100;

    /// <summary>
    /// Height tiles keyed by resource path, including the empty fallback for missing tiles, trimmed
    /// to 12 entries after each load.
    /// </summary>
    private Dictionary<string,TextAsset> assetCache = new Dictionary<string,TextAsset>();

    Vector3 currentMapDelta;
    /// <summary>
    /// Offset the detail quad takes once the pending load publishes; currentMapDelta keeps the one
    /// last applied.
    /// </summary>
    Vector3 newDetailMapDelta;
    public TextAsset emptyElevationMap;

    // Use this for initialization
    void Start ()
    {
        // Without detailed map data the renderer stays hidden and World is never created;
        // isMapMoving starts LoadDetail only under the same check.
        if (!Master.isDetailedMapAvailable())
        {
            GetComponent<Renderer>().enabled = false;
        }
        else 
        {
            GetComponent<Renderer>().enabled = true;
            
            // The renderer is switched off again below and only LoadDetail enables it after a
            // completed load.
            World = new Texture2D(1024, 1024, TextureFormat.RGB24, false);
            GetComponent<Renderer>().material.SetTexture("_MainTex", World);
            
            GetComponent<Renderer>().enabled = false;

            loadRequestReference = 0f;
        }
    }
    
    public void isMapMoving( bool isMoving ) {

        if (!this.enabled) return;
        // Worked example: localPosition.x 0.125 gives mp.x 0, tx 2, 2/0.0625 = 32, so quadro_x =
        // 64 − 32 − 4 = 28; mp.y 0 gives 1.3125/0.0625 = 21, so quadro_y = 41 − 21 − 1 = 19.
        Vector3 mp = map.localPosition - new Vector3(0.125f, 0.0f, 0.0f);
        float tx = mp.x + 2.0f;
        // Adding 4 lifts a negative tx, and the modulo and loop below fold any remaining
        // out-of-range column into 0–63.
        if (tx < 0.0f)
            tx += 4.0f;
        quadro_x = 64 - (int)(tx / 0.0625f) - 4;
        quadro_x = quadro_x % 64;
        while (quadro_x < 0) quadro_x += 64;

        quadro_y = 41 - (int)((mp.y + 1.3125f) / 0.0625f);
        quadro_y -= 1;
        if (quadro_y < 0) quadro_y += 42;

        // The stamp is renewed on every cell change, even while moving, so a LoadDetail already
        // running stops at its next check.
        if (quadro_x != old_quadroX || quadro_y != old_quadroY) {
            loadRequestReference = Time.time;

            // Loading waits until movement stops and the camera is zoomed in; old_quadro is
            // updated only here, so cells passed while moving keep counting as changes until a
            // load starts.
            if (!isMoving && cameraRef.orthographicSize < 0.1f) {
                // For cell 28,19 this gives ((28−30)/64, (19−19)/42, −0.01) = (−0.03125, 0,
                // −0.01).
                Vector3 _newDelta = new Vector3( (quadro_x-30) * 1f/64f, (quadro_y-19) * 1f/42f, -0.01f);
                // When localPosition.x is above 1.9375 or below −2.0625, the offset is moved one
                // whole unit against that side.
                if (map.localPosition.x > (-0.0625f+2f))
                    _newDelta = _newDelta - Vector3.right;
                if (map.localPosition.x < (-0.0625f-2f))
                    _newDelta = _newDelta + Vector3.right;
                this.newDetailMapDelta = _newDelta;

                old_quadroX = quadro_x;
                old_quadroY = quadro_y;

                if (Master.isDetailedMapAvailable()) {
                    StartCoroutine(LoadDetail());
                }
            }
            else if (cameraRef.orthographicSize >= 0.1f) 
            {
                // Reached only when zoomed out; zoomed in but still moving leaves the quad showing
                // its previous texture.
                GetComponent<Renderer>().enabled = false;
            }
        }

        // Airspace needs the closer 0.04 zoom and reloads whenever the cell differs from the
        // requested one, whether or not the map is moving.
        if (cameraRef.orthographicSize < 0.04f) {
            if (airspace_quadro_x != quadro_x || airspace_quadro_y != quadro_y) 
            {
                Debug.Log(string.Format("LOAD QX:{0} QY:{1} AQX:{2} AQY:{3} cameraRef.orthographicSize:{4}", quadro_x, quadro_y, airspace_quadro_x, airspace_quadro_y, cameraRef.orthographicSize));
                StartCoroutine(UpdateAirspace(quadro_x, quadro_y));
            }
        }
        else
        {
            // Zoomed out: the four meshes are cleared once and the cell reset to -1, which also
            // makes any running UpdateAirspace drop its results.
            if ((airspace_quadro_x != -1) || (airspace_quadro_y != -1)) 
            {
                Debug.Log(string.Format("DISABLE QX:{0} QY:{1} AQX:{2} AQY:{3} cameraRef.orthographicSize:{4}", quadro_x, quadro_y, airspace_quadro_x, airspace_quadro_y, cameraRef.orthographicSize));
                this.Airspace00.sharedMesh = null;
                this.Airspace10.sharedMesh = null;
                this.Airspace01.sharedMesh = null;
                this.Airspace11.sharedMesh = null; 
				
                airspace_quadro_x = -1;
                airspace_quadro_y = -1;
            }
        }
    }

    /// <summary>
    /// Loads four meshes one after another across frames, for the cells one and two past the
    /// current cell; cell 28,19 gives paths ending in 29_20, 30_20, 29_21 and 30_21.
    /// </summary>
    IEnumerator UpdateAirspace(int qx, int qy) 
    {
        // Recorded before the first wait so later isMapMoving calls for the same cell do not start
        // another load.
        this.airspace_quadro_x = qx;
        this.airspace_quadro_y = qy;
		
		
        string request_Airspace00 = String.Format("rworld/menu/Airspaces/Airspaces_{0:00}_{1:00}", quadro_x + 1, quadro_y + 1);
		
        // Each mesh is loaded only if the view is still on the requested tile, and assigned only if
        // no zoom out or newer load has replaced the request meanwhile.
        if ((qx == quadro_x) && (qy == quadro_y)) 
        {
            ResourceRequest requestedAirspace00 = Resources.LoadAsync(request_Airspace00, typeof(Mesh));
            yield return requestedAirspace00;
            if ((qx == airspace_quadro_x) && (qy == airspace_quadro_y))
                this.Airspace00.sharedMesh = requestedAirspace00.asset as Mesh;
        }

        string request_Airspace10 = String.Format("rworld/menu/Airspaces/Airspaces_{0:00}_{1:00}", quadro_x + 2, quadro_y + 1);
        if ((qx == quadro_x) && (qy == quadro_y)) 
        {
            ResourceRequest requestedAirspace10 = Resources.LoadAsync(request_Airspace10, typeof(Mesh));
            yield return requestedAirspace10;
            if ((qx == airspace_quadro_x) && (qy == airspace_quadro_y))
                this.Airspace10.sharedMesh = requestedAirspace10.asset as Mesh;
        }
		
        string request_Airspace01 = String.Format("rworld/menu/Airspaces/Airspaces_{0:00}_{1:00}", quadro_x + 1, quadro_y + 2);
        if ((qx == quadro_x) && (qy == quadro_y)) 
        {
            ResourceRequest requestedAirspace01 = Resources.LoadAsync(request_Airspace01, typeof(Mesh));
            yield return requestedAirspace01;
            if ((qx == airspace_quadro_x) && (qy == airspace_quadro_y))
                this.Airspace01.sharedMesh = requestedAirspace01.asset as Mesh;
        }
		
        string request_Airspace11 = String.Format("rworld/menu/Airspaces/Airspaces_{0:00}_{1:00}", quadro_x + 2, quadro_y + 2);
        if ((qx == quadro_x) && (qy == quadro_y)) 
        {
            ResourceRequest requestedAirspace11 = Resources.LoadAsync(request_Airspace11, typeof(Mesh));
            yield return requestedAirspace11;
            if ((qx == airspace_quadro_x) && (qy == airspace_quadro_y))
                this.Airspace11.sharedMesh = requestedAirspace11.asset as Mesh;
			
            Debug.Log(string.Format("BEFORE SAVING QX:{0} QY:{1} AQX:{2} AQY:{3} cameraRef.orthographicSize:{4}", quadro_x, quadro_y, airspace_quadro_x, airspace_quadro_y, cameraRef.orthographicSize));
            Debug.Log(string.Format("POST SAVING QX:{0} QY:{1} AQX:{2} AQY:{3} cameraRef.orthographicSize:{4}", quadro_x, quadro_y, airspace_quadro_x, airspace_quadro_y, cameraRef.orthographicSize));
        }
    }

    /// <summary>
    /// Each block (blockX, blockY) holds the height tile of cell (requestX + blockX, requestY +
    /// blockY), wrapped. The texture therefore covers four columns and four rows starting at the
    /// cell current when the call began.
    /// </summary>
    IEnumerator LoadDetail()
    {
        // Any later cell change makes this copy stale, and every check below then abandons the
        // load.
        float reference = loadRequestReference;

        int request_quadroX = quadro_x;
        int request_quadroY = quadro_y;

        bool shifted = false;

        // When only the row changed by one, existing pixels move by 256 rows and just the four
        // newly exposed blocks are loaded instead of sixteen.
        if (request_quadroX == textured_QuadroX) {
            if (request_quadroY == (textured_QuadroY + 1) || request_quadroY == (textured_QuadroY - 1)) {
                shifted = true;
                int blockY = 0;
                if (request_quadroY == (textured_QuadroY + 1)) {
                    // One row up: rows 256–1023 move to 0–767 and block row 3 receives cell row
                    // request+3; GetPixels returns a copy, so the overlapping ranges stay intact.
                    World.SetPixels(0, 0, 1024, 768, World.GetPixels(0, 256, 1024, 768));
                    blockY = 3;
                }
                else {
                    // One row down: rows 0–767 move to 256–1023 and block row 0 receives the
                    // requested row itself.
                    World.SetPixels(0, 256, 1024, 768, World.GetPixels(0, 0, 1024, 768));   
                    blockY = 0;
                }

                // Invalidated before the first wait, so an abandoned shift leaves a texture the
                // next load rebuilds in full.
                textured_QuadroX = textured_QuadroY = -100;
                int ty = WrapQuadroY(request_quadroY + blockY);
                for (int blockX = 0; blockX < 4; blockX++) {
                    // Waiting a frame per block spreads decoding out and lets isMapMoving renew
                    // the stamp in between.
                    yield return null;
                    if (reference != loadRequestReference)
                        break;

                    int tx = WrapQuadroX(request_quadroX + blockX);
                    string key = String.Format ("rworld/heights/heightdata_{0:00}_{1:00}", tx, ty);
                    TextAsset asset;

                    // A cache miss tries Resources, then the asset bundle, then emptyElevationMap,
                    // and caches the result either way so missing tiles are not searched again.
                    if (assetCache.ContainsKey(key)) {
                        asset = assetCache[key];
                    } else {
                        ResourceRequest requestAsset = Resources.LoadAsync(key, typeof(TextAsset));
                        yield return requestAsset;

                        if (requestAsset.asset == null)
                        {
                            // Try loading from asset bundles
                            AssetBundleRequest requestAssetFromBundle = BundleCache.LoadFromBundleAsync ("rworld/heights", String.Format ("heightdata_{0:00}_{1:00}", tx, ty), "scene6resources");
                            yield return requestAssetFromBundle;

                            asset = requestAssetFromBundle != null ? requestAssetFromBundle.asset as TextAsset : null;
                        }
                        else
                        {
                            asset = requestAsset.asset as TextAsset;
                        }

                        if (asset == null) {
                            asset = emptyElevationMap;
                        }

                        assetCache[key] = asset;
                    }

                    // Checked again because the loads above can span several frames.
                    if (reference != loadRequestReference)
                        break;

                    // Write to memory
                    WritePixel(asset, blockX, blockY);
                }
            }
        }
        else if (request_quadroY == textured_QuadroY) 
        {
            // The same shortcut for a one-column change, moving 256-pixel columns sideways and
            // loading one new block column.
            if (request_quadroX == (textured_QuadroX + 1) || request_quadroX == (textured_QuadroX - 1)) {
                shifted = true;
                int blockX = 0;

                if (request_quadroX == (textured_QuadroX + 1)) {
                    // One column right: columns 256–1023 move to 0–767 and block column 3 receives
                    // cell column request+3.
                    World.SetPixels(0, 0, 768, 1024, World.GetPixels(256, 0, 768, 1024));
                    blockX = 3;
                }
                else {
                    World.SetPixels(256, 0, 768, 1024, World.GetPixels(0, 0, 768, 1024));   
                    blockX = 0;
                }

                textured_QuadroX = textured_QuadroY = -100;
                int tx = WrapQuadroX(request_quadroX + blockX);
                for (int blockY = 0; blockY < 4; blockY++) {
                    yield return null;
                    if (reference != loadRequestReference)
                        break;

                    int ty = WrapQuadroY(request_quadroY + blockY);
                    string key = String.Format ("rworld/heights/heightdata_{0:00}_{1:00}", tx, ty);
                    TextAsset asset;

                    if (assetCache.ContainsKey(key)) {
                        asset = assetCache[key];
                    } else {
                        ResourceRequest requestAsset = Resources.LoadAsync(key, typeof(TextAsset));
                        yield return requestAsset;

                        if (requestAsset.asset == null)
                        {
                            // Try loading from asset bundles
                            AssetBundleRequest requestAssetFromBundle = BundleCache.LoadFromBundleAsync ("rworld/heights", String.Format ("heightdata_{0:00}_{1:00}", tx, ty), "scene6resources");
                            yield return requestAssetFromBundle;

                            asset = requestAssetFromBundle != null ? requestAssetFromBundle.asset as TextAsset : null;
                        }
                        else
                        {
                            asset = requestAsset.asset as TextAsset;
                        }

                        if (asset == null) {
                            asset = emptyElevationMap;
                        }

                        assetCache[key] = asset;
                    }

                    if (reference != loadRequestReference)
                        break;

                    // Write to memory
                    WritePixel(asset, blockX, blockY);
                }
            }
        }

        // Full rebuild for the first load, a jump of more than one cell, a diagonal move, or after
        // an abandoned load invalidated the texture.
        if (!shifted)
        {
            textured_QuadroX = textured_QuadroY = -100;
            for (int blockX = 0 ; blockX < 4 ; ++blockX) 
            {
                int tx = WrapQuadroX(request_quadroX + blockX);
                // A break in the inner loop leaves only that column, so the stamp is checked here
                // too to stop the outer loop.
                if (reference != loadRequestReference)
                    break;

                for (int blockY = 0; blockY < 4; blockY++) {
                    yield return null;
                    if (reference != loadRequestReference)
                        break;

                    int ty = WrapQuadroY(request_quadroY + blockY);
                    string key = String.Format ("rworld/heights/heightdata_{0:00}_{1:00}", tx, ty);
                    TextAsset asset;

                    if (assetCache.ContainsKey(key)) {
                        asset = assetCache[key];
                    } else {
                        ResourceRequest requestAsset = Resources.LoadAsync(key, typeof(TextAsset));
                        yield return requestAsset;

                        if (requestAsset.asset == null)
                        {
                            // Try loading from asset bundles
                            AssetBundleRequest requestAssetFromBundle = BundleCache.LoadFromBundleAsync ("rworld/heights", String.Format ("heightdata_{0:00}_{1:00}", tx, ty), "scene6resources");
                            yield return requestAssetFromBundle;

                            asset = requestAssetFromBundle != null ? requestAssetFromBundle.asset as TextAsset : null;
                        }
                        else
                        {
                            asset = requestAsset.asset as TextAsset;
                        }

                        if (asset == null) {
                            asset = emptyElevationMap;
                        }

                        assetCache[key] = asset;
                    }

                    if (reference != loadRequestReference)
                        break;

                    // Write to memory
                    WritePixel(asset, blockX, blockY);
                }
            }
        }

        // Caps the cache at 12 tiles, fewer than a full rebuild reads, by removing whichever entry
        // enumerates last.
        while (assetCache.Count > 12) {
            assetCache.Remove( assetCache.ElementAt(assetCache.Count - 1).Key );
        }

        yield return null;
        // Only an uncancelled load publishes. It records the cell, uploads pixels with Apply,
        // shows the quad if still zoomed in, and moves it to this request's offset.
        if (reference == loadRequestReference) {
            textured_QuadroX = quadro_x;
            textured_QuadroY = quadro_y;

            World.Apply();
            if  (cameraRef.orthographicSize < 0.1f) {
                GetComponent<Renderer>().enabled = true;
            }

            currentMapDelta = this.newDetailMapDelta;
            transform.localPosition = currentMapDelta;
            yield return null;
        }
    }

    /// <summary>
    /// A single-step wrap is enough for block offsets 0–3 added to columns 0–63: 65 becomes 1.
    /// </summary>
    private int WrapQuadroX(int tx) 
    {
        if (tx < 0) tx += 64;
        if (tx > 63) tx -= 64;
        return tx;
    }

    /// <summary>
    /// The same for rows 0–41: 19 + 3 stays 22, while 41 + 3 = 44 becomes 2.
    /// </summary>
    private int WrapQuadroY(int ty) {
        if (ty < 0) ty += 42;
        if (ty > 41) ty -= 42;
        return ty;
    }

    /// <summary>
    /// Decodes the tile's image bytes into a temporary texture and copies it into the block. The
    /// image must decode to 256×256 to fill exactly one block, and the temporary texture is
    /// destroyed afterward.
    /// </summary>
    private void WritePixel(TextAsset asset, int blockX, int blockY) {
        Texture2D small = new Texture2D(256, 256, TextureFormat.RGB24, false);
        small.LoadImage(asset.bytes);
        World.SetPixels(256 * blockX, 256 * blockY, 256, 256, small.GetPixels());
        Destroy(small);
    }
}
