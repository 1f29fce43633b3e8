using System.Collections.Generic;
using UnityEngine;

namespace SplatterSystem
{
    /// <summary>
    /// Draws splatters into the texture of the SplatterArea that holds the position, one branch
    /// per spawn through the BitmapBranch on this object.
    /// </summary>
    public class BitmapSplatterManager : AbstractSplatterManager
    {
        public SplatterSettings settings;
        [HideInInspector] public List<SplatterArea> areas = new List<SplatterArea>();

        private BitmapBranch branch;

        void Awake()
        {
            branch = GetComponent<BitmapBranch>();
        }

        void Update()
        {
            // Destroy takes effect at the end of the frame, after the UpdateAreas that followed it,
            // so the areas of removed rooms are dropped here.
            areas.RemoveAll(area => area == null);
        }

        public override void SetDefaultSettings(SplatterSettings settings)
        {
            this.settings = settings;
        }

        public override void Spawn(Vector3 position)
        {
            Spawn(settings, position, null, null);
        }

        public override void Spawn(Vector3 position, Vector3 direction)
        {
            Spawn(settings, position, direction, null);
        }

        public override void Spawn(Vector3 position, Color color)
        {
            Spawn(settings, position, null, color);
        }

        public override void Spawn(Vector3 position, Vector3? direction, Color? color)
        {
            Spawn(settings, position, direction, color);
        }

        public override void Spawn(SplatterSettings settings, Vector3 position, Vector3? direction, Color? color)
        {
            foreach (SplatterArea area in areas)
            {
                // Areas of rooms destroyed since the last UpdateAreas equal null.
                if (area != null && area.Contains(position))
                {
                    branch.settings = settings;
                    branch.SetParticleProvider(area);
                    branch.SpawnBranch(position, direction ?? Vector3.zero, color ?? settings.color);
                    return;
                }
            }

            Debug.Log("no splatter area at " + position);
        }

        public override void Clear()
        {
            foreach (SplatterArea area in areas)
            {
                if (area != null)
                {
                    area.Clear();
                }
            }
        }

        /// <summary>
        /// Re-reads the active areas; called whenever rooms are created or removed.
        /// </summary>
        public void UpdateAreas()
        {
            areas = new List<SplatterArea>(FindObjectsOfType<SplatterArea>());
        }
    }
}
