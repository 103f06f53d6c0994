// Stand-in for XNA 4.0 (Microsoft.Xna.Framework.dll), an engine and renderer that is not
// rebuilt: see Xna.cs. The value types the programs use: Vector2, Vector3, Vector4, Rectangle,
// Color and MathHelper, with only the members they call.
using System;

namespace Microsoft.Xna.Framework {
    public struct Vector2 {
        public float X;
        public float Y;

        public Vector2(float x, float y) {
            X = x;
            Y = y;
        }

        public static Vector2 Zero {
            get { return new Vector2(0f, 0f); }
        }

        public static Vector2 operator +(Vector2 a, Vector2 b) {
            return new Vector2(a.X + b.X, a.Y + b.Y);
        }

        public static Vector2 operator *(Vector2 v, float factor) {
            return new Vector2(v.X * factor, v.Y * factor);
        }

        public static Vector2 operator *(float factor, Vector2 v) {
            return new Vector2(v.X * factor, v.Y * factor);
        }
    }

    public struct Vector3 {
        public float X;
        public float Y;
        public float Z;

        public Vector3(float x, float y, float z) {
            X = x;
            Y = y;
            Z = z;
        }
    }

    public struct Vector4 {
        public float X;
        public float Y;
        public float Z;
        public float W;

        public Vector4(float x, float y, float z, float w) {
            X = x;
            Y = y;
            Z = z;
            W = w;
        }

        public Vector4(Vector3 xyz, float w) : this(xyz.X, xyz.Y, xyz.Z, w) {
        }

        /// <summary>Hermite blend of each component; amount is clamped to 0..1.</summary>
        public static Vector4 SmoothStep(Vector4 value1, Vector4 value2, float amount) {
            amount = MathHelper.Clamp(amount, 0f, 1f);
            float t = amount * amount * (3f - 2f * amount);
            return new Vector4(value1.X + (value2.X - value1.X) * t, value1.Y + (value2.Y - value1.Y) * t,
                value1.Z + (value2.Z - value1.Z) * t, value1.W + (value2.W - value1.W) * t);
        }
    }

    public struct Rectangle {
        public int X;
        public int Y;
        public int Width;
        public int Height;

        public Rectangle(int x, int y, int width, int height) {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        public static Rectangle Empty {
            get { return new Rectangle(); }
        }

        public bool Intersects(Rectangle value) {
            return value.X < X + Width && X < value.X + value.Width && value.Y < Y + Height && Y < value.Y + value.Height;
        }
    }

    /// <summary>A colour with straight (non-premultiplied) alpha, packed as in XNA: A B G R from the high byte.</summary>
    public struct Color {
        private uint packed;

        public Color(int r, int g, int b) : this(r, g, b, 255) {
        }

        public Color(int r, int g, int b, int a) {
            packed = Pack(r, g, b, a);
        }

        public Color(float r, float g, float b) : this(ToByte(r), ToByte(g), ToByte(b), 255) {
        }

        public Color(Vector4 vector) : this(ToByte(vector.X), ToByte(vector.Y), ToByte(vector.Z), ToByte(vector.W)) {
        }

        public static Color White {
            get { return new Color(255, 255, 255, 255); }
        }

        public static Color Black {
            get { return new Color(0, 0, 0, 255); }
        }

        public static Color CornflowerBlue {
            get { return new Color(100, 149, 237, 255); }
        }

        public static Color Transparent {
            get { return new Color(0, 0, 0, 0); }
        }

        public byte R {
            get { return (byte) packed; }
            set { packed = (packed & 0xFFFFFF00u) | value; }
        }

        public byte G {
            get { return (byte) (packed >> 8); }
            set { packed = (packed & 0xFFFF00FFu) | ((uint) value << 8); }
        }

        public byte B {
            get { return (byte) (packed >> 16); }
            set { packed = (packed & 0xFF00FFFFu) | ((uint) value << 16); }
        }

        public byte A {
            get { return (byte) (packed >> 24); }
            set { packed = (packed & 0x00FFFFFFu) | ((uint) value << 24); }
        }

        public uint PackedValue {
            get { return packed; }
        }

        public Vector3 ToVector3() {
            return new Vector3(R / 255f, G / 255f, B / 255f);
        }

        public Vector4 ToVector4() {
            return new Vector4(R / 255f, G / 255f, B / 255f, A / 255f);
        }

        /// <summary>The same colour as a System.Drawing ARGB value.</summary>
        internal int ToArgb() {
            return (int) ArgbFromPacked(packed);
        }

        internal static uint ArgbFromPacked(uint abgr) {
            return (abgr & 0xFF00FF00u) | ((abgr & 0xFFu) << 16) | ((abgr >> 16) & 0xFFu);
        }

        private static uint Pack(int r, int g, int b, int a) {
            return (uint) Clamp(r) | ((uint) Clamp(g) << 8) | ((uint) Clamp(b) << 16) | ((uint) Clamp(a) << 24);
        }

        private static int Clamp(int value) {
            return value < 0 ? 0 : (value > 255 ? 255 : value);
        }

        private static int ToByte(float value) {
            return (int) Math.Round(MathHelper.Clamp(value, 0f, 1f) * 255f);
        }
    }

    public static class MathHelper {
        public static float Clamp(float value, float min, float max) {
            value = value > max ? max : value;
            return value < min ? min : value;
        }
    }
}
