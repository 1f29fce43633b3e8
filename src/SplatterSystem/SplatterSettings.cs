using UnityEngine;

namespace SplatterSystem
{
    /// <summary>
    /// How a branch lays its drops: the fill, how many drops, the first drop's scale (world units,
    /// later drops shrink toward zero), the distance between drops along the branch, and the colour.
    /// </summary>
    public class SplatterSettings : ScriptableObject
    {
        public enum ParticleMode
        {
            Circle,
            Square
        }

        public ParticleMode particleMode = ParticleMode.Circle;
        public int particleCount = 8;
        public float particleScale = 0.2f;
        public float spread = 0.15f;
        public Color color = Color.red;
    }
}
