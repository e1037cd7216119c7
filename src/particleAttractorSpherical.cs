/*
 * Each frame, copies the attached ParticleSystem's live particles, moves each toward target along
 * an arc, and writes them back.
 */
using UnityEngine;

[RequireComponent (typeof (ParticleSystem))]

public class particleAttractorSpherical : MonoBehaviour {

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
		float step = speed * Time.deltaTime;

		for (int i = 0; i < numParticlesAlive; i++) {
			// SlerpUnclamped treats both positions as vectors from the coordinate origin, turning
			// their direction and blending their length, so paths curve around that origin instead
			// of running straight.
			m_Particles[i].position = Vector3.SlerpUnclamped(m_Particles[i].position, target.position, step);
		}

		ps.SetParticles(m_Particles,numParticlesAlive);
	}
}
