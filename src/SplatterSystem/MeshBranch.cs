/*
 * Spawns splatter particles through a SplatterParticleProvider by writing position, scale and
 * color, then advancing and applying for each particle.
 */
using UnityEngine;

namespace SplatterSystem
{
    public class MeshBranch : BaseBranch
    {
        SplatterParticleProvider particles;

        public override void SetParticleProvider(MonoBehaviour particleProvider)
        {
            particles = particleProvider as SplatterParticleProvider;
        }

        protected override void SpawnParticle(Vector3 position, float scale, Color color)
        {
            // The three setters fill the current slot before MoveToNext advances, and Apply runs
            // after every single spawn.
            particles.SetPosition(position);
            particles.SetScale(scale);
            particles.SetColor(color);
            particles.MoveToNext();
            particles.Apply();
        }
    }
}
