/*
 * Spawns splatter particles by forwarding them to a SplatterArea, using the particle mode from the
 * inherited settings.
 */
using UnityEngine;

namespace SplatterSystem
{
    public class BitmapBranch : BaseBranch
    {
		SplatterArea area;

        public override void SetParticleProvider(MonoBehaviour particleProvider)
        {
            // The "as" cast leaves area null when the provider is not a SplatterArea.
            area = particleProvider as SplatterArea;
        }

        protected override void SpawnParticle(Vector3 position, float scale, Color color)
        {
            area.SpawnParticle(settings.particleMode, position, scale, color);
        }

    }
}
