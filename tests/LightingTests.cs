/*
 * Checks the level lighting and the screen effects through shader globals, light materials and
 * camera state: the baked background, moving weather glow, flickering and strobing lights, the
 * loading-screen copy and fades, the camera's shake and scroll, and the size tiers picked by
 * screen size. Most checks step the engine frame by frame and sample a value each frame, then
 * assert on the spread of the samples rather than on one exact frame. Tests that change the device
 * model or the screen size put it back in a finally block.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class LightingTests : EngineTest
{
	static GameObject One(string name) { return Player.ActiveObjects().Single(o => o.name == name); }
	/// <summary>
	/// The glow is the w component of the "_bg_Light_Values" global vector; every glow assertion
	/// here reads it.
	/// </summary>
	static float Glow() { return Shader.GetGlobalVector("_bg_Light_Values").w; }
	static Color LightColor(string name) { return One(name).GetComponent<Pointlight>().lightRenderer.sharedMaterial.GetColor("_lightColor"); }

	// Glow over a number of frames.
	static List<float> Glows(int frames)
	{
		List<float> g = new List<float>();
		// Each sample is taken after its own Player.Step, so the list holds one value per frame.
		for (int i = 0; i < frames; i++) { Player.Step(); g.Add(Glow()); }
		return g;
	}

	void AssertBaked()
	{
		// A baked level leaves no active object on layers 30 or 31 and draws its background with
		// the weather shader.
		Assert.DoesNotContain(Player.ActiveObjects(), o => o.layer == 30 || o.layer == 31);
		Assert.Equal("Hidden/Background_Weather", One("background").GetComponent<MeshRenderer>().sharedMaterial.shader.name);
	}

	[Fact]
	public void LevelBakesItsBackgroundAndItsWeatherMovesTheLight()
	{
		Open(18);
		AssertBaked();
		Assert.Equal(960, Shader.GetGlobalTexture("_BackgroundBake").width);
		Assert.Equal(240, Shader.GetGlobalTexture("_BackgroundLights").width);
		// The directional shadow pass ran; the dust and weather textures and the lights' shaders are there.
		Assert.NotEqual(Vector4.zero, Shader.GetGlobalVector("_directionalLightAngle"));
		Assert.NotNull(Shader.GetGlobalTexture("_ScreenDust"));
		Assert.NotNull(Shader.GetGlobalTexture("_WeatherTex"));
		Assert.All(LevelReader.levelObjects.Values.OfType<Pointlight>(), p => Assert.NotNull(p.lightRenderer.sharedMaterial.shader));
		Assert.NotNull(One("Lightshaft").renderer.sharedMaterial.shader);
		Assert.Equal(new Color(1f, 0.9f, 0.6f, 0.5f), One("Lightshaft").renderer.sharedMaterial.GetColor("_lightColor"));
		List<Color> flicker = new List<Color>();
		for (int i = 0; i < 30; i++) { Player.Step(); flicker.Add(LightColor("Pointlight_Dynamic")); }
		// Over 30 frames the dynamic light must show more than three distinct colours, and the
		// bulb's colour must match the light's last sample.
		Assert.True(flicker.Distinct().Count() > 3);
		Assert.Equal(flicker.Last(), One("Bulb").renderer.material.GetColor("_Color"));
		List<float> dust = Glows(120);
		// Over 120 frames the dust glow must vary and stay strictly between 0.1 and 0.7.
		Assert.True(dust.Distinct().Count() > 3 && dust.All(g => g > 0.1f && g < 0.7f));

		// A retry keeps one backdrop quad and one running weather.
		Run("tap Pause", "wait 1", "tap Retry", "wait 3");
		AssertBaked();
		// Exactly one active dust weather object after the retry, and its glow still moves over 60
		// frames.
		Assert.Single(Player.ActiveObjects(), o => o.name == "WE_Dust(Clone)");
		Assert.True(Glows(60).Distinct().Count() > 3);
	}

	[Fact]
	public void LowQualityDeviceKeepsTheBackgroundLightStill()
	{
		SystemInfo.deviceModel = "motorola DROIDX";
		try
		{
			Open(20);
			AssertBaked();
			// On this device model the glow is exactly 0 on each of 300 frames, and the weather
			// texture is only 2 wide.
			Assert.True(Glows(300).All(g => g == 0f));
			Assert.Equal(2, Shader.GetGlobalTexture("_WeatherTex").width);
		}
		finally { SystemInfo.deviceModel = "Headless Player"; }
		// A fresh save folder and the default device model, so the same level now shows lightning:
		// over 300 frames the glow hits exactly 1 and exactly 0.5.
		Player.Reset(Directory.CreateTempSubdirectory().FullName);
		Open(20);
		List<float> lightning = Glows(300);
		Assert.Contains(1f, lightning);
		Assert.Contains(0.5f, lightning);
	}

	// WE_Fog met a pause on the frame it passed its peak: it kept flipping there, stuck above maxGlow.
	[Fact]
	public void FogTurnsBackAfterAPauseAtItsPeak()
	{
		Open(19);
		while (Glow() + 2.5f * 0.25f / 60f <= 0.5f) Player.Step();
		Run("tap Pause", "wait 1");
		Player.Step();
		Run("tap Resume", "wait 1");
		// After the resume, every glow sample over 120 frames must stay under 0.5, so the fog has
		// turned back down.
		Assert.True(Glows(120).All(g => g < 0.5f));
	}

	[Fact]
	public void StrobeSweepsBetweenDarkAndFull()
	{
		Open(19);
		List<float> p = new List<float>();
		// Dividing the red channel by 0.6 scales the strobe to 0..1; the asserts then require
		// every sample in range, a change of at most 1/60 per frame, and both rising and falling
		// steps within 150 frames.
		for (int i = 0; i < 150; i++) { Player.Step(); p.Add(LightColor("Pointlight_Dynamic").r / 0.6f); }
		Assert.All(p, v => Assert.InRange(v, 0f, 1.0001f));
		Assert.All(p.Zip(p.Skip(1), (a, b) => Mathf.Abs(b - a)), d => Assert.InRange(d, 0f, 1f / 60f + 1e-4f));
		Assert.Contains(p.Zip(p.Skip(1), (a, b) => b - a), d => d < 0f);
		Assert.Contains(p.Zip(p.Skip(1), (a, b) => b - a), d => d > 0f);
	}

	[Fact]
	public void MenuFadesToTheLevelAndExplosionsShake()
	{
		Host.Commands.Start();
		Player.RunFrames(60);

		// The 8-bit loading screen: its copy draws its picture into a quarter-size texture, shown while loading.
		Camera copy = One("_renderCam").GetComponent<Camera>();
		// The loading camera renders nothing itself; its copy draws at least one active renderer
		// into a 240x160 texture.
		Assert.Equal(0, One("LoadingCamera").GetComponent<Camera>().cullingMask);
		Assert.Contains(Player.ActiveObjects(), o => o.GetComponent<Renderer>() != null && (copy.cullingMask & 1 << o.layer) != 0);
		Assert.Equal(new[] { 240, 160 }, new[] { copy.targetTexture.width, copy.targetTexture.height });
		Run("tap Play", "wait 1", "tap ThemeLab", "wait 1", "tap 1", "wait 0.25");
		Material fade = One("_transitionPlane").renderer.sharedMaterial;
		// Sampled 0.25 s after the level tap, the fade plane's red is still between 0.2 and 0.8,
		// so it is mid-fade.
		Assert.InRange(fade.GetColor("_Color").r, 0.2f, 0.8f);
		while (!lines.Contains("scene loaded: Level")) Player.Step();
		Assert.Same(copy.targetTexture, Graphics.blitSource);
		Assert.Null(Graphics.blitTarget);
		Run("wait 0.2");
		Assert.InRange(One("_transitionPlane").renderer.sharedMaterial.GetColor("_Color").r, 0.2f, 0.8f);
		// The next loading screen, back to the menu, comes from the same live copy.
		Run("wait 3", "tap Pause", "wait 1", "tap Exit");
		while (lines.Count(l => l == "scene loaded: MainMenu") < 2) Player.Step();
		// A Unity object tests false once destroyed, so this checks that the copy camera survived
		// both scene loads.
		Assert.True(copy);
		Assert.Same(copy.targetTexture, Graphics.blitSource);

		// A shot at the barrel of Lab_19 explodes it: the camera shakes, then settles back.
		Player.Reset(Directory.CreateTempSubdirectory().FullName);
		Open(19);
		Transform cam = Camera.main.transform;
		Run("down -4 -6.35", "up", "wait 0.2");
		Assert.NotEqual(new Vector3(0f, 0f, -10f), cam.position);
		Run("wait 1");
		// The shake ends with the camera back exactly at (0, 0, -10).
		Assert.Equal(new Vector3(0f, 0f, -10f), cam.position);
	}

	[Theory]
	[InlineData(WaveFunction.SIN, 0.25f, 1f)]
	[InlineData(WaveFunction.TRI, 0.25f, 0.5f)]
	[InlineData(WaveFunction.SQR, 0.75f, 0f)]
	[InlineData(WaveFunction.SAW, 0.25f, 0.625f)]
	[InlineData(WaveFunction.INVSAW, 0.25f, 0.875f)]
	public void FlickerWavesSpanTroughToCrest(WaveFunction wave, float phase, float expected)
	{
		Player.RunFrames(60);
		Flicker f = new Flicker { settings = new FlickerSettings { waveFunction = wave, trough = 0f, frequency = 1f, phase = phase, noiseFrequency = Vector2.one } };
		// Each row fixes trough 0 and frequency 1 and checks the value at one phase; for example
		// SQR at phase 0.75 gives 0 and SIN at 0.25 gives 1.
		Assert.Equal(expected, f.Update(), 4);
	}

	[Fact]
	public void AimAtTheEdgeScrollsTheViewAndReleaseBringsItBack()
	{
		Open(1);
		Transform cam = Camera.main.transform;
		Run("down 14.9 0", "wait 1");
		// Holding the pointer near the right edge for a second moves the camera to x = 20.8*4/24,
		// about 3.467.
		Assert.Equal(20.8f * 4f / 24f, cam.position.x, 3);
		Run("up", "wait 1");
		Assert.Equal(new Vector3(0f, 0f, -10f), cam.position);
	}

	[Fact]
	public void ScreenSizePicksCameraSizeTiersAndLayout()
	{
		try
		{
			// Each row gives a screen size, the material name suffix it should pick and the
			// expected orthographic size; only 2048x1536 drops the suffix and uses 11.25.
			foreach ((int w, int h, string tier, float size) in new[] { (480, 320, "_128_3GS", 10f), (960, 640, "_128", 10f), (2048, 1536, "", 11.25f) })
			{
				Player.Reset(Directory.CreateTempSubdirectory().FullName);
				Screen.width = w;
				Screen.height = h;
				Host.Commands.Start();
				Run("wait 0.1");
				Assert.DoesNotContain(Player.ActiveObjects(), o => o.name == "MetroResize");
				Assert.Equal("MenuBackground" + tier, ((ThemeSelectPanel)Object.FindObjectOfType(typeof(ThemeSelectPanel))).backgroundMaterial.GetTexture("_MainTex").name);
				// The Exit button's position depends only on the height: 1536 gives one layout,
				// the two smaller sizes share the other.
				Assert.Equal(h == 1536 ? new Vector3(1.4f, 1f, -10f / 320f) : new Vector3(1.25f, 0.8125f, -10f / 320f), One("Exit").transform.position);
				Run("tap Play", "wait 1");
				float far = One("FarLayer").transform.localPosition.y, near = One("NearLayer").transform.localPosition.y;
				Assert.True(far > 0f && near > far);
				Run("tap ThemeLab", "wait 1", "tap 1", "wait 3");
				Assert.Equal(size, Camera.main.orthographicSize);
				Zombie z = (Zombie)Object.FindObjectOfType(typeof(Zombie));
				Assert.Equal("Zombie" + tier, z.GetComponent<ZombieMaterialSwap>().mainRenderers[0].sharedMaterial.name);
				Assert.Equal("Zombie_Bloody" + tier, z.zombieRagdoll.bloodyMaterial.name);
				Assert.Equal("Zombie_Burn" + tier, z.zombieRagdoll.burnMaterial.name);
			}
		}
		finally
		{
			// Puts back the 960x640 size that the other tests run at.
			Screen.width = 960;
			Screen.height = 640;
		}
	}
}
