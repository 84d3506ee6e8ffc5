// Stand-in for the Unity engine: ParticleSystem, as far as the project's code asks of it. Draws nothing.
// It plays on awake: it emits for main.duration from the moment it is created (added or instantiated),
// and its particles live main.startLifetime longer; time is the player's clock.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        [SerializeField] float m_Duration = 5f;
        [SerializeField] float m_StartLifetime = 5f;
        readonly double m_PlayStart = Player.time;

        public MainModule main { get { return new MainModule(this); } }

        float elapsed { get { return (float)(Player.time - m_PlayStart); } }

        /// <summary>True while it emits or any particle of it (and of its children's systems) still lives.</summary>
        public bool IsAlive(bool withChildren)
        {
            if (!m_Destroyed && elapsed < m_Duration + m_StartLifetime) return true;
            if (!withChildren) return false;
            foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>(true))
                if (ps != this && ps.IsAlive(false)) return true;
            return false;
        }

        public struct MainModule
        {
            readonly ParticleSystem m_System;
            internal MainModule(ParticleSystem system) { m_System = system; }
            public float duration { get { return m_System.m_Duration; } set { m_System.m_Duration = value; } }
            public float startLifetime { get { return m_System.m_StartLifetime; } set { m_System.m_StartLifetime = value; } }
        }
    }
}
