/*
 * Writes splatter drops into a fixed ring of particles and pushes them to the object's
 * ParticleSystem. A caller sets the position, scale and colour of the current slot, then calls
 * MoveToNext to advance. Apply passes the first count slots to the system.
 */
using UnityEngine;

namespace SplatterSystem
{
    /// <summary>
    /// A ring of particles handed to the object's ParticleSystem; once the ring is full the oldest
    /// particle is reused.
    /// </summary>
    public class SplatterParticleProvider : MonoBehaviour
    {
        public int maxParticles = 1000;

        private ParticleSystem particleSystemComponent;
        private ParticleSystem.Particle[] particles;
        private int currentIndex;
        private int count;

        void Awake()
        {
            particleSystemComponent = GetComponent<ParticleSystem>();
            particles = new ParticleSystem.Particle[maxParticles];
        }

        public void SetPosition(Vector3 position)
        {
            particles[currentIndex].position = position;
        }

        public void SetScale(float scale)
        {
            particles[currentIndex].startSize = scale;
        }

        public void SetColor(Color color)
        {
            particles[currentIndex].startColor = color;
        }

        public void MoveToNext()
        {
            // With maxParticles 3 the index runs 0, 1, 2, 0, so the fourth drop overwrites the
            // first, while count stays at 3.
            currentIndex = (currentIndex + 1) % particles.Length;
            count = Mathf.Min(count + 1, particles.Length);
        }

        public void Apply()
        {
            particleSystemComponent.SetParticles(particles, count);
        }
    }
}
