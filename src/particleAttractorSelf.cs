/*
 * Each frame, copies the attached ParticleSystem's live particles, pulls each toward the particle
 * after it in the array, and writes them back, so the particles chase one another in a chain.
 */
using UnityEngine;

[RequireComponent (typeof (ParticleSystem))]

public class particleAttractorSelf : MonoBehaviour {

	ParticleSystem ps;
	ParticleSystem.Particle[] m_Particles;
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
		float step = speed * Time.deltaTime;

		// The i + 1 bound keeps the neighbour among the live particles.
		for (int i = 0; i + 1 < numParticlesAlive; i++) {
			m_Particles[i].position = Vector3.SlerpUnclamped(m_Particles[i].position, m_Particles[i+1].position, step);
		}

		ps.SetParticles(m_Particles,numParticlesAlive);
	}
}
