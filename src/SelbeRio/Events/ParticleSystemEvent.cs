/*
 * Base of particle effects that tell when they are over: raises ParticleSystemDone with itself as
 * the target.
 */
using UnityEngine;

namespace SelbeRio.Events
{
    public class ParticleSystemEvent : MonoBehaviour
    {
        public delegate void ParticlySystemDoneDelegate(ParticleSystemEvent target);

        public event ParticlySystemDoneDelegate ParticleSystemDone;

        protected void RaiseParticleSystemDone()
        {
            if (ParticleSystemDone != null)
                ParticleSystemDone(this);
        }
    }
}
