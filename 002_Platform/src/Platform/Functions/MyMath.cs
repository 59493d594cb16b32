using System;
using Microsoft.Xna.Framework;

namespace TEMPLATE
{
    static class MyMath
    {
        static Random randomize = new Random();

        /// <summary>
        /// Radians, clockwise from up (negative Y): (0,-1) gives 0 and (1,0) gives π/2.
        /// </summary>
        public static float GetAngle(Vector2 Vector)
        {
            return (float)Math.Atan2(Vector.X, -Vector.Y);
        }

        /// <summary>
        /// Inverse of GetAngle: an angle of π/2 yields (1,0).
        /// </summary>
        public static Vector2 GetVector(float Angle)
        {
            return new Vector2((float)Math.Sin(Angle), -(float)Math.Cos(Angle));
        }

        /// <summary>
        /// Source and Target must differ; a zero vector has no direction to normalize.
        /// </summary>
        public static Vector2 PointTo(Vector2 Source, Vector2 Target)
        {
            Target -= Source;

            Target.Normalize();

            return Target;
        }

        /// <summary>
        /// Max is inclusive, hence the +1; a Max of int.MaxValue would wrap to int.MinValue.
        /// </summary>
        public static int GetRandomInteger(int Min, int Max)
        {
            return randomize.Next(Min, Max + 1);
        }

        public static double GetRandomDouble()
        {
            return randomize.NextDouble();
        }

        public static float Lerp(float a, float b)
        {
            return MathHelper.Lerp(a, b, (float)randomize.NextDouble());
        }

        /// <summary>
        /// Degrees, with one correction only: inputs outside [-360, 720) stay outside [0, 360).
        /// </summary>
        public static float WrapAngle360(float angle)
        {
            if (angle < 0)
                angle += 360;
            if (angle >= 360)
                angle -= 360;
            return angle;
        }

        /// <summary>
        /// Steps at most turnSpeed the shorter way round: current 3 and desired -3 give a delta of
        /// -6, wrapped to about 0.28.
        /// </summary>
        public static float Turn(float currentAngle, float desiredAngle, float turnSpeed)
        {
            float deltaAngle = MathHelper.WrapAngle(desiredAngle - currentAngle);
            deltaAngle = MathHelper.Clamp(deltaAngle, -turnSpeed, turnSpeed);
            return MathHelper.WrapAngle(currentAngle + deltaAngle);
        }

        public static Color Color_Pastel()
        {
            return new Color((byte)randomize.Next(128, 256), (byte)randomize.Next(128, 256), (byte)randomize.Next(128, 256));
        }

        public static Color Color_All()
        {
            return new Color((byte)randomize.Next(0, 256), (byte)randomize.Next(0, 256), (byte)randomize.Next(0, 256));
        }

        /// <param name="firstPhi">First angle, in radians.</param>
        /// <param name="secondPhi">Second angle, in radians.</param>
        /// <returns>
        /// The shortest (relative) angle between <paramref name="firstPhi"/> and <paramref name="secondPhi"/>,
        /// in radians, but in the range [-π, π)
        /// </returns>
        public static float ShortestAngleBetween(float firstPhi, float secondPhi)
        {
            float deltaRad = secondPhi - firstPhi;

            //Wrap between [0, 2π]
            var wrapped = Wrap(deltaRad, 0, (float)(2 * Math.PI));

            //We want the shortest angle, so it may need to be flipped.
            if (wrapped >= (float)Math.PI)
                wrapped -= (float)(2 * Math.PI);

            return wrapped;
        }

        /// <summary>
        /// Wraps the given <paramref name="value"/> to the range [<paramref name="lower"/>, <paramref name="upper"/>)
        /// </summary>
        /// <param name="value">Value to wrap.</param>
        /// <param name="lower">Lower bound of the wrapping range.</param>
        /// <param name="upper">Upper bound of the wrapping range.</param>
        /// <returns>The wrapped <paramref name="value"/>.</returns>
        public static float Wrap(float value, float lower, float upper)
        {
            var range = upper - lower;
            // upper must exceed lower. Example: 370 in [0, 360) gives times 1 and result 10.
            var times = (float)Math.Floor((value - lower) / range);
            return value - (times * range);
        }
    }
}
