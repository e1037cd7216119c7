// Stand-in for the Unity engine's plain parts: rendering (Renderer, SpriteRenderer, Sprite,
// Texture, Material, RenderTexture, Graphics, GL), sound (AudioSource, AudioClip), animation
// (Animator keeps its parameters by name, no state machine; AnimationClip has a length) and
// ParticleSystem (Play emits main.maxParticles particles at its position). Nothing is drawn
// or heard.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material;
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
	}

	public class Texture : Object
	{
		public int width = 1, height = 1;
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class RenderTexture : Texture { }

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Vector2 pivot { get; private set; }
		public float pixelsPerUnit { get; private set; } = 100f;
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
			=> new Sprite { texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit, name = texture != null ? texture.name : "" };
	}

	public class Shader : Object { }

	public class Material : Object
	{
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		public Texture mainTexture;
		public void SetFloat(string name, float value) => floats[name] = value;
		public float GetFloat(string name) => floats.TryGetValue(name, out var v) ? v : 0f;
	}

	public static class Graphics
	{
		/// <summary>Plain: the copy a renderer makes is not drawn.</summary>
		public static void Blit(Texture source, RenderTexture dest, Material mat = null) { }
	}

	public static class GL
	{
		public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor) { }
	}

	public class AudioClip : Object
	{
		public float length = 1f;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		[System.NonSerialized] public int playCount;
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; playCount++; }
		public void PlayOneShot(AudioClip clip) { playCount++; }
		public void PlayOneShot(AudioClip clip, float volumeScale) { playCount++; }
		public void Stop() { isPlaying = false; }
		public void Pause() { isPlaying = false; }
	}

	public class AnimationClip : Object
	{
		public float length = 1f;
	}

	public struct AnimatorClipInfo
	{
		public AnimationClip clip { get; internal set; }
		public float weight { get; internal set; }
	}

	public class Animator : Behaviour
	{
		readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
		/// <summary>The clip the current state plays (a placeholder the scene gives).</summary>
		public AnimationClip clip;
		public float speed = 1f;
		public readonly List<string> played = new List<string>();

		public void SetBool(string name, bool value) => parameters[name] = value;
		public bool GetBool(string name) => parameters.TryGetValue(name, out var v) && v is bool b && b;
		public void SetInteger(string name, int value) => parameters[name] = value;
		public int GetInteger(string name) => parameters.TryGetValue(name, out var v) && v is int i ? i : 0;
		public void SetFloat(string name, float value) => parameters[name] = value;
		public float GetFloat(string name) => parameters.TryGetValue(name, out var v) && v is float f ? f : 0f;
		/// <summary>
		/// Here a trigger is stored as true and stays so until set again, unlike Unity, which
		/// clears it once a transition consumes it.
		/// </summary>
		public void SetTrigger(string name) => parameters[name] = true;
		/// <summary>
		/// Unlike Unity, which switches the animator to the named state, this stub only appends the
		/// name to played; the other overloads also ignore the layer and normalized time.
		/// </summary>
		public void Play(string stateName) => played.Add(stateName);
		public void Play(string stateName, int layer) => played.Add(stateName);
		public void Play(string stateName, int layer, float normalizedTime) => played.Add(stateName);
		public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex) => new[] { new AnimatorClipInfo { clip = clip ?? new AnimationClip(), weight = 1f } };
	}

	public class ParticleSystem : Component
	{
		public struct Particle
		{
			public Vector3 position { get; set; }
			public Vector3 velocity { get; set; }
			public float remainingLifetime { get; set; }
			public float startLifetime { get; set; }
		}

		public struct MainModule
		{
			internal ParticleSystem owner;
			public int maxParticles { get { return owner.maxParticles; } set { owner.maxParticles = value; } }
		}

		public int maxParticles = 10;
		public float lifetime = 5f;
		readonly List<Particle> particles = new List<Particle>();

		public MainModule main => new MainModule { owner = this };
		public bool isPlaying { get; private set; }

		/// <summary>
		/// Unlike Unity, where Play starts emission over time, this clears the particles and at
		/// once adds maxParticles of them at the transform's position, each with the full lifetime
		/// and zero velocity.
		/// </summary>
		public void Play()
		{
			isPlaying = true;
			particles.Clear();
			for (int i = 0; i < maxParticles; i++)
				particles.Add(new Particle { position = transform.position, remainingLifetime = lifetime, startLifetime = lifetime });
		}
		public void Stop() { isPlaying = false; }
		public void Clear() { particles.Clear(); }
		public int GetParticles(Particle[] output)
		{
			int n = System.Math.Min(output.Length, particles.Count);
			for (int i = 0; i < n; i++) output[i] = particles[i];
			return n;
		}
		public void SetParticles(Particle[] input, int size)
		{
			particles.Clear();
			particles.AddRange(input.Take(size));
		}
	}
}
