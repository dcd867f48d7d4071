using System;
using Microsoft.Xna.Framework;

namespace ObneVio.Mathematics
{
    /// <summary>
    /// Shared random numbers and angles.
    /// </summary>
    public static class Mathematics
    {
        /// <summary>
        /// One random generator shared by the whole engine.
        /// </summary>
        public static readonly Random Random = new Random();

        public static float RandomBetween(float _min, float _max)
        {
            // NextDouble is in [0, 1), so the result is in [_min, _max). For example, _min 2, _max
            // 6 and a draw of 0.5 give 4.
            return _min + (float)Random.NextDouble() * (_max - _min);
        }

        /// <summary>
        /// Pitch (X) and yaw (Y) in radians that turn Vector3.Forward from _position towards _target
        /// through Matrix.CreateFromYawPitchRoll(yaw, pitch, 0). Z is zero.
        /// </summary>
        public static Vector3 AngleTo(Vector3 _target, Vector3 _position)
        {
            Vector3 direction = _target - _position;
            float horizontal = (float)Math.Sqrt(direction.X * direction.X + direction.Z * direction.Z);

            // Pitch rises with Y over the horizontal length, and yaw uses negated X and Z so that
            // (0, 0, -1) gives yaw 0. For example, direction (-1, 0, 0) gives pitch 0 and yaw
            // pi/2.
            return new Vector3((float)Math.Atan2(direction.Y, horizontal), (float)Math.Atan2(-direction.X, -direction.Z), 0.0f);
        }
    }
}
