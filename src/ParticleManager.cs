/*
 * Holds a list of particle systems assigned in the inspector.
 */
using UnityEngine;
using System.Collections.Generic;

public class ParticleManager : MonoBehaviour {
	public List<ParticleSystem> particles;
}
