/*
 * Each frame, copies the attached ParticleSystem's live particles, moves each toward target at a
 * constant speed, and writes them back; target must be assigned.
 */
using UnityEngine;

[RequireComponent (typeof (ParticleSystem))]

public class particleAttractorMove : MonoBehaviour {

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
		// This is the most distance moved per frame: speed 5 at 0.02 s gives 0.1 units, and
		// MoveTowards stops exactly on target rather than passing it.
		float step = speed * Time.deltaTime;

		for (int i = 0; i < numParticlesAlive; i++) {
			m_Particles[i].position = Vector3.MoveTowards(m_Particles[i].position, target.position, step);
		}

		ps.SetParticles(m_Particles,numParticlesAlive);
	}
}
