using UnityEngine;

namespace SplatterSystem
{
    /// <summary>
    /// A rectangle of the world, centred on the transform, whose splatter is drawn into a texture.
    /// </summary>
    public class SplatterArea : MonoBehaviour
    {
        public float width = 7;
        public float height = 8;
        public int pixelsPerUnit = 32;

        [HideInInspector] public Texture2D texture;

        void Awake()
        {
            texture = new Texture2D((int)(width * pixelsPerUnit), (int)(height * pixelsPerUnit));
            Clear();
        }

        public bool Contains(Vector3 position)
        {
            return Mathf.Abs(position.x - transform.position.x) <= width / 2 &&
                   Mathf.Abs(position.y - transform.position.y) <= height / 2;
        }

        public void Clear()
        {
            // A new Color array is all zeros, which is Color.clear.
            texture.SetPixels(new Color[texture.width * texture.height]);
            texture.Apply();
        }

        public void SpawnParticle(SplatterSettings.ParticleMode mode, Vector3 position, float scale, Color color)
        {
            int x = (int)((position.x - transform.position.x + width / 2) * pixelsPerUnit);
            int y = (int)((position.y - transform.position.y + height / 2) * pixelsPerUnit);
            // scale is the drop's radius in world units; a drop is at least one pixel.
            int radius = Mathf.Max(1, (int)(scale * pixelsPerUnit));

            if (mode == SplatterSettings.ParticleMode.Circle)
            {
                BitmapDraw.DrawFilledCircle(texture, x, y, radius, color);
            }
            else
            {
                // The square block must lie inside the texture.
                int left = Mathf.Clamp(x - radius, 0, texture.width - radius * 2);
                int bottom = Mathf.Clamp(y - radius, 0, texture.height - radius * 2);
                BitmapDraw.DrawFilledSquare(texture, left, bottom, radius, color);
            }

            texture.Apply();
        }
    }
}
