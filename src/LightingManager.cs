/*
 * Bakes a scene's static background once into screen-sized render textures and publishes global
 * shader values for the lighting that runs later. Awake records the main camera, builds the
 * clip-to-UV matrices and creates the blend and blur materials. CreateBackground then either
 * rebuilds only the background quad when StaticData.reload is set, or runs the full bake. The full
 * bake renders an optional directional shadow depth from a temporary orthographic camera, then
 * normal and shadow lookup passes, a lit capture, an added glow, secondary lighting into a
 * quarter-size texture and a depth-of-field blur. It then deletes the baked layer objects and
 * places a far-plane quad that shows the result. Most state is static and read through one live
 * instance, so the static getters throw when no instance is set.
 */
using System.Xml.Serialization;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
[ExecuteInEditMode]
public class LightingManager : MonoBehaviour {
    //renderer related
    private const int MASK_STATIC_PLATFORM = 1 << 13, //platform layer, used for the directional shadow map
        MASK_DYNAMIC_LIGHTING = 1 << 28, //lightshaft and light casters
        MASK_LIGHTING = 1 << 30,
        MASK_BACKGROUND = 1 << 31; //background pass
    
    /// <summary>
    /// The shadow volume in RenderDirectionalDepth spans z from cameraStart to backgroundEnd, so
    /// its half depth is (backgroundEnd - cameraStart) / 2.
    /// </summary>
    public float cameraStart;
    public float backgroundStart;
    public float backgroundEnd;

    /// <summary>
    /// Published as _ambientColor and _shadowColor at the start of every full bake.
    /// </summary>
    public Color ambientLight;
    public Color shadowColor;

    /// <summary>
    /// Gates the shadow depth pass; the angle and color below reach shaders only when this is on.
    /// </summary>
    public bool directionalLighting;
    public Vector3 directionalAngle;
    public Color directionalColor;

    /// <summary>
    /// When off, both tint globals are set to mid grey instead.
    /// </summary>
    public bool backgroundTinting;
    public Color tintColor_01;
    public Color tintColor_02;

    /// <summary>
    /// GenerateBackgroundMesh replaces this with a clone, or with null when absent or on a low
    /// quality device, and Update skips the weather scroll while it is null.
    /// </summary>
    public WeatherEffect weatherEffect;

    /// <summary>
    /// Derived values filled by SetupUVMatrix in Awake; they stay zero before it runs.
    /// </summary>
    private static Matrix4x4 _cameraUVMatrix;
    private static Matrix4x4 _backgroundUVMatrix;
    private static Matrix4x4 _projConst;
    private static Matrix4x4 _lookupConst;
    private static float _xLookupScale;
    private static float _yLookupScale;
    private static Vector4 _distanceScale;
    private static float _distanceConst;
    private static LightingManager _instance;

    //blur params
    public Shader blurShader;
    /// <summary>
    /// DepthOfFieldBlur clamps this to 1..4 and blurIterations to 0..4, and it writes the clamped
    /// values back into these fields.
    /// </summary>
    public int renderTextureDivider = 2;
    public int blurIterations = 2;
    public float maxBlurSpread = 1.5f;
    /// <summary>
    /// Distance in world units along the camera's forward axis that is treated as in focus.
    /// </summary>
    public float focalPoint = 30f;
    public float smoothness = 1.65f;
    public Texture dustTexture;

    private static Transform _transform;
    private static Camera _mainCamera;
    private static Material _backgroundMaterial;
    private static RenderTexture _backgroundBake;
    private static RenderTexture _backgroundLights;
    /// <summary>
    /// Used by FourTapCone and DownSample4x for every BlurImage pass.
    /// </summary>
    private Material _blurMaterial;
    /// <summary>
    /// Adds the blurred glow back onto the bake at an intensity of 0.25.
    /// </summary>
    private Material _blendMaterial;

    /// <summary>
    /// Each instance-backed getter dereferences _instance, so it throws before Awake or after
    /// OnDestroy.
    /// </summary>
    public static float CameraStart { get { return instance.cameraStart; } }
    public static float BackgroundStart { get { return instance.backgroundStart; } }
    public static float BackgroundEnd { get { return instance.backgroundEnd; } }
    public static Color AmbientLight { get { return instance.ambientLight; } }
    public static Color ShadowColor { get { return instance.shadowColor; } }
    public static bool DirectionalLighting { get { return instance.directionalLighting; } }
    public static Vector3 DirectionalAngle { get { return instance.directionalAngle; } }
    public static Color DirectionalColor { get { return instance.directionalColor; } }
    public static bool BackgroundTinting { get { return instance.backgroundTinting; } }
    public static Color TintColor_01 { get { return instance.tintColor_01; } }
    public static Color TintColor_02 { get { return instance.tintColor_02; } }
    public static WeatherEffect WeatherEffect { get { return instance.weatherEffect; } }
    public static Matrix4x4 cameraUVMatrix { get { return _cameraUVMatrix; } }
    public static Matrix4x4 backgroundUVMatrix { get { return _backgroundUVMatrix; } }
    public static Matrix4x4 projConst { get { return _projConst; } }
    public static Matrix4x4 lookupConst { get { return _lookupConst; } }
    public static float xLookupScale { get { return _xLookupScale; } }
    public static float yLookupScale { get { return _yLookupScale; } }
    /// <summary>
    /// The bake textures take the screen size at the moment of the bake and are not resized later.
    /// </summary>
    public static int bgTextureWidth { get { return Screen.width; } }
    public static int bgTextureHeight { get { return Screen.height; } }
    public static Vector4 distanceScale { get { return _distanceScale; } }
    public static float distanceConst { get { return _distanceConst; } }
    //Hack for low-end devices where you wont have enough power left to do high quality effects
    private static string _lowQualityList = "samsung GT-I9000T, motorola DROIDX";
    /// <summary>
    /// Uses a substring search on the whole list string, not a comparison against each
    /// comma-separated entry.
    /// </summary>
    public static bool lowQuality { get { return _lowQualityList.Contains(SystemInfo.deviceModel); } }
    
    public static LightingManager instance { get { return _instance; } }
    
    /// <summary>
    /// _mainCamera and both lookup scales must be set before SetupUVMatrix, which reads the
    /// camera's matrices and multiplies by the scales.
    /// </summary>
    void Awake() {
        _mainCamera = Camera.main;
        _instance = this;
        Shader.globalMaximumLOD = 200;
        _transform = transform;

        // With scales of 1, _lookupConst equals _projConst, the capture viewport covers the full
        // screen and the quad UVs span 0..1.
        _xLookupScale = 1;
        _yLookupScale = 1;

        SetupUVMatrix();

        _blurMaterial = new Material(blurShader);
        var shader = Shader.Find("Hidden/BlendOneOneAlpha");
        _blendMaterial = new Material(shader);
        _blendMaterial.SetFloat("_Intensity", 0.25f);
        // DelayedClean sets this texture again after it unloads unused assets.
        Shader.SetGlobalTexture("_ScreenDust", Resources.Load("Lighting/Fog_Dust") as Texture2D);
        Shader.SetGlobalVector("_bg_Light_Values", new Vector4(1, 1, 1, 0)); //secondary background lighting control
    }

    /// <summary>
    /// Frees the baked textures and materials and clears the static references, so the static
    /// getters stop reaching a destroyed object.
    /// </summary>
    void OnDestroy() {
        if(_backgroundBake) {
            Destroy(_backgroundBake);
            _backgroundBake = null;
        }
        if(_backgroundLights) {
            Destroy(_backgroundLights);
            _backgroundLights = null;
        }
        _instance = null;
        _mainCamera = null;
        if(_backgroundMaterial) {
            Destroy(_backgroundMaterial);
            _backgroundMaterial = null;
        }
        if(_blurMaterial) {
            Destroy(_blurMaterial);
            _blurMaterial = null;
        }
        if(_blendMaterial) {
            Destroy(_blendMaterial);
            _blendMaterial = null;
        }
    }

    private float _dustTime;
    /// <summary>
    /// Dust offset grows by 0.02 per second and wraps into [0,1): 0.99 plus 0.02 gives 1.01, which
    /// becomes 0.01.
    /// </summary>
    void Update() {
        Shader.SetGlobalVector("_screenDust_XForm", new Vector4(4, 4, _dustTime, _dustTime));
        _dustTime += Time.deltaTime * 0.02f;
        if(_dustTime > 1) _dustTime -= 1;

        if(!weatherEffect) return;

        // Subtracting the floor keeps only the fractional part, negatives included: 2.5 becomes
        // 0.5, and -2.5 becomes -2.5 - (-3) = 0.5.
        var offset = weatherEffect.scrollRate * Time.time;
        offset.x -= Mathf.Floor(offset.x);
        offset.y -= Mathf.Floor(offset.y);
        // The y scale is divided by the camera aspect so the weather texture is not stretched with
        // the screen width.
        Shader.SetGlobalVector("_weather_XForm", new Vector4(weatherEffect.scale.x, weatherEffect.scale.y / _mainCamera.aspect, offset.x, offset.y));
    }

    /// <summary>
    /// Static entry point that acts on _instance. The reload branch deletes the layer 30 and 31
    /// objects and rebuilds the quad without re-rendering; the other branch bakes, then warms
    /// shaders and schedules cleanup on the instance.
    /// </summary>
    public static void CreateBackground() {
        if(StaticData.reload) {
            _instance.RemoveBackgroundElements();
            _instance.GenerateBackgroundMesh();
        } else {
            _instance.RenderBackground();
            Shader.WarmupAllShaders();
            _instance.StartCoroutine(DelayedClean());
        }
    }

    /// <summary>
    /// An integer yield waits one frame, so this collects garbage one frame later, then waits
    /// another frame before restoring _ScreenDust after the unload.
    /// </summary>
    private static IEnumerator DelayedClean() {
        yield return 0;
        System.GC.Collect();
        Resources.UnloadUnusedAssets();
        yield return 3;
        Shader.SetGlobalTexture("_ScreenDust", Resources.Load("Lighting/Fog_Dust") as Texture2D);
    }

    /// <summary>
    /// The bake is full screen with point filtering, while the lights texture is a quarter per
    /// axis: 1920x1080 gives 480x270. midBuffer becomes the shadow depth map, and
    /// CaptureBackgroundImage releases it even when the directional pass does not run.
    /// </summary>
    private void RenderBackground() {
        _backgroundBake = new RenderTexture(bgTextureWidth, bgTextureHeight, 16, RenderTextureFormat.ARGB32) { filterMode = FilterMode.Point };
        _backgroundLights = new RenderTexture(bgTextureWidth >> 2, bgTextureHeight >> 2, 16, RenderTextureFormat.ARGB32) { filterMode = FilterMode.Bilinear };
        _backgroundBake.SetGlobalShaderProperty("_BackgroundBake");
        _backgroundLights.SetGlobalShaderProperty("_BackgroundLights");

        var midBuffer = RenderTexture.GetTemporary(1024, 1024, 16, RenderTextureFormat.ARGB32);

        Shader.SetGlobalColor("_ambientColor", ambientLight);
        Shader.SetGlobalColor("_shadowColor", shadowColor);

        if(directionalLighting)
            RenderDirectionalDepth(midBuffer);
        if(backgroundTinting) {
            Shader.SetGlobalColor("_bg_Tint_01", TintColor_01);
            Shader.SetGlobalColor("_bg_Tint_02", TintColor_02);
        } else {
            var _defaultTint = new Color(0.5f, 0.5f, 0.5f, 1); //neutral
            Shader.SetGlobalColor("_bg_Tint_01", _defaultTint); //grey source color with white additive map = white
            Shader.SetGlobalColor("_bg_Tint_02", _defaultTint);
        }

        // The passes below overwrite the culling mask, target, aspect and rect, so the mask is
        // saved here and everything is restored at the end.
        var mask = _mainCamera.cullingMask;
        CaptureBackgroundImage(midBuffer);
        BlurBackground();
        // SetCameraRect narrowed the viewport by the lookup scales, so the full rect and the
        // screen aspect are restored before the quad is sized from them.
        _mainCamera.aspect = (float)Screen.width / Screen.height;
        _mainCamera.rect = new Rect(0, 0, 1, 1);
        // The quad must be built after BlurBackground, which has already deleted the objects it
        // replaces.
        GenerateBackgroundMesh();
        _mainCamera.cullingMask = mask;
        _mainCamera.targetTexture = null;
        _mainCamera.depthTextureMode = DepthTextureMode.None;
        RenderTexture.active = null;
    }

    /// <summary>
    /// Renders layer 31 depth into a temporary texture, published as _CameraDepthTexture for the
    /// tilt shift and copy shaders. The background objects are then deleted, so this must run after
    /// every pass that renders them. Finally the bake is blurred and copied back through the
    /// depth-aware copy shader.
    /// </summary>
    private void BlurBackground() {
        var depthMapForBlur = RenderTexture.GetTemporary(_backgroundBake.width, _backgroundBake.height, 16, RenderTextureFormat.ARGB32);
        var shader = Shader.Find("Hidden/Depth_Ortho"); //we still need a depth map, thus the extra pass
        _mainCamera.cullingMask = MASK_BACKGROUND;
        _mainCamera.targetTexture = depthMapForBlur;
        _mainCamera.RenderWithShader(shader, string.Empty);
        Shader.SetGlobalTexture("_CameraDepthTexture", depthMapForBlur);
        RemoveBackgroundElements();
        //blur
        var blurred = RenderTexture.GetTemporary(_backgroundBake.width, _backgroundBake.height, 0, RenderTextureFormat.ARGB32);
        DepthOfFieldBlur(_backgroundBake, blurred);
        var copyShader = Shader.Find("Hidden/Depth_Alpha_Copy");
        var copyMat = new Material(copyShader);
        copyMat.SetTexture("_MainTex", _backgroundBake);
        copyMat.SetTexture("_Depth", depthMapForBlur);
        Graphics.Blit(blurred, _backgroundBake, copyMat);
        Destroy(copyMat);
        RenderTexture.ReleaseTemporary(depthMapForBlur);
        RenderTexture.ReleaseTemporary(blurred);
    }

    /// <summary>
    /// Draws layer 31 with the secondary lighting shader into _backgroundLights, clears depth only,
    /// and draws layer 28 on top. The glow that CaptureBackgroundImage left in this texture has
    /// already been blended into the bake, so overwriting it here is expected.
    /// </summary>
    private void CreateSecondaryBackgroundLighting() {
        var shader = Shader.Find("Hidden/SecondaryBackgroundLighting");
        if(weatherEffect) {
            Shader.SetGlobalVector("_secondary_Light_Angle", weatherEffect.simulatedLightingAngle);
        } else {
            Shader.SetGlobalVector("_secondary_Light_Angle", Vector3.down);
        }
        _mainCamera.cullingMask = MASK_BACKGROUND;
        _mainCamera.targetTexture = _backgroundLights;
        _mainCamera.RenderWithShader(shader, string.Empty);
        _mainCamera.clearFlags = CameraClearFlags.Depth;
        _mainCamera.cullingMask = MASK_DYNAMIC_LIGHTING;
        _mainCamera.Render();
        // Restores the clear mode, because the depth-only setting would otherwise carry into the
        // next pass.
        _mainCamera.clearFlags = CameraClearFlags.SolidColor;
        // Source and destination are the same texture and have equal widths, so BlurImage copies
        // it into a buffer first and blurs without downsampling.
        BlurImage(_backgroundLights, _backgroundLights);
    }

    private void RemoveBackgroundElements() {
        //Hide all background element and decorations since theyre already in the baked layer
        object[] objects = FindObjectsOfType(typeof(GameObject));
        for(int i = 0, c = objects.Length; i < c; i++) {
            var go = objects[i] as GameObject;
            // 31 and 30 are the layers behind MASK_BACKGROUND and MASK_LIGHTING. Objects on them
            // are destroyed permanently, so this must only run after they have been baked. A child
            // already went with its destroyed parent.
            if(go == null || go.layer != 31 && go.layer != 30) continue; //background & light layer
            DestroyImmediate(go);
        }
        // Frees meshes and textures that were referenced only by the destroyed objects.
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Renders normals into directionalLookup and publishes them as _backgroundNormals. When
    /// directional lighting is on, it renders shadows into lightingLookup, published as
    /// _backgroundLighting. Layers 30 and 31 are then lit into the bake, which reads these lookups,
    /// and a glow is added before the secondary lighting pass.
    /// </summary>
    private void CaptureBackgroundImage(RenderTexture directionalLightingDepth) {
        SetCameraRect();

        //generate LUT for shaders
        var lightingLookup = RenderTexture.GetTemporary(_backgroundBake.width, _backgroundBake.height, 16, RenderTextureFormat.ARGB32);
        var directionalLookup = RenderTexture.GetTemporary(_backgroundBake.width, _backgroundBake.height, 16, RenderTextureFormat.ARGB32);

        var normalShader = Shader.Find("Hidden/Normals");
        var directionalShader = Shader.Find("Hidden/Directional_ShadowMap");
        _mainCamera.clearFlags = CameraClearFlags.SolidColor;
        _mainCamera.backgroundColor = new Color(0, 0, 0, 0);
        _mainCamera.cullingMask = MASK_BACKGROUND;
        _mainCamera.targetTexture = directionalLookup;
        _mainCamera.RenderWithShader(normalShader, string.Empty);
        Shader.SetGlobalTexture("_backgroundNormals", directionalLookup);
        _mainCamera.targetTexture = lightingLookup;

        if(directionalLighting) {
            Shader.SetGlobalTexture("_directionalDepthMap", directionalLightingDepth);
            _mainCamera.RenderWithShader(directionalShader, string.Empty);
            _mainCamera.clearFlags = CameraClearFlags.Nothing;
        }
        Shader.SetGlobalTexture("_backgroundLighting", lightingLookup);

        //Render background lighting
        _mainCamera.clearFlags = CameraClearFlags.SolidColor;
        _mainCamera.backgroundColor = new Color(0, 0, 0, 0);
        _mainCamera.cullingMask = MASK_LIGHTING | MASK_BACKGROUND;
        _mainCamera.targetTexture = _backgroundBake;
        _mainCamera.Render();

        //release everything not needed anymore
        RenderTexture.ReleaseTemporary(lightingLookup);
        RenderTexture.ReleaseTemporary(directionalLookup);
        // Releases the midBuffer that RenderBackground passed in; ownership ends here whether or
        // not the shadow pass used it.
        RenderTexture.ReleaseTemporary(directionalLightingDepth);
        // The bake is four times the size of _backgroundLights per axis, so BlurImage downsamples
        // with four taps before blurring; the result is added back into the bake through the blend
        // material.
        BlurImage(_backgroundBake, _backgroundLights);
        Graphics.Blit(_backgroundLights, _backgroundBake, _blendMaterial);
        CreateSecondaryBackgroundLighting();
    }

    private void SetCameraRect() {
        // The viewport fraction matches the lookup scales used by _lookupConst and by the quad
        // UVs.
        var rect = new Rect(0, 0, _xLookupScale, _yLookupScale);
        _mainCamera.rect = rect;
    }

    /// <summary>
    /// Builds the eight corners of a box around the view. With orthographicSize 5 and aspect 16/9,
    /// it spans x ±8.89 and y ±5, and cameraStart 0 with backgroundEnd 100 gives z 0..100 centred
    /// at 50. The corners are bounded in this object's local space, and a temporary orthographic
    /// camera aimed along this transform's forward renders depth into the given texture.
    /// </summary>
    private void RenderDirectionalDepth(RenderTexture directionalLightingDepth) {
        Camera directionalRenderingCamera;
        var dimension = new Vector3(_mainCamera.orthographicSize * _mainCamera.aspect, _mainCamera.orthographicSize, (backgroundEnd - cameraStart) * 0.5f);
        var pos = _mainCamera.ViewportToWorldPoint(new Vector3(0.5f, 0.5f));
        pos.z = cameraStart + dimension.z;
        var points = new Vector3[8];
        points[0] = new Vector3(pos.x - dimension.x, pos.y + dimension.y, pos.z - dimension.z);
        points[1] = new Vector3(pos.x - dimension.x, pos.y + dimension.y, pos.z + dimension.z);
        points[2] = new Vector3(pos.x + dimension.x, pos.y + dimension.y, pos.z - dimension.z);
        points[3] = new Vector3(pos.x + dimension.x, pos.y + dimension.y, pos.z + dimension.z);
        points[4] = new Vector3(pos.x - dimension.x, pos.y - dimension.y, pos.z - dimension.z);
        points[5] = new Vector3(pos.x - dimension.x, pos.y - dimension.y, pos.z + dimension.z);
        points[6] = new Vector3(pos.x + dimension.x, pos.y - dimension.y, pos.z - dimension.z);
        points[7] = new Vector3(pos.x + dimension.x, pos.y - dimension.y, pos.z + dimension.z);

        //converting screen to directional light space
        var maxValue = new Vector3(float.NegativeInfinity, float.NegativeInfinity, float.NegativeInfinity); //dont use [-]max [+]min from float, may has precision issue
        var minValue = new Vector3(float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity);
        for(var i = 0; i < points.Length; i++) {
            var p = _transform.InverseTransformPoint(points[i]);
            //minValue
            if(p.x < minValue.x) minValue.x = p.x;
            if(p.y < minValue.y) minValue.y = p.y;
            if(p.z < minValue.z) minValue.z = p.z;
            //maxValue
            if(p.x > maxValue.x) maxValue.x = p.x;
            if(p.y > maxValue.y) maxValue.y = p.y;
            if(p.z > maxValue.z) maxValue.z = p.z;
        }
        // The camera frame fits the bounds: orthographicSize is half the height and aspect is
        // width over height.
        var height = Mathf.Abs(maxValue.y - minValue.y);
        var aspect = Mathf.Abs(maxValue.x - minValue.x) / height;
        var nearClip = 0.01f;
        var farClip = Mathf.Abs(maxValue.z - minValue.z);
        var shadowPos = minValue + (maxValue - minValue) * 0.5f;
        // Placing the camera just behind the near face at minimum z minus nearClip keeps the whole
        // box between its clip planes.
        shadowPos.z = minValue.z - nearClip;
        shadowPos = _transform.TransformPoint(shadowPos);
        var go = new GameObject("directionalLightingCamera");
        directionalRenderingCamera = go.AddComponent<Camera>();
        directionalRenderingCamera.backgroundColor = Color.white;
        directionalRenderingCamera.isOrthoGraphic = true;
        directionalRenderingCamera.orthographicSize = height * 0.5f;
        directionalRenderingCamera.aspect = aspect;
        directionalRenderingCamera.nearClipPlane = nearClip;
        directionalRenderingCamera.farClipPlane = farClip;
        directionalRenderingCamera.transform.position = shadowPos;
        directionalRenderingCamera.transform.forward = _transform.forward;
        directionalRenderingCamera.cullingMask = MASK_BACKGROUND | MASK_STATIC_PLATFORM;
        directionalLightingDepth.filterMode = FilterMode.Bilinear;
        directionalRenderingCamera.targetTexture = directionalLightingDepth;
        // Platforms on layer 13 that do not cast shadows are hidden so that only shadow casters
        // reach the depth map.
        var platforms = GetPlatforms();
        //hide non-shadow caster
        for(int i = 0; i < platforms.Length; i++) {
            var p = platforms[i] as Platform;
            if(p.castShadows || p.gameObject.layer != 13) continue;
            p.gameObject.SetActive(false);
        }
        var shader = Shader.Find("Hidden/Depth_Ortho");
        directionalRenderingCamera.RenderWithShader(shader, string.Empty);
        // The "directionalLightingCamera" object goes with its camera. Its matrices are still read
        // below within this frame, before the destroy takes effect.
        Destroy(directionalRenderingCamera.gameObject);
        //add vars
        Shader.SetGlobalVector("_directionalLightAngle", directionalAngle);
        Shader.SetGlobalColor("_directionalLightColor", directionalColor);
        Shader.SetGlobalMatrix("_directionalViewMatrix", directionalRenderingCamera.worldToCameraMatrix);
        Shader.SetGlobalMatrix("_directionalProjMatrix", directionalRenderingCamera.projectionMatrix);
        //restore platforms
        for(int i = 0; i < platforms.Length; i++) {
            var p = platforms[i] as Platform;
            if(p.castShadows) continue;
            p.gameObject.SetActive(true);
        }
    }

    private object[] GetPlatforms() {
        // Returns only active Platform components, so each array element casts to Platform.
        var platforms = FindObjectsOfType(typeof(Platform));
        return platforms;
    }

    /// <summary>
    /// Builds a world-space quad 0.1 inside the far clip plane that covers the orthographic view,
    /// with vertices top-left, top-right, bottom-left and bottom-right. With scales of 1, their UVs
    /// are (0,1), (1,1), (0,0) and (1,0). Each call creates a new mesh, a new material and a new
    /// "background" object.
    /// </summary>
    private void GenerateBackgroundMesh() {
        var halfWidth = _mainCamera.orthographicSize * _mainCamera.aspect;
        Vector3[] verts = new Vector3[] {
        _mainCamera.transform.TransformPoint(new Vector3(-halfWidth,  _mainCamera.orthographicSize, _mainCamera.farClipPlane-0.1f)),
        _mainCamera.transform.TransformPoint(new Vector3( halfWidth,  _mainCamera.orthographicSize, _mainCamera.farClipPlane-0.1f)),
        _mainCamera.transform.TransformPoint(new Vector3(-halfWidth, -_mainCamera.orthographicSize, _mainCamera.farClipPlane-0.1f)),
        _mainCamera.transform.TransformPoint(new Vector3( halfWidth, -_mainCamera.orthographicSize, _mainCamera.farClipPlane-0.1f))
        };
        // Two triangles, 0-1-3 and 0-3-2, cover the quad.
        int[] tris = new int[] { 0, 1, 3, 0, 3, 2 };
        Vector2[] uvs = new Vector2[] { 
            new Vector2(0, _yLookupScale), 
            new Vector2(_xLookupScale, _yLookupScale), 
            new Vector2(0, 0), 
            new Vector2(_xLookupScale, 0) 
        };
        var mesh = new Mesh {
            vertices = verts,
            triangles = tris,
            uv = uvs
        };
        mesh.RecalculateBounds();
        mesh.RecalculateNormals();
        var shader = Shader.Find("Hidden/Background_Weather");
        _backgroundMaterial = new Material(shader);
        var go = new GameObject("background");
        go.AddComponent<MeshRenderer>().material = _backgroundMaterial; //we don't care about doubling material, since they're different between play/edit mode
        go.AddComponent<MeshFilter>().sharedMesh = mesh;

        if(weatherEffect && !lowQuality) {
            // Replaces the field with a clone, so each later call clones the previous clone.
            weatherEffect = Instantiate(weatherEffect) as WeatherEffect; //we need a copied one since we dont want it to be cleanup during runtime
            Shader.SetGlobalTexture("_WeatherTex", weatherEffect.weatherTexture);
            weatherEffect.SimulateLighting();
        } else {
            weatherEffect = null;
            // A 2x2 white texture serves as neutral weather when no effect is used.
            var _default = new Texture2D(2, 2);
            var white = new Color(1, 1, 1, 1);
            _default.SetPixels(new[] { white, white, white, white });
            _default.Apply();
            Shader.SetGlobalTexture("_WeatherTex", _default);
        }
    }

    public void FourTapCone(RenderTexture source, RenderTexture dest, int iteration) {
        var off = 0.4f;
        // The four diagonal taps spread further on each iteration: 0.5, 0.9 and 1.3 for iterations
        // 0, 1 and 2.
        var offset = 0.5f + iteration * off;
        Graphics.BlitMultiTap(source, dest, _blurMaterial, new Vector2(-offset, -offset), new Vector2(-offset, offset), new Vector2(offset, offset), new Vector2(offset, -offset));
    }

    void DownSample4x(RenderTexture source, RenderTexture dest) {
        var off = 1f;
        Graphics.BlitMultiTap(source, dest, _blurMaterial, new Vector2(-off, -off), new Vector2(-off, off), new Vector2(off, off), new Vector2(off, -off));
    }

    /// <summary>
    /// Ping-pongs between two temporaries, and flag tells which one holds the latest result. Over
    /// three iterations buffer goes to buffer2, buffer2 to buffer, then buffer to buffer2, so flag
    /// ends false and buffer2 is copied out. Copying the source first lets source and destination
    /// be the same texture.
    /// </summary>
    void BlurImage(RenderTexture source, RenderTexture destination) {
        RenderTexture buffer = RenderTexture.GetTemporary(destination.width, destination.height, 0, destination.format);
        RenderTexture buffer2 = RenderTexture.GetTemporary(destination.width, destination.height, 0, destination.format);

        if(source.width == destination.width)
            Graphics.Blit(source, buffer);
        else
            DownSample4x(source, buffer);
        //blur
        const int iterations = 3;
        var flag = true;
        for(var i = 0; i < iterations; i++) {
            if(flag)
                FourTapCone(buffer, buffer2, i);
            else
                FourTapCone(buffer2, buffer, i);
            flag = !flag;
        }
        if(flag)
            Graphics.Blit(buffer, destination);
        else
            Graphics.Blit(buffer2, destination);

        RenderTexture.ReleaseTemporary(buffer);
        RenderTexture.ReleaseTemporary(buffer2);
    }

    /// <summary>
    /// Blurs the source with the tilt shift shader: pass 5 builds a circle-of-confusion texture,
    /// pass 8 blurs a downsampled copy, and pass 1 composites the source with that blurred copy.
    /// </summary>
    void DepthOfFieldBlur(RenderTexture source, RenderTexture destination) {
        // A new material is made on every call and destroyed at its end.
        Material _tiltShiftMaterial = new Material(Shader.Find("Hidden/Tilt Shift"));

        float widthOverHeight = (1.0f * source.width) / (1.0f * source.height);
        const float oneOverBaseSize = 1.0f / 512.0f;

        // clamp values
        renderTextureDivider = renderTextureDivider < 1 ? 1 : renderTextureDivider;
        renderTextureDivider = renderTextureDivider > 4 ? 4 : renderTextureDivider;

        blurIterations = blurIterations < 1 ? 0 : blurIterations;
        blurIterations = blurIterations > 4 ? 4 : blurIterations;

        // calc focal point
        float f = _mainCamera.WorldToViewportPoint(focalPoint * _mainCamera.transform.forward + _mainCamera.transform.position).z / _mainCamera.farClipPlane;
        float focalDistance01 = f;
        float minFocalPoint = Mathf.Min((f - Single.Epsilon), 0f);
        float maxFocalPoint = Mathf.Max((f + Single.Epsilon), 1f);
        float smoothFocal = smoothness * focalDistance01;

        RenderTextureFormat format = destination != null ? destination.format : RenderTextureFormat.ARGB32;

        RenderTexture fulliter = RenderTexture.GetTemporary(source.width >> 1, source.height >> 1, 0, RenderTextureFormat.ARGB32);
        // At divider 2 a 1920x1080 source gives 960x540 for both blur buffers, while fulliter is
        // always half size.
        RenderTexture halfrezColorDepth = RenderTexture.GetTemporary(source.width / renderTextureDivider, source.height / renderTextureDivider, 0, format);
        RenderTexture secondQuarterRez = RenderTexture.GetTemporary(source.width / renderTextureDivider, source.height / renderTextureDivider, 0, format);

        _tiltShiftMaterial.SetVector("_SimpleDofParams", new Vector4(minFocalPoint, focalDistance01, maxFocalPoint, smoothFocal));

        //还原
        _tiltShiftMaterial.SetTexture("_Coc", fulliter);
        Graphics.Blit(source, fulliter, _tiltShiftMaterial, 5);

        _tiltShiftMaterial.SetTexture("_Coc", fulliter);
        Graphics.Blit(source, secondQuarterRez);

        const int blurPass = 8;

        // Each iteration blurs vertically, then horizontally, with the horizontal step divided by
        // aspect. maxBlurSpread 1.5 gives 1.5/512 ≈ 0.0029 vertically and ≈ 0.0016 at 16/9. With 0
        // iterations the composite uses the plain downsampled copy.
        for(int i = 0; i < blurIterations; i++) {
            //模糊
            _tiltShiftMaterial.SetVector("offsets", new Vector4(0.0f, maxBlurSpread * 1f * oneOverBaseSize, 0.0f, 0.0f));
            Graphics.Blit(secondQuarterRez, halfrezColorDepth, _tiltShiftMaterial, blurPass);
            _tiltShiftMaterial.SetVector("offsets", new Vector4((maxBlurSpread * 1f / widthOverHeight) * oneOverBaseSize, 0.0f, 0.0f, 0.0f));
            Graphics.Blit(halfrezColorDepth, secondQuarterRez, _tiltShiftMaterial, blurPass);
        }
        //纹理化
        _tiltShiftMaterial.SetTexture("_Blurred", secondQuarterRez);
        Graphics.Blit(source, destination, _tiltShiftMaterial, 1);

        RenderTexture.ReleaseTemporary(fulliter);
        RenderTexture.ReleaseTemporary(halfrezColorDepth);
        RenderTexture.ReleaseTemporary(secondQuarterRez);
        Destroy(_tiltShiftMaterial);
    }

    /// <summary>
    /// _projConst maps clip space -1..1 to 0..1 on each axis (x' = 0.5x + 0.5, so -1 gives 0 and 1
    /// gives 1). _lookupConst scales x and y into 0..scale. Both UV matrices use the camera pose at
    /// call time and do not follow later camera moves.
    /// </summary>
    private static void SetupUVMatrix() {
        _projConst = new Matrix4x4();
        _projConst[0, 0] = 0.5f; _projConst[0, 1] = 0.0f; _projConst[0, 2] = 0.0f; _projConst[0, 3] = 0.5f;
        _projConst[1, 0] = 0.0f; _projConst[1, 1] = 0.5f; _projConst[1, 2] = 0.0f; _projConst[1, 3] = 0.5f;
        _projConst[2, 0] = 0.0f; _projConst[2, 1] = 0.0f; _projConst[2, 2] = 0.5f; _projConst[2, 3] = 0.5f;
        _projConst[3, 0] = 0.0f; _projConst[3, 1] = 0.0f; _projConst[3, 2] = 0.0f; _projConst[3, 3] = 1.0f;

        _lookupConst = _projConst;
        _lookupConst[0, 0] *= _xLookupScale;
        _lookupConst[0, 3] *= _xLookupScale;
        _lookupConst[1, 1] *= _yLookupScale;
        _lookupConst[1, 3] *= _yLookupScale;

        _cameraUVMatrix = _projConst * _mainCamera.projectionMatrix * _mainCamera.worldToCameraMatrix;
        _backgroundUVMatrix = _lookupConst * _mainCamera.projectionMatrix * _mainCamera.worldToCameraMatrix;
        var height = _mainCamera.orthographicSize * 2;
        _distanceConst = _mainCamera.farClipPlane;
        // The extent is divided by the far plane: orthographicSize 5, aspect 16/9 and far 100 give
        // (0.178, 0.1, 1, 1).
        _distanceScale = new Vector4((height * _mainCamera.aspect) / _distanceConst, height / _distanceConst, _mainCamera.farClipPlane / _distanceConst, 1);

        Shader.SetGlobalMatrix("_ProjConst", _projConst);
        Shader.SetGlobalMatrix("_LookupConst", _lookupConst);
        Shader.SetGlobalVector("_distanceScale", _distanceScale);
    }
}
