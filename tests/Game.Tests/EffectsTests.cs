// Screen effects, swipe tracking, animation events and the dev test scenes.
using System.Collections.Generic;
using System.Linq;
using MITETOR.Unity.Components;
using MITETOR.Unity.SushiSlap;
using MITETOR.Unity.SushiSlap.Battle;
using MITETOR.Unity.SushiSlap.Battle.Enemies;
using MITETOR.Unity.SushiSlap.CameraEffects;
using MITETOR.Unity.SushiSlap.SceneTransition;
using MITETOR.Unity.SushiSlap.TouchInteraction;
using Tests;
using UnityEngine;
using UnityStandardAssets.ImageEffects;
using Xunit;

namespace Game.Tests
{
	public class EffectsTests
	{
		/// <summary>
		/// Drops the first 11 characters of each log line and, when from is given, skips any lines
		/// logged before that index.
		/// </summary>
		static List<string> Printed(int from = 0) => Engine.Log.Skip(from).Select(l => l.Substring(11)).ToList();

		[Fact]
		public void DevTestScenesDoWhatTheirCodeSays()
		{
			var s = World.Start("Tests", seed: 3);
			s.Step();
			// Lines containing ": 1" start with a number before the colon; the scene prints ten
			// such numbers, in descending order.
			List<int> keys = Printed().Where(l => l.Contains(": 1")).Select(l => int.Parse(l.Split(':')[0])).ToList();
			Assert.Equal(10, keys.Count);
			Assert.Equal(keys.OrderByDescending(k => k), keys);

			GameObject target = Engine.AllGameObjects().Single(g => g.name == "FlickerTarget");
			// The flicker target is hidden only on the step after the F key press, not during it.
			s.Key(KeyCode.F, 0.1f);
			Assert.True(target.activeSelf);
			s.Step();
			Assert.False(target.activeSelf);
			Assert.Equal(2, Printed().Count(l => l == "hallo i am de best yes"));

			// Marks the log length so that Printed(mark) sees only the lines the Space press
			// produces.
			int mark = Engine.Log.Count;
			s.Key(KeyCode.Space, 0.1f);
			Assert.Equal(new[] { "Hit #1: Hit A", "Hit #2: Hit B" }, Printed(mark));

			Transform frames = GameObject.Find("Frame Orbiter").transform, fixedSteps = GameObject.Find("Fixed Orbiter").transform;
			s.Send("TimeScaleTest", "PrintMessage", "pause");
			Vector3 a = frames.position, b = fixedSteps.position;
			s.Wait(0.1f);
			// While paused, neither the frame-driven orbiter nor the fixed-step orbiter moves over
			// 0.1 s.
			Assert.True(a == frames.position && b == fixedSteps.position);
			s.Send("TimeScaleTest", "PrintMessage", "go");
			s.Wait(0.1f);
			Assert.True(a != frames.position && b != fixedSteps.position);
			Assert.Equal(1f, Vector3.Distance(frames.position, new Vector3(-5, 0)), 3);
			Assert.Same(Resources.Load<Sprite>("Refrence"), World.Find<UnityLoadTest>().spriteRenderer.sprite);
			Assert.DoesNotContain(Engine.Log, l => l.Contains("Exception"));

			s = World.Start("Destroy Test");
			s.Wait(0.2f);
			// These are the six values printed by the Destroy Test scene, which then loads Destroy
			// Test 2 by itself.
			Assert.Equal(new[] { "False", "True", "False", "True", "True", "False" }, Printed());
			Assert.Equal("Destroy Test 2", World.Scene);
		}

		/// <summary>Boots through Loading and Intro (which loads the tentacle materials), then opens the battle.</summary>
		static Player.Session Battle()
		{
			var s = World.Start("Loading", World.Veteran(d => d.currentSkin = SkinType.Ninja));
			s.Step();
			// The first step of Loading has created the AdManager; Intro follows by 1.2 s, and
			// MainStageTest is opened from there.
			Assert.NotNull(World.Find<AdManager>());
			s.Wait(1.2f);
			Assert.Equal("Intro", World.Scene);
			World.GoTo(s, "MainStageTest");
			return s;
		}

		[Fact]
		public void AHitOnPanpanShakesTheCameraAndTheTentacleTakesTheSkin()
		{
			var s = Battle();
			Assert.Same(Player.Scenes.SkinTextures[(int)SkinType.Ninja], World.Find<ScreenTentacle>().GetComponent<SpriteRenderer>().sprite.texture);
			CameraShake shake = Camera.main.GetComponent<CameraShake>();
			var chromator = shake.GetComponent<VignetteAndChromaticAberration>();
			Panpan.instance.TakeDamage(EnemyType.Normal);
			s.Wait(0.2f);
			// At 0.2 s the hit holds the aberration at -10 with the camera off its rest point (0,
			// 0, -10); by 0.5 s both are back.
			Assert.Equal(-10f, chromator.chromaticAberration);
			Assert.True(shake.transform.position != new Vector3(0, 0, -10));
			s.Wait(0.3f);
			Assert.Equal(0f, chromator.chromaticAberration);
			Assert.True(shake.transform.position == new Vector3(0, 0, -10));
		}

		[Fact]
		public void AnimationEventsShakeTheCameraAndPlaySounds()
		{
			var s = World.Start("Tests");
			s.Step();
			ObjectShake shake = Camera.main.GetComponent<ObjectShake>();
			AudioSource source = GameObject.Find("AnimationEvents").GetComponent<AudioSource>();
			s.Send("AnimationEvents", "StartScreenShake", "0.4");
			s.Wait(0.2f);
			Assert.Equal(0.4f, shake.degree);
			// The shake runs through a repeating Shake invoke and has moved the camera off its
			// origin.
			Assert.True(shake.IsInvoking("Shake") && shake.transform.position != shake.origin);
			s.Send("AnimationEvents", "StopScreenShake");
			Assert.False(shake.IsInvoking("Shake"));
			s.Send("AnimationEvents", "PlaySound");
			s.Send("AnimationEvents", "PlaySound", "Tests/Blip");
			Assert.True(source.isPlaying);
			Assert.Equal(2, source.playCount);

			Object.DestroyImmediate(shake);
			Object.DestroyImmediate(source);
			s.Send("AnimationEvents", "StartScreenShake", "0.4");
			s.Send("AnimationEvents", "StopScreenShake");
			s.Send("AnimationEvents", "PlaySound");
			// With the components removed, each message logs instead: two lines for the shake
			// messages and one for PlaySound.
			Assert.Equal(2, Engine.Log.Count(l => l.Contains("does not have an ObjectShake")));
			Assert.Single(Engine.Log, l => l.Contains("AnimationEvents does not have an AudioSource"));
		}

		[Fact]
		public void StopShakeRestoresOriginDegreeAndFrequency()
		{
			var s = World.Start("Tests");
			s.Step();
			ObjectShake shake = Camera.main.GetComponent<ObjectShake>();
			shake.StartShake(float.PositiveInfinity, 1f, 0.1f);
			s.Wait(0.3f);
			Assert.Equal(0.1f, shake.frequency);
			shake.StopShake();
			Assert.Equal(new Vector3(0, 0, -10), shake.transform.position);
			// StopShake puts the camera back at (0, 0, -10) and sets degree and frequency to 0.3
			// and 0.05, not the 1 and 0.1 the shake was started with.
			Assert.Equal((0.3f, 0.05f), (shake.degree, shake.frequency));
		}

		[Fact]
		public void ScreensizeLetterboxesANarrowScreenAndPillarboxesAWideOne()
		{
			var s = World.Start("Destroy Test 2", width: 1440, height: 1080);
			s.Step();
			Rect r = Camera.main.rect;
			// 1440×1080 is 4:3; a 16:9 view takes 0.75 of its height, centred with 0.125 bars
			// above and below.
			Assert.Equal((0f, 0.125f, 1f, 0.75f), (r.x, r.y, r.width, r.height));
			Screen.width = 2560;
			s.Step();
			r = Camera.main.rect;
			// At 2560×1080 the same 16:9 view takes 0.75 of the width, centred with 0.125 bars at
			// the sides.
			Assert.Equal((0.125f, 0f, 0.75f, 1f), (r.x, r.y, r.width, r.height));
		}

		class Receiver : SwipeReceiver
		{
			public readonly List<Swipe> swipes = new List<Swipe>();
			public override void ReceiveSwipe(Swipe swipe) => swipes.Add(swipe);
		}

		static Touch Finger(float x, float y, TouchPhase phase) => new Touch { fingerId = 4, position = new Vector2(x, y), phase = phase };

		[Fact]
		public void SwipeFinderHandsAFinishedSwipeToItsReceivers()
		{
			var s = World.Start("Destroy Test 2");
			var finder = new GameObject("Swipe Finder").AddComponent<SwipeFinder>();
			var global = new GameObject("Global").AddComponent<Receiver>();
			var own = new GameObject("Own").AddComponent<Receiver>();
			Player.Scenes.Set(finder, "globalReceiver", global);
			s.Step(new[] { Finger(960, 540, TouchPhase.Began) });
			// Registered after the Began step, so the receiver claims finger 4 while the swipe is
			// in progress.
			own.RegisterTouch(4);
			s.Step(new[] { Finger(1060, 540, TouchPhase.Moved) });
			s.Step(new[] { Finger(1176, 756, TouchPhase.Moved) });
			s.Step(new[] { Finger(1176, 756, TouchPhase.Ended) });
			Swipe swipe = Assert.Single(own.swipes);
			Assert.Same(swipe, Assert.Single(global.swipes));
			// From (960, 540) to (1176, 756) the distance is (216, 216); the speed (116, 216) is
			// the last move alone, measured from (1060, 540).
			Assert.Equal((new Vector2(960, 540), new Vector2(216, 216), new Vector2(116, 216)), (swipe.origin, swipe.distance, swipe.speed));
			Assert.True(new Vector3(2, 2, 0) == swipe.worldDistance);
			Assert.Same(Swipe.zero, finder.FindSwipe(4));

			s.Step(new[] { Finger(960, 540, TouchPhase.Began) });
			own.RegisterTouch(4);
			// The receiver is destroyed mid-swipe; the next swipe on the same finger still reaches
			// a newly registered receiver.
			Object.Destroy(own.gameObject);
			s.Step(new[] { Finger(960, 540, TouchPhase.Stationary) });
			s.Step(new[] { Finger(960, 540, TouchPhase.Ended) });
			s.Step(new[] { Finger(960, 540, TouchPhase.Began) });
			var next = new GameObject("Next").AddComponent<Receiver>();
			next.RegisterTouch(4);
			s.Step(new[] { Finger(960, 540, TouchPhase.Ended) });
			Assert.Single(next.swipes);
		}

		[Fact]
		public void SwipePositionAddsUpDistance()
		{
			World.Start("Destroy Test 2");
			var swipe = new Swipe(Vector2.zero, Vector2.zero, new Vector2(960, 540));
			Assert.True(Vector3.zero == swipe.worldSpeed);
			swipe.position = new Vector2(1068, 540);
			swipe.position = new Vector2(1068, 648);
			swipe.position = new Vector2(1014, 648);
			// Distance is the final position minus the origin, (1014, 648) − (960, 540) = (54,
			// 108); speed is only the last change, (1014 − 1068, 0).
			Assert.Equal((new Vector2(54, 108), new Vector2(-54, 0)), (swipe.distance, swipe.speed));
			Assert.True(new Vector3(0.5f, 1f, 0) == swipe.worldDistance);
			// The origin pixel maps to world (0, 0) at z -10, and 108 pixels map to one world
			// unit, just as 216 mapped to 2 in the swipe test.
			Assert.True(new Vector3(0.5f, 1f, -10) == swipe.worldPosition);
		}
	}
}
