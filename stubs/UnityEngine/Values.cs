// Stand-in for Unity's value types (Vector2, Vector3, Quaternion, Color, Color32, Rect) and Mathf:
// only the members that the game's scripts call.
using System;

namespace UnityEngine
{
    public record struct Vector2(float x, float y)
    {
        public static float Distance(Vector2 a, Vector2 b) => MathF.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y));
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    }

    public record struct Vector3(float x, float y, float z)
    {
        public static Vector3 right => new Vector3(1, 0, 0);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

        static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;

        /// <summary>The unsigned angle in degrees; 0 where either vector is (near) zero.</summary>
        public static float Angle(Vector3 from, Vector3 to)
        {
            float lengths = MathF.Sqrt(Dot(from, from) * Dot(to, to));
            if (lengths < 1e-15f) return 0;
            return MathF.Acos(Math.Clamp(Dot(from, to) / lengths, -1f, 1f)) * 180 / MathF.PI;
        }

        public static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);

        /// <summary>
        /// One frame (Time.deltaTime) of a critically damped spring towards target that settles in
        /// about smoothTime: x(t) = target + (c1 + c2·t)·e^(-ωt), ω = 2 / smoothTime.
        /// </summary>
        public static Vector3 SmoothDamp(Vector3 current, Vector3 target, ref Vector3 currentVelocity, float smoothTime)
        {
            float omega = 2f / smoothTime, dt = Time.deltaTime, decay = MathF.Exp(-omega * dt);
            Vector3 c1 = current - target;
            Vector3 c2 = currentVelocity + c1 * omega;
            currentVelocity = (currentVelocity - c2 * (omega * dt)) * decay;
            return target + (c1 + c2 * dt) * decay;
        }
    }

    /// <summary>The rotation of a turn about z.</summary>
    public record struct Quaternion(float x, float y, float z, float w);

    public record struct Color(float r, float g, float b, float a);

    // No == of its own: a Color32 compares as the Color it converts to.
    public struct Color32
    {
        public byte r, g, b, a;
        public Color32(byte r, byte g, byte b, byte a) => (this.r, this.g, this.b, this.a) = (r, g, b, a);
        public static implicit operator Color(Color32 c) => new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
        public static implicit operator Color32(Color c) => new Color32(ToByte(c.r), ToByte(c.g), ToByte(c.b), ToByte(c.a));
        static byte ToByte(float f) => (byte)MathF.Round(Math.Clamp(f, 0f, 1f) * 255);
    }

    public record struct Rect(float x, float y, float width, float height);

    public static class Mathf
    {
        public static float Pow(float f, float p) => MathF.Pow(f, p);
        public static int Min(params int[] values) => System.Linq.Enumerable.Min(values);
        public static float Abs(float f) => MathF.Abs(f);
        public static float Sin(float f) => MathF.Sin(f);
        public static float Ceil(float f) => MathF.Ceiling(f);
    }
}
