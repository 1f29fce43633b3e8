using UnityEngine;

namespace SplatterSystem
{
    /// <summary>
    /// Lays one branch of a splatter; subclasses decide where each drop is drawn.
    /// </summary>
    public abstract class BaseBranch : MonoBehaviour
    {
        public SplatterSettings settings;

        public abstract void SetParticleProvider(MonoBehaviour particleProvider);

        protected abstract void SpawnParticle(Vector3 position, float scale, Color color);

        /// <summary>
        /// Drops go from position along direction, settings.spread apart, each smaller than the one
        /// before. A zero direction puts them all on the position.
        /// </summary>
        public void SpawnBranch(Vector3 position, Vector3 direction, Color color)
        {
            Vector3 step = direction.normalized * settings.spread;
            for (int i = 0; i < settings.particleCount; i++)
            {
                float scale = settings.particleScale * (settings.particleCount - i) / settings.particleCount;
                SpawnParticle(position + step * i, scale, color);
            }
        }
    }
}
