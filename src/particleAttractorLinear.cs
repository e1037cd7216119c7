/*
 * Each frame, copies the attached ParticleSystem's live particles, pulls each toward target by a
 * fraction of its remaining gap, and writes them back.
 */
using UnityEngine;

[RequireComponent (typeof (ParticleSystem))]

public class particleAttractorLinear : MonoBehaviour {

	ParticleSystem ps;
	ParticleSystem.Particle[] m_Particles;
	public Transform target;
	int numParticlesAlive;

	public float speed = 5f;

	void Start () {
		ps = GetComponent<ParticleSystem> ();
		if (!GetComponent<Transform>())
			GetComponent<Transform> ();
	}

	void Update () {
		m_Particles = new ParticleSystem.Particle[ps.main.maxParticles];
		numParticlesAlive = ps.GetParticles(m_Particles);
		// This is the share of the gap closed this frame: speed 5 at 0.02 s per frame gives 0.1,
		// so particles slow as they near target.
		float step = speed * Time.deltaTime;

		for (int i = 0; i < numParticlesAlive; i++) {
			m_Particles[i].position = Vector3.LerpUnclamped(m_Particles[i].position, target.position, step);
		}

		ps.SetParticles(m_Particles,numParticlesAlive);
	}
}
