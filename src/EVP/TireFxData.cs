using UnityEngine;

namespace EVP
{
	// Simple data class 
	// It just stores some informations across Update calls
	public class TireFxData {
		
		public TireMarksRenderer lastRenderer = null;	// The last renderer used to draw the tire marks
		/// <summary>
		/// Starts at -1 until a mark is recorded; no mesh index is negative.
		/// </summary>
		public int lastMarksIndex = -1;					// Last tire mark index in the dynamic mesh
		public float marksDelta = 0;					// Delta used by tire marks emitter threshold
		
		public TireParticleEmitter lastEmitter = null; // The last particle emitter our particles have been drawn to
		/// <summary>
		/// Starts at -1 until the first particle is spawned.
		/// </summary>
		public float lastParticleTime = -1;            // Time when last particle was spawned
		
		public float slipTime = 0;                        // How long has this tire been slipping on the tire marks
	}
}
