/*
 * Drives a set of cloud layers (a flat bed, four side layers and a rotating quad). It copies
 * scale, height and cut height from inspector fields onto their transforms and materials, and
 * eases shader parameters toward targets picked from time of day, weather and colour presets.
 * Start reads the current scene layout into the Scale/Heights fields and fills in missing
 * materials. Update writes those fields back, calls UpdateCloudParams once per layer material,
 * fades the rainbow, times lightning and turns layers toward the camera. UpdateCloudParams reads
 * SkyManager state and relies on clamped Lerp: a huge step snaps a value, a frame-time step eases
 * it.
 */
using UnityEngine;
using System;

namespace Nordarex.SKYMASTER
{ 
/// <summary>
/// Because of ExecuteInEditMode, Start and Update also run in the editor. The Application.isPlaying
/// checks separate editor previews (instant or much faster blending, direct rainbow alpha, no
/// lightning, rotation or following) from play-mode behaviour.
/// </summary>
[ExecuteInEditMode]
public class CloudHandlerSM : MonoBehaviour 
{


	/// <summary>
	/// When set, in play mode Update moves the six cloud transforms and the three handled S-planes
	/// to the Hero's x/z each frame and keeps their own heights. It needs SkyManager.Hero and all
	/// six layer transforms assigned.
	/// </summary>
	public bool followPlayer = false; // for cloud heavy

	/// <summary>
	/// In play mode, turns RotClouds and SideClouds each frame to the main camera's yaw, and
	/// SideCClouds too when rotateMultiQuadC is set. Nothing turns while Camera.main is null.
	/// </summary>
	public bool rotateWithCamera = false;
	public bool rotateMultiQuadC = false;

	/// <summary>
	/// These offsets are added to the values taken from the Intensity curves or from SkyManager
	/// before they reach _ColorDiff, the _SunColor alpha and _FogFactor.
	/// </summary>
	public float IntensityDiffOffset = 0;
	public float IntensitySunOffset = 0;
	public float IntensityFogOffset = 0;

    /// <summary>
    /// When set, the side layers are not turned. RotClouds instead takes the camera yaw plus a
    /// pitch that grows with camera height above 100 units.
    /// </summary>
    [HideInInspector]
    public bool EnableInsideClouds = false;

	/// <summary>
	/// In gradient mode, makes SkyManager.gradSkyColor the _FogColor target instead of
	/// gradCloudFogColor.
	/// </summary>
	public bool FogFromSkyGrad;
	/// <summary>
	/// Eases yaw toward the camera by Time.deltaTime*20 per frame instead of copying it; at 60 fps
	/// that is about a third of the remaining angle each frame.
	/// </summary>
	[HideInInspector]
	public bool LerpRot = false;


	/// <summary>
	/// When true, colour difference, fog factor and sun intensity come from SkyManager's Vcloud
	/// values instead of this component's curves.
	/// </summary>
	public bool CurvesFromSkyMaster;




	//Dome clouds
	public Vector3 DomeScale;
	/// <summary>
	/// Start reads this from FlatBedClouds and Update writes it back: x becomes the layer's world y
	/// position and y the material's _CutHeight. z is set to 0 and never read.
	/// </summary>
	public Vector3 DomeHeights; //x - planeheight, y -cutheight, z
	/// <summary>
	/// Update activates or deactivates SideClouds each frame to match this flag. While it is on,
	/// MultiQuadScale and MultiQuadHeights are written to that layer in the same way as
	/// DomeHeights.
	/// </summary>
	public bool MultiQuadClouds;
	public Vector3 MultiQuadScale;
	public Vector3 MultiQuadHeights; //x - planeheight, y -cutheight, z

	/// <summary>
	/// The A, B and C flags work like MultiQuadClouds, each for its own side layer, material and
	/// Scale/Heights pair.
	/// </summary>
	public bool MultiQuadAClouds = false;
	public Vector3 MultiQuadAScale;
	public Vector3 MultiQuadAHeights; //x - planeheight, y -cutheight, z

	public bool MultiQuadBClouds = false;
	public Vector3 MultiQuadBScale;
	public Vector3 MultiQuadBHeights; //x - planeheight, y -cutheight, z

	public bool MultiQuadCClouds = false;
	public Vector3 MultiQuadCScale;
	public Vector3 MultiQuadCHeights; //x - planeheight, y -cutheight, z


	/// <summary>
	/// Same toggle and write-back as the side layers, applied to RotClouds and cloudRotMat.
	/// </summary>
	public bool OneQuadClouds;
	public Vector3 OneQuadScale;
	public Vector3 OneQuadHeights; //x - planeheight, y -cutheight, z

	/// <summary>
	/// Update moves and toggles SideSPlane, SideCSPlane and RotCloudsSPlane. In play mode, while
	/// their layer is turned to the camera, they are detached from their parent and shown; they are
	/// hidden while their layer is inactive.
	/// </summary>
	public Transform FlatBedSPlane;
	public Transform SideSPlane;
	public Transform SideASPlane;
	public Transform SideBSPlane;
	public Transform SideCSPlane;
	public Transform RotCloudsSPlane;

	// if WeatherDensity is true, weather coverage and horizon factors will change depending on the weather type
	public bool WeatherDensity = false;
	/// <summary>
	/// Sets _FogUnity to 1 or 0 on every material that gets scatter updates.
	/// </summary>
	public bool UseUnityFog = false;
	/// <summary>
	/// Coverage target while WeatherDensity is on and the weather is HeavyStorm. Start copies it at
	/// once; UpdateCloudParams eases toward it.
	/// </summary>
	public float StormCoverage;

	/// <summary>
	/// Read by UpdateCloudParams, by the weather checks in Start and the rainbow code, by lightning
	/// severity and by followPlayer. Only the calls to UpdateCloudParams are behind a null check.
	/// </summary>
	public SkyMasterManager SkyManager ;

	/// <summary>
	/// When set, the rainbow alpha target depends on SkyManager weather; otherwise it is
	/// rainboxMaxIntensity.
	/// </summary>
	public bool autoRainbow = false;
	/// <summary>
	/// Set in play mode while Rain or a storm is seen. Together with was_rain_end_time, a
	/// Time.fixedTime stamp renewed on each such frame, it times the rainbow fade once the weather
	/// turns Cloudy.
	/// </summary>
	private bool was_rain = false; // for rainbow
	private float was_rain_end_time = 0;
	public float rainboxMinIntensity;

	/// <summary>
	/// In play mode, any of the six cloud materials left empty is taken from the first MeshRenderer
	/// under the matching layer. Renderer.material returns that renderer's own instance, so changes
	/// do not reach the shared asset.
	/// </summary>
	public Material rainbowMat;
	public Material cloudFlatMat;
	public Material cloudSidesMat;
	public Material cloudSidesAMat;
	public Material cloudSidesBMat;
	public Material cloudSidesCMat;
	public Material cloudRotMat;

	public Transform FlatBedClouds;
	public Transform SideClouds;
	public Transform SideAClouds;
	public Transform SideBClouds;
	public Transform SideCClouds;

	public Transform RotClouds;

	/// <summary>
	/// Instantiated twice, lazily, on the first play-mode frame with EnableLightning on. Both
	/// copies start inactive.
	/// </summary>
	public GameObject LightningPrefab; // cloud lighting prefab

	/// <summary>
	/// UpdateCloudParams overwrites this every call while WeatherDensity is on, so there the
	/// weather decides it, not the inspector.
	/// </summary>
	public bool EnableLightning = false;// turned on by storm weather


	// keep track 
	public enum CloudPreset 
	{
		Custom,
		ClearDay,
	}

	/// <summary>
	/// Only ClearDay has colour branches in the non-gradient path of UpdateCloudParams. With
	/// Custom, that path sets only sunPosition, _ColorDiff, _HorizonFactor and _FogFactor, and the
	/// other colours, coverage and transparency stay as the materials hold them.
	/// </summary>
	public CloudPreset cloudType = CloudPreset.ClearDay;
	private int prev_preset = 0;

	/// <summary>
	/// When false, UpdateCloudParams does only the wind blending.
	/// </summary>
	public bool HasScatterShader; // for atmosphere scattering shader
	/// <summary>
	/// When set, each scatter update copies reileigh and mieCoefficient from SkyManager before
	/// betaR and betaM are computed.
	/// </summary>
	public bool UpdateScatterShader; // for atmosphere scattering shader


	#region shader code
	/// <summary>
	/// Toggles FlatBedClouds and decides whether Update sends cloudFlatMat through
	/// UpdateCloudParams.
	/// </summary>
	public bool DomeClouds = true;
	/// <summary>
	/// Written straight into the w component of _Velocity2 on each wind update, without easing.
	/// </summary>
	public float CloudEvolution = 0.07f;
	private const float n = 1.0003f; // refractive index of air
	private const float N = 2.545e25f; // [molecules / m3] number of molecules per unit volume (at sea level)
	private const float pn = 0.035f; // depolatization factor;
	/// <summary>
	/// Coverage and Horizon targets while WeatherDensity is on and the weather is not HeavyStorm.
	/// </summary>
	public float ClearDayCoverage = -0.12f;
	public float ClearDayHorizon = 0.1f;
	public float StormHorizon = 0.01f;
	/// <summary>
	/// RGB of the _SunColor target in play mode during HeavyStorm when WeatherDensity and gradients
	/// are on. The alpha is replaced by the computed sun intensity.
	/// </summary>
	public Color StormSunColor = new Color(0.5f,0.5f,0.5f,0.5f);

	/// <summary>
	/// Sampled at SkyManager.calcColorTime. The non-gradient path adds 0.3, so at time 0 with no
	/// offset _ColorDiff is 0.4+0.3 = 0.7; the gradient path uses the bare 0.4.
	/// </summary>
	public AnimationCurve IntensityDiff = new AnimationCurve(new Keyframe[] {
/* Color difference */        new Keyframe(0.0000f,0.4000f),
   new Keyframe(0.3740f,0.2920f),
   new Keyframe(0.6000f,0.2766f),
   new Keyframe(0.7570f,0.2780f),
   new Keyframe(0.7980f,0.2710f),
   new Keyframe(0.8490f,0.2750f),
   new Keyframe(0.8870f,0.2480f),
   new Keyframe(0.9440f,0.2800f),
   new Keyframe(1.0000f,0.4000f)
} );

	/// <summary>
	/// Sent as _FogFactor plus IntensityFogOffset, unsmoothed; for example, 10 at time 0.75.
	/// </summary>
	public AnimationCurve IntensityFog = new AnimationCurve(new Keyframe[] {
/* Fog */                     new Keyframe(0.0000f,5.0000f),
   new Keyframe(0.7500f,10.0000f),
   new Keyframe(0.8800f,11.0000f),
   new Keyframe(0.8900f,10.5800f),
   new Keyframe(1.0000f,5.0000f)

} );
	/// <summary>
	/// Used only in gradient mode, where it becomes the alpha of the _SunColor target.
	/// </summary>
	public AnimationCurve IntensitySun = new AnimationCurve(new Keyframe[] {
/* SUN intensity */           new Keyframe(0.0000f,0.0780f),
   new Keyframe(0.1864f,0.1480f),
   new Keyframe(0.7100f,0.1290f),
   new Keyframe(0.8390f,0.3030f),
   new Keyframe(0.9000f,0.1300f),
   new Keyframe(1.0000f,0.0780f)
} );
	#endregion

	/// <summary>
	/// One value per colour channel, used as lambda to the fourth power in totalRayleigh and as
	/// (2π/lambda)² in totalMie, so the smaller z value scatters most.
	/// </summary>
	public Vector3 lambda = new Vector3(0.68E-6f,0.550E-6f,0.450E-6f);
	/// <summary>
	/// Per-channel factor multiplied into totalMie's result.
	/// </summary>
	public Vector3 K = new Vector3(0.9f, 0.5f, 0.5f);

	#region settings for one ColorCloudDay preset
	// Color clear day
	public float Coverage = -0.12f;
	/// <summary>
	/// Target for the material's _Transparency in both the gradient and non-gradient paths.
	/// </summary>
	public float Transp = 0.51f;
	public float Intensity = 0.10f;
	/// <summary>
	/// While WeatherDensity is on, this is eased toward StormHorizon or ClearDayHorizon, so
	/// inspector edits do not hold.
	/// </summary>
	public float Horizon = 0.10f;     // determines if the clouds "kiss" the horizon or not 

	/// <summary>
	/// Scales only the deltaTime part of the rainbow blend factor. At 60 fps with speed 1 that part
	/// is about 0.0000167 beside the fixed 0.002.
	/// </summary>
	public float rainbowApperSpeed = 1.0f; // the rainbows apearance speed
	/// <summary>
	/// Inside this window after rain, the target rainbowTime*max/elapsed is at least max and gets
	/// clamped to max. After it the target falls to max/elapsed, e.g. 0.7/61 ≈ 0.011.
	/// </summary>
	public float rainbowTime = 60.0f; // time it takes for a rainbow to become more visible/invisible
	/// <summary>
	/// Full target during Rain and a third of it during storms; also the clamp on the
	/// Cloudy-weather target.
	/// </summary>
	public float rainboxMaxIntensity = 0.7f;
	// colors
	public Color DayCloudColor = new Color(0.9019608f, 0.9019608f, 0.9019608f, 0.07843137f);
	/// <summary>
	/// The Day colours feed the ClearDay noon, under-clouds and night branches. The under-clouds
	/// branch scales the sun colour by 0.3 and the shadow colour by 4.
	/// </summary>
	public Color DayCloudShadowCol = new Color(0.2392157f, 0.2392157f, 0.3176471f, 0.2745098f);
	public Color DayCloudTintCol = new Color(0.0431372f, 0.0431372f, 0.0431372f, 1);
	public Color DayCloudFogCol = new Color(0.7686275f, 0.8588235f, 0.9176471f, 1);
	public float DayFogFactor = 1.0f;
	public float DayIntensity = 0.1f;

	#endregion

	#region settings for Dawn
	/// <summary>
	/// The Dawn colours are used when BeforeSunrise holds and Sunset does not.
	/// </summary>
	public Color DawnCloudColor = new Color(0.9058824f, 0.7450981f, 0.9411765f, 0.4313726f);
	public Color DawnCloudShadowCol = new Color(0.2745098f, 0.01176471f, 0.01176471f, 0.4078431f);
	public Color DawnCloudTintCol = new Color(0.04313726f, 0.03921569f, 0.03921569f, 1);
	public Color DawnCloudFogCol = new Color(0.9647059f, 0.07450981f, 0.05490196f, 0.882353f);
	public float DawnFogFactor = 1.94f;
	public float DawnIntensity = -3.79f;

	#endregion
	#region settings for Dusk
	// Color Dusk
	public Color DuskCloudColor = new Color(0.1215686f, 0.1137255f, 0.1137255f, 0.145098f);
	/// <summary>
	/// The Dusk colours are used when Sunset holds but UnderClouds does not.
	/// </summary>
	public Color DuskCloudShadowCol = new Color(0.6313726f, 0.3215686f, 0.1529412f, 0.2470588f);
	public Color DuskCloudTintCol = new Color(0.043137256f, 0.0392157f, 0.0392157f, 1);
	public Color DuskCloudFogCol = new Color(0.9647059f, 0.07450981f, 0.05490196f, 0.882353f);
	public float DuskFogFactor = 1.94f;
	public float DuskIntensity = -1.25f;

	#endregion
	#region settings for Night
	//color Night
	public Color NightCloudColor = new Color(0.8627451f, 0.8823529f, 0.8235294f, 0.02745098f);
	#endregion

	/// <summary>
	/// Passed as T to totalMie and also sent as the fog_depth uniform.
	/// </summary>
	public float fog_depth = 0.29f;    

	/// <summary>
	/// Multiplier on totalRayleigh(lambda) for betaR.
	/// </summary>
	public float reileigh = 1.3f;
	public float mieCoefficient = 1f;
	/// <summary>
	/// Sent unchanged as a shader uniform.
	/// </summary>
	public float mieDirectionalG = 0.1f;
	public float ExposureBias = 0.11f;

	/// <summary>
	/// Multiplies windZone.windMain in the wind velocity target.
	/// </summary>
	public float WindStrength = 1;
	/// <summary>
	/// Scales both the _Velocity2 target and its blend rate, which gives the second layer a faster,
	/// stronger drift.
	/// </summary>
	public float WindParallaxFactor = 1.2f;

	/// <summary>
	/// Target for _Density; blended with factor 0.27*step+0.05, so at 60 fps each call moves it
	/// about 5.5% of the way.
	/// </summary>
	public float CloudDensity = 0.0001f;


	//Lightning
	public Transform LightningBox;
	/// <summary>
	/// Time.fixedTime of the last strike; starts at 0, so the first strike waits one interval after
	/// startup.
	/// </summary>
	private float last_lightning_time;
	/// <summary>
	/// Created on demand in Update and reused for every strike.
	/// </summary>
	private Transform LightningOne;
	private Transform LightningTwo;
	/// <summary>
	/// Mean seconds between strikes; with the offset of 5 the threshold is re-rolled each frame
	/// between 10 and 20.
	/// </summary>
	public float lightning_every = 15f;
	/// <summary>
	/// Seconds after a strike before both bolts are hidden.
	/// </summary>
	public float max_lightning_time = 2f;
	public float lightning_rate_offset = 5f;


	#region init
	/// <summary>
	/// In play mode, resets rainbow alpha, fills in missing materials and snaps the materials to
	/// their targets. In any mode it then copies the scene's layer layout into the Scale/Heights
	/// fields.
	/// </summary>
	void Start () 
	{
    
	    if (Application.isPlaying) 
		{
	       if (rainbowMat != null)
	       {

	           // Rainbow alpha starts at 0 so that Update fades it in.
	           Color col = rainbowMat.GetColor("_Color");
	           rainbowMat.SetColor("_Color", new Color(col.r, col.g, col.b, 0));

	       }


	       if (cloudFlatMat == null)
			{
				// Passing true to GetComponentsInChildren includes inactive children. This needs
				// the layer transform assigned and at least one MeshRenderer under it, or indexing
				// [0] fails.
				cloudFlatMat = this.FlatBedClouds.gameObject.GetComponentsInChildren<MeshRenderer>(true)[0].material;
			}
			if (cloudSidesMat == null)
			{
				cloudSidesMat = this.SideClouds.gameObject.GetComponentsInChildren<MeshRenderer>(true)[0].material;
			}
			if (cloudSidesAMat == null)
			{
				cloudSidesAMat = this.SideAClouds.gameObject.GetComponentsInChildren<MeshRenderer>(true)[0].material;
			}
			if (cloudSidesBMat == null)
			{
				cloudSidesBMat = this.SideBClouds.gameObject.GetComponentsInChildren<MeshRenderer>(true)[0].material;
			}
			if (cloudSidesCMat == null)
			{
				cloudSidesCMat = this.SideCClouds.gameObject.GetComponentsInChildren<MeshRenderer>(true)[0].material;
			}

			if (cloudRotMat == null)
			{
				cloudRotMat = this.RotClouds.gameObject.GetComponentsInChildren<MeshRenderer>(true)[0].material;
			}


			///Init entire simuilation
			if (SkyManager != null)
			{
               
				if (cloudFlatMat != null)
				    UpdateCloudParams(true, cloudFlatMat);
				if (cloudSidesMat != null)
				    UpdateCloudParams(true, cloudSidesMat);
				if (cloudSidesAMat != null)
				    UpdateCloudParams(true, cloudSidesAMat);
				if (cloudSidesBMat != null)
				    UpdateCloudParams(true, cloudSidesBMat);
				if (cloudRotMat != null)
				    UpdateCloudParams(true, cloudRotMat);
			}
	    }



	    // Applies the weather's coverage and horizon at once; UpdateCloudParams later keeps easing
	    // toward the same targets. Needs SkyManager set.
	    if (WeatherDensity && Application.isPlaying) //only run once for the init
	    {
	        if (SkyManager.currentWeatherName == SkyMasterManager.Volume_Weather_types.HeavyStorm)
	        {
	            Coverage = StormCoverage;
                Horizon = StormHorizon;
	            EnableLightning = true;
	        }
	        else
	        {
	            Coverage = ClearDayCoverage;
	            Horizon = ClearDayHorizon;

	            EnableLightning = false;
	        }
        }


        
        
            // Runs in the editor too. It copies the current scale, world y and _CutHeight into the
            // inspector fields, so the Update write-back starts from the scene's layout.
            if (FlatBedClouds != null && cloudFlatMat != null)
            {
                DomeScale = FlatBedClouds.localScale;
                DomeHeights = new Vector3(FlatBedClouds.position.y, cloudFlatMat.GetFloat("_CutHeight"), 0); //x - planeheight, y -cutheight, z            
            }

            if (SideClouds != null && cloudSidesMat != null)
            {
                MultiQuadScale = SideClouds.localScale;
                MultiQuadHeights = new Vector3(SideClouds.position.y, cloudSidesMat.GetFloat("_CutHeight"), 0); //x - planeheight, y -cutheight, z            
            }

            if (SideAClouds != null && cloudSidesAMat != null)
            {
                MultiQuadAScale = SideAClouds.localScale;
                MultiQuadAHeights = new Vector3(SideAClouds.position.y, cloudSidesAMat.GetFloat("_CutHeight"), 0); //x - planeheight, y -cutheight, z           
            }

            if (SideBClouds != null && cloudSidesBMat != null)
            {
                MultiQuadBScale = SideBClouds.localScale;
                MultiQuadBHeights = new Vector3(SideBClouds.position.y, cloudSidesBMat.GetFloat("_CutHeight"), 0); //x - planeheight, y -cutheight, z
            }

            if (SideCClouds != null && cloudSidesCMat != null)
            {
                MultiQuadCScale = SideCClouds.localScale;
                MultiQuadCHeights = new Vector3(SideCClouds.position.y, cloudSidesCMat.GetFloat("_CutHeight"), 0); //x - planeheight, y -cutheight, z           
            }

            if (RotClouds != null && cloudRotMat != null)
            {
                OneQuadScale = RotClouds.localScale;
                OneQuadHeights = new Vector3(RotClouds.position.y, cloudRotMat.GetFloat("_CutHeight"), 0); //x - planeheight, y -cutheight, z            
            }
        
    }
    #endregion

    /// <summary>
    /// Eases one material toward its targets. Start calls it with Init=true and Update calls it
    /// each frame with Init=false. Each value is read from the material, lerped and written back,
    /// so repeated calls close a fixed fraction of the gap each time. It also rewrites Coverage,
    /// Horizon and EnableLightning on this component.
    /// </summary>
    private void UpdateCloudParams(bool Init, Material oceanMat)
	{

		bool AfterSunrise = false;
		// With AutoSunPosition, the phases come from the sun's X rotation: above 0 after sunrise,
		// above 65 sunset, above 85 under clouds, below 10 before sunrise.
		if (SkyManager.AutoSunPosition && SkyManager.Rot_Sun_X > 0)
		{
			AfterSunrise = true; //after sunrise
		}

		// With a manual clock, the thresholds shift by Shift_dawn. For example, with Shift_dawn 0
		// and time 18: AfterSunrise (if NightTimeMax ≥ 18) and Sunset both hold, UnderClouds does
		// not, so ClearDay uses the Dusk colours.
		if (!SkyManager.AutoSunPosition && SkyManager.Current_Time > (9.0f) + SkyManager.Shift_dawn && SkyManager.Current_Time <= SkyManager.NightTimeMax + SkyManager.Shift_dawn)
		{
			AfterSunrise = true; //after sunrise
		}

		bool Sunset = false;
		if (SkyManager.AutoSunPosition && SkyManager.Rot_Sun_X > 65)
		{
			Sunset = true; // after sunset
		}

		if (!SkyManager.AutoSunPosition && SkyManager.Current_Time > (17.0f) + SkyManager.Shift_dawn)
		{
			Sunset = true; // after sunset
		}

		bool UnderClouds = false;
		if (SkyManager.AutoSunPosition && SkyManager.Rot_Sun_X > 85)
		{
			UnderClouds = true;
		}

		if (!SkyManager.AutoSunPosition && SkyManager.Current_Time > (22.0f) + SkyManager.Shift_dawn)
		{
			UnderClouds = true;
		}


		bool BeforeSunrise = false;
		if (SkyManager.AutoSunPosition && SkyManager.Rot_Sun_X < 10)
		{
			BeforeSunrise = true;
		}
		// Flags can overlap. At time 9.5, AfterSunrise and BeforeSunrise both hold; Sunset is
		// tested first, so this time gives the Dawn branch.
		if (!SkyManager.AutoSunPosition && SkyManager.Current_Time < (10.0f) + SkyManager.Shift_dawn)
		{
			BeforeSunrise = true;
		}


		// The frame time is the easing rate. Init replaces it with 10000 so that clamped Lerp
		// factors saturate.
		float step = Time.deltaTime;
		if (Init)
		{
			step = 10000;
		}
		if (SkyManager.windZone != null)
		{




			Vector4 Velocity1 = oceanMat.GetVector("_Velocity1");
			Vector4 Velocity2 = oceanMat.GetVector("_Velocity2");



			float strength = SkyManager.windZone.windMain;
			Vector4 newVelocities = new Vector4(0, 0, 0, 0);

			// For a wind forward of (0,0,1), windMain 2 and WindStrength 1, the target is
			// (0,-2,0,0.014): x/z map to the shader's x/y and w carries a small negated constant.
			newVelocities = new Vector4(SkyManager.windZone.transform.forward.x, SkyManager.windZone.transform.forward.z, 0, 0.0f - 0.007f) * -strength * WindStrength * 1;

			// At 60 fps the factor is about 0.0001*0.0167*21 ≈ 0.000035, a slow drift. With Init
			// it is 21, clamped to 1.
			oceanMat.SetVector("_Velocity1", Vector4.Lerp(Velocity1, newVelocities, 0.0001f * step * 21));
			oceanMat.SetVector("_Velocity2", new Vector4(Mathf.Lerp(Velocity2.x, newVelocities.x * WindParallaxFactor * 1, 0.0001f * step * 11 * WindParallaxFactor * 1),
					Mathf.Lerp(Velocity2.y, newVelocities.y * WindParallaxFactor * 1, 0.0001f * step * 11 * WindParallaxFactor),
					0, CloudEvolution)
				);
		}

		if (HasScatterShader)
		{
            if (this.UpdateScatterShader)
            {
                // Takes reileigh and mieCoefficient from SkyManager so that betaR and betaM below
                // use them.
                reileigh = SkyManager.m_fRayleighScaleDepth;
                reileigh = SkyManager.m_Kr;
                mieCoefficient = SkyManager.m_Km;
            }

            if (!Application.isPlaying)
			{
				// In the editor, the scatter part also snaps to its targets.
				step = 10000;
			}
			Color sunCol = oceanMat.GetColor("_SunColor");
			Color tintCol = oceanMat.GetColor("_ShadowColor");

			float coverage = oceanMat.GetFloat("_Density");
			oceanMat.SetFloat("_Density", Mathf.Lerp(coverage, CloudDensity, 0.27f * step + 0.05f));

			float coverage1 = oceanMat.GetFloat("_Coverage");
			float transp = oceanMat.GetFloat("_Transparency");
			float horizon = oceanMat.GetFloat("_HorizonFactor");

			Color cloudColorTint = oceanMat.GetColor("_Color");

			Color FogColor = oceanMat.GetColor("_FogColor");

			if (UseUnityFog)
			{
				oceanMat.SetFloat("_FogUnity", 1);
			}
			else
			{
				oceanMat.SetFloat("_FogUnity", 0);
			}

			// With SPEED 1 this is 0.33. The editor multiplies it by 1000, so previews converge
			// almost at once.
			float speedF = 0.3f * (SkyManager.SPEED + 0.1f);
			if (!Application.isPlaying)
			{
				speedF = 1000.0f * speedF;
			}

			// Non-gradient path: colours come from this component's Day/Dawn/Dusk/Night presets.
			if (!SkyManager.VolCloudGradients)
			{
				//Modifiers for weather changes
				float colorDiff = 0;
				float fogFactor = 0;
				if (!CurvesFromSkyMaster)
				{
					colorDiff = IntensityDiff.Evaluate(SkyManager.calcColorTime) + this.IntensityDiffOffset + 0.3f;
					fogFactor = IntensityFog.Evaluate(SkyManager.calcColorTime) + this.IntensityFogOffset;
				}
				else
				{
					colorDiff = SkyManager.VcloudLightDiff + this.IntensityDiffOffset + 0.3f;
					fogFactor = SkyManager.VcloudFog + this.IntensityFogOffset;
				}

				// Sunset is checked before BeforeSunrise. Within Sunset, UnderClouds switches from
				// Dusk back to the dimmed Day colours.
				if (AfterSunrise)
				{
					oceanMat.SetVector("sunPosition", -SkyManager.SunObj.transform.forward.normalized);
					if (cloudType == CloudPreset.ClearDay)
					{
						if (Sunset)
						{
							if (UnderClouds)
							{
								oceanMat.SetColor("_SunColor", Color.Lerp(sunCol, this.DayCloudColor * 0.3f,0.2f * speedF * step));
								oceanMat.SetColor("_ShadowColor", Color.Lerp(tintCol, 4f * this.DayCloudShadowCol, 1 * speedF * step));
								//Set  DayCloudColor
								oceanMat.SetFloat("_Coverage", Mathf.Lerp(coverage1, this.Coverage, speedF * step));
								oceanMat.SetFloat("_Transparency", Mathf.Lerp(transp, this.Transp, speedF* step));
								oceanMat.SetColor("_Color", Color.Lerp(cloudColorTint, this.DayCloudTintCol, speedF* step));
								oceanMat.SetColor("_FogColor", Color.Lerp(FogColor, this.DayCloudFogCol, 4f * speedF * step));
							}
							else
							{
								oceanMat.SetColor("_SunColor", Color.Lerp(sunCol, this.DuskCloudColor, 3 * speedF * step));
								oceanMat.SetColor("_ShadowColor", Color.Lerp(tintCol, this.DuskCloudShadowCol, speedF * step));
								//Set  DuskCloudColor
								oceanMat.SetFloat("_Coverage", Mathf.Lerp(coverage1, this.Coverage, speedF * step));
								oceanMat.SetFloat("_Transparency", Mathf.Lerp(transp, this.Transp, speedF * step));
								oceanMat.SetColor("_Color", Color.Lerp(cloudColorTint, this.DuskCloudTintCol, speedF * step));
								oceanMat.SetColor("_FogColor", Color.Lerp(FogColor, this.DuskCloudFogCol, speedF * step));
							}
						}
						else if (BeforeSunrise)
						{
							oceanMat.SetColor("_SunColor", Color.Lerp(sunCol, this.DawnCloudColor, 1 * speedF * step));
							oceanMat.SetColor("_ShadowColor", Color.Lerp(tintCol, this.DawnCloudShadowCol, speedF * step));
							//Set  DawnCloudColor
							oceanMat.SetFloat("_Coverage", Mathf.Lerp(coverage1, this.Coverage, speedF * step));
							oceanMat.SetFloat("_Transparency", Mathf.Lerp(transp, this.Transp, speedF * step));
							oceanMat.SetColor("_Color", Color.Lerp(cloudColorTint, this.DawnCloudTintCol, speedF * step));
							oceanMat.SetColor("_FogColor", Color.Lerp(FogColor, this.DawnCloudFogCol, speedF * step));
						}
						else //atmos noon
						{
							oceanMat.SetColor("_SunColor", Color.Lerp(sunCol, this.DayCloudColor, 0.3f * speedF * step));
							oceanMat.SetColor("_ShadowColor", Color.Lerp(tintCol, this.DayCloudShadowCol, speedF * step));
							//Set  DayCloudColor
							oceanMat.SetFloat("_Coverage", Mathf.Lerp(coverage1, this.Coverage, speedF * step));
							oceanMat.SetFloat("_Transparency", Mathf.Lerp(transp, this.Transp, speedF * step));
							oceanMat.SetColor("_Color", Color.Lerp(cloudColorTint, this.DayCloudTintCol, speedF * step));
							oceanMat.SetColor("_FogColor", Color.Lerp(FogColor, this.DayCloudFogCol, speedF * step));
						}
					}
				}
				else
				{
					// Before sunrise the light direction comes from the moon. Only ClearDay sets
					// the night colours.
					oceanMat.SetVector("sunPosition", -SkyManager.MoonObj.transform.forward.normalized);
					if (cloudType == CloudPreset.ClearDay)
					{
						oceanMat.SetColor("_SunColor", Color.Lerp(sunCol, this.NightCloudColor, 0.8f * speedF * step));
						oceanMat.SetColor("_ShadowColor", Color.Lerp(tintCol, 1 * this.DayCloudShadowCol, speedF * step));
						//Set  DayCloudColor
						oceanMat.SetFloat("_Coverage", Mathf.Lerp(coverage1, this.Coverage, speedF * step));
						oceanMat.SetFloat("_Transparency", Mathf.Lerp(transp, this.Transp, speedF * step));
						oceanMat.SetColor("_Color", Color.Lerp(cloudColorTint, this.DayCloudTintCol, speedF * step));
						oceanMat.SetColor("_FogColor", Color.Lerp(FogColor, this.DayCloudFogCol, 4f * speedF * step));
					}
				}

				// _ColorDiff and _FogFactor are written directly, not eased. Horizon gets an extra
				// 0.05 floor on its blend factor.
				oceanMat.SetFloat("_ColorDiff", colorDiff);
				oceanMat.SetFloat("_HorizonFactor", Mathf.Lerp(horizon, this.Horizon, speedF * step + 0.05f));

				oceanMat.SetFloat("_FogFactor", fogFactor);
			}

			// Recomputed every call from the current fields, so changes to lambda, K or fog_depth
			// take effect the next frame.
			oceanMat.SetVector("betaR", totalRayleigh(lambda) * reileigh);
			oceanMat.SetVector("betaM", totalMie(lambda, K, fog_depth) * mieCoefficient);

			oceanMat.SetFloat("fog_depth", fog_depth);
			oceanMat.SetFloat("mieCoefficient", mieCoefficient);
			oceanMat.SetFloat("mieDirectionalG", mieDirectionalG);
			oceanMat.SetFloat("ExposureBias", ExposureBias);

			// A constant floor added to several gradient-mode blend factors, so colours keep
			// moving even when SPEED or deltaTime is tiny; it is larger in the editor.
			float Fstep = 0.002f;
			if (!Application.isPlaying)
			{
				Fstep = 0.1f;
			}

			// Gradient path: targets come from SkyManager's gradient colours, and the sun or moon
			// direction is chosen by AfterSunrise.
			if (SkyManager.VolCloudGradients)
			{
				if (AfterSunrise)
				{
					oceanMat.SetVector("sunPosition", -SkyManager.SunObj.transform.forward.normalized);
				}
				else
				{
					oceanMat.SetVector("sunPosition", -SkyManager.MoonObj.transform.forward.normalized);
				}

				oceanMat.SetFloat("_Transparency", Mathf.Lerp(transp, this.Transp, speedF * step));
				oceanMat.SetFloat("_HorizonFactor", Mathf.Lerp(horizon, this.Horizon, speedF * step + 0.05f));



				//Modifiers for weather changes
				float _sunIntensity = 0;
				float colorDiff = 0;
				float fogFactor = 0;
				if (!this.CurvesFromSkyMaster)
				{
					_sunIntensity = IntensitySun.Evaluate(SkyManager.calcColorTime) + this.IntensitySunOffset;
					colorDiff = IntensityDiff.Evaluate(SkyManager.calcColorTime) + this.IntensityDiffOffset;
					fogFactor = IntensityFog.Evaluate(SkyManager.calcColorTime) + this.IntensityFogOffset;
				}
				else
				{
					_sunIntensity = SkyManager.VcloudSunIntensity + this.IntensitySunOffset;
					colorDiff = SkyManager.VcloudLightDiff + this.IntensityDiffOffset;
					fogFactor = SkyManager.VcloudFog + this.IntensityFogOffset;
				}


				// Only in play mode with WeatherDensity does HeavyStorm swap the lit colour for
				// StormSunColor. The editor and the other weather use gradCloudLitColor.
				if (WeatherDensity)
				{
					if (Application.isPlaying)
					{
						if (SkyManager.currentWeatherName == SkyMasterManager.Volume_Weather_types.HeavyStorm)
						{
							oceanMat.SetColor("_SunColor", Color.Lerp(sunCol, new Color(StormSunColor.r, StormSunColor.g, StormSunColor.b, _sunIntensity), 0.8f * speedF * step + Fstep));
						}
						else
						{
							oceanMat.SetColor("_SunColor", Color.Lerp(sunCol, new Color(SkyManager.gradCloudLitColor.r, SkyManager.gradCloudLitColor.g, SkyManager.gradCloudLitColor.b, _sunIntensity), 0.8f * speedF * step + Fstep));
						}
					}
					else
					{
						oceanMat.SetColor("_SunColor", Color.Lerp(sunCol, new Color(SkyManager.gradCloudLitColor.r, SkyManager.gradCloudLitColor.g, SkyManager.gradCloudLitColor.b, _sunIntensity), 0.8f * speedF * step + Fstep));
					}

				}
				else
				{
					oceanMat.SetColor("_SunColor", Color.Lerp(sunCol, new Color(SkyManager.gradCloudLitColor.r, SkyManager.gradCloudLitColor.g, SkyManager.gradCloudLitColor.b, _sunIntensity), 0.8f * speedF * step + Fstep));
				}
				// The shadow colour's alpha comes from SkyManager.VolCloudTransp.
				oceanMat.SetColor("_ShadowColor", Color.Lerp(tintCol, new Color(SkyManager.gradCloudShadeColor.r, SkyManager.gradCloudShadeColor.g, SkyManager.gradCloudShadeColor.b, SkyManager.VolCloudTransp), 0.8f * speedF * step + Fstep));
				oceanMat.SetFloat("_ColorDiff", colorDiff);



				if (FogFromSkyGrad)
				{
					oceanMat.SetColor("_FogColor", Color.Lerp(FogColor, SkyManager.gradSkyColor, 4f * speedF * step + Fstep));
				}
				else
				{
					oceanMat.SetColor("_FogColor", Color.Lerp(FogColor, SkyManager.gradCloudFogColor, 4f * speedF * step + Fstep));
				}
				oceanMat.SetFloat("_FogFactor", fogFactor);
				oceanMat.SetFloat("_Coverage", Mathf.Lerp(coverage1, this.Coverage, speedF * step + Fstep));

			}



			// This runs once per material per frame, so Coverage and Horizon move several times
			// per frame. During a storm the factor step+0.05 moves about 7% of the gap per call at
			// 60 fps.
			if (WeatherDensity)
			{
				if (SkyManager.currentWeatherName == SkyMasterManager.Volume_Weather_types.HeavyStorm)
				{
					this.Coverage = Mathf.Lerp(Coverage, StormCoverage, step + 0.05f);
					this.Horizon = Mathf.Lerp(Horizon, StormHorizon, step + 0.05f);
					EnableLightning = true;
				}
				else
				{
					this.Coverage = Mathf.Lerp(Coverage, ClearDayCoverage, 0.8f * speedF * step + Fstep);
					this.Horizon = Mathf.Lerp(Horizon, ClearDayHorizon, step + 0.05f);
					EnableLightning = false;
				}
			}
		}
	}

	#region update/animate code
	/// <summary>
	/// Each frame: syncs layer visibility and layout from the fields, updates the materials, fades
	/// the rainbow, then in play mode handles lightning, camera rotation and following.
	/// </summary>
	void Update () 
	{
	    if (MultiQuadClouds)
	    {
	       // The visibility flag decides activation. When the layer and its material exist, the
	       // Scale/Heights fields are pushed back onto the transform's y position, its scale and
	       // _CutHeight.
	       if (!SideClouds.gameObject.activeInHierarchy)
	           SideClouds.gameObject.SetActive(true);
	        if (SideClouds != null && cloudSidesMat != null)
	        {
	            SideClouds.localScale = MultiQuadScale;
	            SideClouds.position = new Vector3(SideClouds.position.x, MultiQuadHeights.x, SideClouds.position.z);

	            cloudSidesMat.SetFloat("_CutHeight", MultiQuadHeights.y);
	        }

	    }
	    else
	    {
	       if (SideClouds.gameObject.activeInHierarchy)
	          SideClouds.gameObject.SetActive(false);
	    }

	    if (MultiQuadAClouds)
	    {
	        if (!this.SideAClouds.gameObject.activeInHierarchy)
	            this.SideAClouds.gameObject.SetActive(true);
	        if (SideAClouds != null && cloudSidesAMat != null)
	        {
	            SideAClouds.localScale = MultiQuadAScale;
	            SideAClouds.position = new Vector3(SideAClouds.position.x, MultiQuadAHeights.x, SideAClouds.position.z);
	            cloudSidesAMat.SetFloat("_CutHeight", MultiQuadAHeights.y);
	        }

	    }
	    else
	    {
	        if (this.SideAClouds.gameObject.activeInHierarchy)
	            this.SideAClouds.gameObject.SetActive(false);
	    }

	    if (MultiQuadBClouds)
	    {
	        if (!this.SideBClouds.gameObject.activeInHierarchy)
	            this.SideBClouds.gameObject.SetActive(true);
	        if (SideBClouds != null && cloudSidesBMat != null)
	        {
	            SideBClouds.localScale = MultiQuadBScale;
	            SideBClouds.position = new Vector3(SideBClouds.position.x, MultiQuadBHeights.x, SideBClouds.position.z);
	            cloudSidesBMat.SetFloat("_CutHeight", MultiQuadBHeights.y);
	        }

	    }
	    else
	    {
	        if (this.SideBClouds.gameObject.activeInHierarchy)
	            this.SideBClouds.gameObject.SetActive(false);
	    }


	    if (MultiQuadCClouds)
	    {
	        if (!this.SideCClouds.gameObject.activeInHierarchy)
	            this.SideCClouds.gameObject.SetActive(true);
	        if (SideCClouds != null && cloudSidesCMat != null)
	        {
	            SideCClouds.localScale = MultiQuadCScale;
	            SideCClouds.position = new Vector3(SideCClouds.position.x, MultiQuadCHeights.x, SideCClouds.position.z);
	            cloudSidesCMat.SetFloat("_CutHeight", MultiQuadCHeights.y);
	        }

	    }
	    else
	    {
	        if (this.SideCClouds.gameObject.activeInHierarchy)
	            this.SideCClouds.gameObject.SetActive(false);
	    }


	    if (OneQuadClouds)
	    {
	       if (!this.RotClouds.gameObject.activeInHierarchy)
	           RotClouds.gameObject.SetActive(true);
	        if (RotClouds != null && cloudRotMat != null)
	        {
	            RotClouds.localScale = this.OneQuadScale;
	            RotClouds.position = new Vector3(RotClouds.position.x, this.OneQuadHeights.x, RotClouds.position.z);
	            cloudRotMat.SetFloat("_CutHeight", OneQuadHeights.y);

	        }
	    }
	    else
	    {
	       if (this.RotClouds.gameObject.activeInHierarchy)
	           this.RotClouds.gameObject.SetActive(false);
	    }

	    if (DomeClouds)
	    {
	       if (!this.FlatBedClouds.gameObject.activeInHierarchy)
	           this.FlatBedClouds.gameObject.SetActive(true);
	        if (FlatBedClouds != null && cloudFlatMat != null)
	        {
	            this.FlatBedClouds.localScale = DomeScale;
	            FlatBedClouds.position = new Vector3(FlatBedClouds.position.x, DomeHeights.x, FlatBedClouds.position.z);

	            cloudFlatMat.SetFloat("_CutHeight", DomeHeights.y);
	        }
	    }
	    else
	    {
	       if (this.FlatBedClouds.gameObject.activeInHierarchy)
	           this.FlatBedClouds.gameObject.SetActive(false);
	    }


	    if (SkyManager != null)
	    {	          
	       if (cloudFlatMat != null && DomeClouds)
	           UpdateCloudParams(false, cloudFlatMat);
	        // The side layers go through UpdateCloudParams whenever their transform is assigned,
	        // whatever their MultiQuad flag; the dome and rotating quad depend on their flags.
	        if (cloudSidesMat != null && this.SideClouds)
	            UpdateCloudParams(false, cloudSidesMat);
	        if (cloudSidesAMat != null && this.SideAClouds)
	            UpdateCloudParams(false, cloudSidesAMat);
	        if (cloudSidesBMat != null && this.SideBClouds)
	            UpdateCloudParams(false, cloudSidesBMat);
	        if (cloudSidesCMat != null && this.SideCClouds)
	            UpdateCloudParams(false, cloudSidesCMat);
	        if (cloudRotMat != null && (OneQuadClouds))
	            UpdateCloudParams(false, cloudRotMat);
	    }


	    //===============
	    if (rainbowMat != null)
	    {

	        Color col = rainbowMat.GetColor("_Color");
	        // In the editor the rainbow alpha is set straight to its target with no fading.
	        if (Application.isPlaying == false)
	        {
	            float target_val = this.rainboxMaxIntensity;
	            if (autoRainbow)
	            {
	                if (SkyManager.currentWeatherName == SkyMasterManager.Volume_Weather_types.Rain ||
	                    SkyManager.currentWeatherName == SkyMasterManager.Volume_Weather_types.HeavyStorm ||
	                    SkyManager.currentWeatherName == SkyMasterManager.Volume_Weather_types.HeavyStormDark)
	                {
	                    // Rain keeps the full maximum and storms get a third, e.g. 0.7 becomes
	                    // about 0.233.
	                    if (SkyManager.currentWeatherName == SkyMasterManager.Volume_Weather_types.Rain)
	                        target_val = rainboxMaxIntensity / (1.0f);
	                    else
	                        target_val = rainboxMaxIntensity / (3.0f);
	                }
	                if (SkyManager.currentWeatherName == SkyMasterManager.Volume_Weather_types.Cloudy)
	                {
	                    // Cloudy weather in the editor shows rainboxMinIntensity.
	                    target_val = rainboxMinIntensity;
	                }
	            }
	            rainbowMat.SetColor("_Color", new Color(col.r, col.g, col.b, target_val));
	        }
	        else
	        {
	            // Play mode: works out a target alpha, then blends toward it below.
	            float target_val = this.rainboxMaxIntensity;

	            if (autoRainbow)
	            {
	                if (SkyManager.currentWeatherName == SkyMasterManager.Volume_Weather_types.Rain ||
	                    SkyManager.currentWeatherName == SkyMasterManager.Volume_Weather_types.HeavyStorm ||
	                    SkyManager.currentWeatherName == SkyMasterManager.Volume_Weather_types.HeavyStormDark
	                    && !was_rain)
	                {
	                    was_rain = true;//rain found

	                    // Renewed on each qualifying rain frame, so the fade-out clock starts from
	                    // the last rain frame.
	                    was_rain_end_time = Time.fixedTime;

	                    if (SkyManager.currentWeatherName == SkyMasterManager.Volume_Weather_types.Rain)
	                        target_val = rainboxMaxIntensity / (1.0f);
	                    else
	                        target_val = rainboxMaxIntensity / (3.0f);
	                }
	                if (SkyManager.currentWeatherName == SkyMasterManager.Volume_Weather_types.Cloudy)
	                {
	                    if (was_rain)
	                    {
	                       //time elapsed
	                       float time_elapsed = (Time.fixedTime - was_rain_end_time);

	                        if (time_elapsed > rainbowTime)
	                        {
	                            //after rainbow time, calculate how transparent we should be, based on time passed
	                            target_val = rainboxMaxIntensity / (time_elapsed);

	                            if (time_elapsed < 0.05f || time_elapsed <= 0)
	                                was_rain = false; //only show rainbow once
	                        }
	                        else
	                        {
	                            target_val = rainbowTime * rainboxMaxIntensity / (time_elapsed);
	                        }

	                    }
	                    else
	                    {                      
	                        // Cloudy weather without earlier rain hides the rainbow.
	                        target_val = 0;
	                    }
	                    if (target_val > rainboxMaxIntensity)
	                        target_val = rainboxMaxIntensity;
	                }
	            }

	            // The blend factor is roughly 0.002 per frame, so the alpha reaches its target
	            // over many seconds.
	            rainbowMat.SetColor("_Color", Color.Lerp(col, new Color(col.r, col.g, col.b, target_val), Time.deltaTime * 0.001f * rainbowApperSpeed + 0.002f));
	        }
        }





	    // Lightning, rotation and following run only while playing.
	    if (Application.isPlaying)
		{
	    
			if (EnableLightning)
		    {
		        if (LightningOne == null)
		        {
		            LightningOne = GameObject.Instantiate(LightningPrefab).transform;
		            LightningOne.gameObject.SetActive(false);
		        }
		        if (LightningTwo == null)
		        {
		            LightningTwo = GameObject.Instantiate(LightningPrefab).transform;
		            LightningTwo.gameObject.SetActive(false);
		        }
		        if (LightningBox != null)
		        {

		            // Fires when the time since the last strike passes the re-rolled threshold,
		            // then places both bolts at random points inside LightningBox.
		            if ((Time.fixedTime - last_lightning_time) > lightning_every - UnityEngine.Random.Range(-lightning_rate_offset, lightning_rate_offset))
		            {
		                Vector2 x;
		                Vector2 z;
		                Vector2 y;

		                // Bounds are centre ± half scale on each axis; a box at x=0 with scale 100
		                // gives x in (-50, 50).
		                x = LightningBox.position.x * Vector2.one + LightningBox.localScale.x / 2 * new Vector2(-1, 1) ;
		                y = LightningBox.position.y * Vector2.one + LightningBox.localScale.y / 2 * new Vector2(-1, 1);
		                z = LightningBox.position.z * Vector2.one + LightningBox.localScale.z / 2 * new Vector2(-1, 1);

		                LightningOne.position = new Vector3(UnityEngine.Random.Range(x.x, x.y), UnityEngine.Random.Range(y.x, y.y), UnityEngine.Random.Range(z.x, z.y));
		                if (UnityEngine.Random.Range(0f, SkyManager.WeatherSeverity + 1f) != 1f)
		                {
		                    LightningOne.gameObject.SetActive(true);
		                }


		                LightningTwo.position = new Vector3(UnityEngine.Random.Range(x.x, x.y), UnityEngine.Random.Range(y.x, y.y), UnityEngine.Random.Range(z.x, z.y));
		                if (UnityEngine.Random.Range(0f, SkyManager.WeatherSeverity + 1f) != 1f)
		                {
		                    LightningTwo.gameObject.SetActive(true);
		                }

		                // Resets the interval clock; the else branch hides the bolts once
		                // max_lightning_time has passed.
		                last_lightning_time = Time.fixedTime;
		            }
		            else
		            {
		                if (Time.fixedTime - last_lightning_time > max_lightning_time)
		                {
		                    if (LightningOne != null)
		                    {
		                        if (LightningOne.gameObject.activeInHierarchy)
		                            LightningOne.gameObject.SetActive(false);
		                    }
		                    if (LightningTwo != null)
		                    {
		                        if (LightningTwo.gameObject.activeInHierarchy)
		                            LightningTwo.gameObject.SetActive(false);
		                    }
		                }
		            }
		        }
		    }
		    else
		    {
		        // With lightning off, any existing bolts are hidden, not destroyed.
		        if (LightningOne != null)
		        {
		            if (LightningOne.gameObject.activeInHierarchy)
		                LightningOne.gameObject.SetActive(false);
		        }
		        if (LightningTwo != null)
		        {
		            if (LightningTwo.gameObject.activeInHierarchy)
		                LightningTwo.gameObject.SetActive(false);
		        }
		    }


		    if (rotateWithCamera && Camera.main != null)
		    {
		        if (RotClouds != null && RotClouds.gameObject.activeInHierarchy)
		        {
		            if (!EnableInsideClouds)
		            {
		                if (RotCloudsSPlane != null && Application.isPlaying)
		                {
		                    // Detaching keeps the plane's world pose while its parent layer turns.
		                    RotCloudsSPlane.parent = null;
		                    if (!RotCloudsSPlane.gameObject.activeInHierarchy)
		                        RotCloudsSPlane.gameObject.SetActive(true);
		                }

		                if (this.LerpRot)
		                {
		                    RotClouds.eulerAngles = new Vector3(RotClouds.eulerAngles.x, Mathf.Lerp(RotClouds.eulerAngles.y, Camera.main.transform.eulerAngles.y, Time.deltaTime * 20f), RotClouds.eulerAngles.z);
		                }
		                else
		                {
		                    RotClouds.eulerAngles = new Vector3(RotClouds.eulerAngles.x, Camera.main.transform.eulerAngles.y, RotClouds.eulerAngles.z);
		                }
		            }//end if true rotation , as we are not inside the clouds
		            else
		            {
		                float x = 0;
		                Transform cameraTR = Camera.main.transform;
		                // Inside clouds, pitch depends on camera height. At y=300, dist is 200 and
		                // x = 20 minus the camera's pitch; at or below 100 the pitch stays 0.
		                float dist = cameraTR.position.y - 100.0f;
		                if (dist > 0)
		                {
		                    x = dist / 10.0f - cameraTR.eulerAngles.x;

		                    Debug.Log(x); //rot down
		                }


		                RotClouds.eulerAngles = new Vector3(x, cameraTR.eulerAngles.y, RotClouds.eulerAngles.z);
		            }//end else rotation, as we are inside the clouds
		        }
		        else
		        {
		            if (RotCloudsSPlane != null)
		            {
		                if (RotCloudsSPlane.gameObject.activeInHierarchy)
		                    RotCloudsSPlane.gameObject.SetActive(false);
		            }
		        }

		        if (SideClouds != null && SideClouds.gameObject.activeInHierarchy)
		        {
		            if (!EnableInsideClouds)
		            {
		                if (SideSPlane != null && Application.isPlaying)
		                {
		                    SideSPlane.parent = null;
		                    if (!SideSPlane.gameObject.activeInHierarchy)
		                        SideSPlane.gameObject.SetActive(true);
		                }
		                if (this.LerpRot)
		                {
		                    SideClouds.eulerAngles = new Vector3(SideClouds.eulerAngles.x, Mathf.Lerp(SideClouds.eulerAngles.y, Camera.main.transform.eulerAngles.y, Time.deltaTime * 20f), SideClouds.eulerAngles.z);
		                }
		                else
		                {
		                    SideClouds.eulerAngles = new Vector3(SideClouds.eulerAngles.x, Camera.main.transform.eulerAngles.y, SideClouds.eulerAngles.z);
		                }
		            }//end if rotation
		        }
		        else
		        {
		            if (SideSPlane != null)
		            {
		                if (SideSPlane.gameObject.activeInHierarchy)
		                    SideSPlane.gameObject.SetActive(false);
		            }
		        }


		        // The C side layer turns only when rotateMultiQuadC is set and the layer is
		        // active.
		        if (rotateMultiQuadC && (SideCClouds != null) && SideCClouds.gameObject.activeInHierarchy)
		        {
		            if (!EnableInsideClouds)
		            {
		                if (SideCSPlane != null && Application.isPlaying)
		                {
		                    SideCSPlane.parent = null;
		                    if (!SideCSPlane.gameObject.activeInHierarchy)
		                        SideCSPlane.gameObject.SetActive(true);
		                }
		                if (this.LerpRot)
		                {
		                    SideCClouds.eulerAngles = new Vector3(SideCClouds.eulerAngles.x, Mathf.Lerp(SideCClouds.eulerAngles.y, Camera.main.transform.eulerAngles.y, Time.deltaTime * 20f), SideCClouds.eulerAngles.z);
		                }
		                else
		                {
		                    SideCClouds.eulerAngles = new Vector3(SideCClouds.eulerAngles.x, Camera.main.transform.eulerAngles.y, SideCClouds.eulerAngles.z);
		                }
		            }//end if true rotation
		        }
		        else
		        {
		            if (SideCSPlane != null)
		            {
		                if (SideCSPlane.gameObject.activeInHierarchy)
		                    SideCSPlane.gameObject.SetActive(false);
		            }
		        }
		    }




		    if (followPlayer)
		    {
		        if (SkyManager.Hero != null)
		        {
		            // Only x and z follow the hero, so the heights written back from the Heights
		            // fields stay.
		            SideClouds.position = new Vector3(SkyManager.Hero.position.x, SideClouds.position.y, SkyManager.Hero.position.z);
		            SideAClouds.position = new Vector3(SkyManager.Hero.position.x, SideAClouds.position.y, SkyManager.Hero.position.z);
		            SideBClouds.position = new Vector3(SkyManager.Hero.position.x, SideBClouds.position.y, SkyManager.Hero.position.z);
		            SideCClouds.position = new Vector3(SkyManager.Hero.position.x, SideCClouds.position.y, SkyManager.Hero.position.z);

		            FlatBedClouds.position = new Vector3(SkyManager.Hero.position.x, FlatBedClouds.position.y, SkyManager.Hero.position.z);
		            RotClouds.position = new Vector3(SkyManager.Hero.position.x, RotClouds.position.y, SkyManager.Hero.position.z);

		            if (SideSPlane != null)
		            {
		                SideSPlane.position = new Vector3(SkyManager.Hero.position.x, SideSPlane.position.y, SkyManager.Hero.position.z);
		            }
		            if (SideCSPlane != null)
		            {
		                SideCSPlane.position = new Vector3(SkyManager.Hero.position.x, SideCSPlane.position.y, SkyManager.Hero.position.z);
		            }
		            if (RotCloudsSPlane != null)
		            {
		                RotCloudsSPlane.position = new Vector3(SkyManager.Hero.position.x, RotCloudsSPlane.position.y, SkyManager.Hero.position.z);
		            }
		        }
		    }
	    }
	}
	#endregion


	//====
	#region util funcs

	private static Vector3 totalRayleigh( Vector3 lambda )
	{
		// Per channel: 8π³(n²−1)²(6+3pn) / (3N·λ⁴·(6−7pn)). Only λ changes between channels, so
		// the z channel is (0.68/0.45)⁴ ≈ 5.2 times the x channel.
		Vector3 var_rayleigh = new Vector3((8.0f * Mathf.Pow(Mathf.PI, 3.0f) * Mathf.Pow(Mathf.Pow(n, 2.0f) - 1.0f, 2.0f) * (6.0f + 3.0f * pn)) / (3.0f * N * Mathf.Pow(lambda.x, 4.0f) * (6.0f - 7.0f * pn)),
												(8.0f * Mathf.Pow(Mathf.PI, 3.0f) * Mathf.Pow(Mathf.Pow(n, 2.0f) - 1.0f, 2.0f) * (6.0f + 3.0f * pn)) / (3.0f * N * Mathf.Pow(lambda.y, 4.0f) * (6.0f - 7.0f * pn)),
												(8.0f * Mathf.Pow(Mathf.PI, 3.0f) * Mathf.Pow(Mathf.Pow(n, 2.0f) - 1.0f, 2.0f) * (6.0f + 3.0f * pn)) / (3.0f * N * Mathf.Pow(lambda.z, 4.0f) * (6.0f - 7.0f * pn)));

		return var_rayleigh;
	}

	private static Vector3 totalMie( Vector3 lambda,  Vector3 K, float T)
	{
		// With fog_depth 0.29, c = 0.2*0.29*1e-16 = 5.8e-18. Each channel is then
		// 0.434·c·π·(2π/λ)²·K, so the z channel beats x by (0.68/0.45)² ≈ 2.28 before the K
		// factors.
		float c = ( (0.2f) * T ) * 1E-16f;
		Vector3 var_mie = new Vector3(   0.434f * c * Mathf.PI * Mathf.Pow( (2*Mathf.PI)/lambda.x, 2f ) * K.x,
			0.434f * c * Mathf.PI * Mathf.Pow( (2*Mathf.PI)/lambda.y, 2f ) * K.y,
			0.434f * c * Mathf.PI * Mathf.Pow( (2*Mathf.PI)/lambda.z, 2f ) * K.z);

		return var_mie;
	}
	#endregion
}
}//</CloudHandlerSM>
