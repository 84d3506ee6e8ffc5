/*
 * Waits until every ParticleSystem on its object and children has finished, raises
 * ParticleSystemDone once and destroys its own GameObject.
 */
using UnityEngine;
using SelbeRio.Events;

namespace SelbeRio.Visual{
	public class ParticleSystemCleaner : ParticleSystemEvent {

		void Update(){
			foreach(ParticleSystem ps in GetComponentsInChildren<ParticleSystem>(true)){
				if(ps.IsAlive(false))
					return;
			}
			RaiseParticleSystemDone();
			Destroy(this.gameObject);
		}
	}
}
