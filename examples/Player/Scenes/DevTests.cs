// The dev test scenes Tests, Destroy Test and Destroy Test 2, the prefab Tests/Cube and the
// sprite at Refrence: opened directly (--scene NAME) as a developer opens a test scene.
using MITETOR.Unity.Components;
using MITETOR.Unity.SushiSlap.Tests;
using Tests;
using UnityEngine;
using UnityEngine.UI;
using PuzzleManager = MITETOR.Unity.SushiSlap.Puzzle.Manager;

namespace Player
{
	public static partial class Scenes
	{
		/// <summary>
		/// Also registers a bare prefab named Cube at "Tests/Cube" and two placeholder assets, a
		/// 1x1 sprite at "Refrence" and an AudioClip at "Tests/Blip"; "Destroy Test 2" holds
		/// nothing but a camera.
		/// </summary>
		static partial void RegisterDevTests()
		{
			Engine.RegisterScene("Tests", TestsScene);
			Engine.RegisterScene("Destroy Test", DestroyTestScene);
			Engine.RegisterScene("Destroy Test 2", () => MainCamera());
			Engine.RegisterPrefab("Tests/Cube", () => Obj("Cube"));
			Engine.RegisterAsset("Refrence", Sprite.Create(new Texture2D(1, 1) { name = "Refrence" }, new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f)));
			Engine.RegisterAsset("Tests/Blip", new AudioClip { name = "Blip" });
		}

		/// <summary>
		/// The camera is built by hand rather than with MainCamera, so that it can also carry
		/// ObjectShake and Screensize.
		/// </summary>
		static void TestsScene()
		{
			// The camera's shake is a plain ObjectShake, driven by the animation events below.
			GameObject cam = Obj("Main Camera");
			cam.tag = "MainCamera";
			cam.transform.position = new Vector3(0, 0, -10);
			// Orthographic size 5, the same camera size the battle's world layout is built on.
			Add<Camera>(cam, "orthographicSize", 5f);
			Add<ObjectShake>(cam, "Degree", 0.3f, "Frequency", 0.05f, "perlinLength", 10f);
			Add<Screensize>(cam);
			GameObject events = Obj("AnimationEvents");
			Sound(events);
			Add<AnimationEventHandler>(events);

			Add<HeapTest>(Obj("HeapTest"));
			GameObject flickerTarget = Obj("FlickerTarget", (Transform)null, 0, 3);
			Add<OnDisableTest>(flickerTarget);
			Add<Flicker>(Obj("Flicker"), "flickerKey", KeyCode.F, "target", flickerTarget);

			GameObject collision = Obj("CollisionTest", (Transform)null, 0, -3);
			// Hit A and Hit B sit half a unit either side of the trigger's centre, on the same
			// row.
			Box(collision, 2, 1, true);
			Add<SimultaneousCollisionTest>(collision);
			Box(Obj("Hit A", (Transform)null, -0.5f, -3));
			Box(Obj("Hit B", (Transform)null, 0.5f, -3));

			GameObject orbiter = Obj("TimeScaleTest");
			// The slider starts at 1, and the two orbiters start at x = -5 and x = 5.
			Add<TimeScaleButtonTest>(orbiter, "slider", Add<Slider>(Obj("Radius Slider"), "value", 1f),
				"rotatingObject1", Obj("Frame Orbiter", (Transform)null, -5, 0).transform, "rotatingObject2", Obj("Fixed Orbiter", (Transform)null, 5, 0).transform);
			Add<UnityLoadTest>(Obj("UnityLoadTest", (Transform)null, 5, 3));
			Add<NotificationTest>(Obj("NotificationTest"));
			Add<PuzzleManager>(Obj("Puzzle Manager"));
		}

		static void DestroyTestScene()
		{
			MainCamera();
			// The Cube is a separate root object built in the scene, and the test only holds a
			// reference to it.
			Add<DestroyTest>(Obj("Destroy Test"), "referencedGameObject", Obj("Cube"));
		}
	}
}
