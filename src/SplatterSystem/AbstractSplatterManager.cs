/*
 * Defines the contract a splatter manager must implement: default settings, several Spawn
 * overloads at a position with an optional direction, color or settings, and a Clear.
 */
using UnityEngine;

namespace SplatterSystem
{
    public abstract class AbstractSplatterManager : MonoBehaviour
    {
        public abstract void SetDefaultSettings(SplatterSettings settings);

        public abstract void Spawn(Vector3 position);

        public abstract void Spawn(Vector3 position, Vector3 direction);

        public abstract void Spawn(Vector3 position, Color color);

        /// <summary>
        /// The nullable direction and color let one overload cover the calls with and without
        /// either value.
        /// </summary>
        public abstract void Spawn(Vector3 position, Vector3? direction, Color? color);

        public abstract void Spawn(SplatterSettings settings, Vector3 position, Vector3? direction, Color? color);

        public abstract void Clear();
    }
}
