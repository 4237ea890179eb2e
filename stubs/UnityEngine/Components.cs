// Stand-in for Unity's Rigidbody2D, AudioSource, CanvasGroup, Sprite and Texture2D. There is no
// renderer, audio device or art here: sounds only keep their state, sprites are named blanks and
// the screen that a texture reads is blank.
using System;
using SkiaSharp;

namespace UnityEngine
{
    /// <summary>A body of unit inertia that turns its transform about z.</summary>
    public class Rigidbody2D : Component
    {
        float torque;
        public float angularVelocity { get; set; } // degrees per second
        public float angularDrag { get; set; }

        // The torque goes in at the next physics step.
        public void AddTorque(float torque) => this.torque += torque;

        internal void Step(float dt)
        {
            angularVelocity += torque * dt * 180 / MathF.PI;
            torque = 0;
            angularVelocity *= 1 / (1 + dt * angularDrag);
            transform.Turn(angularVelocity * dt);
        }
    }

    public class AudioSource : Component
    {
        bool playing;
        public float pitch { get; set; } = 1;
        public bool isPlaying => playing && gameObject.activeInHierarchy;

        // Does nothing while its object is inactive, as in Unity.
        public void Play() => playing |= gameObject.activeInHierarchy;
        public void Stop() => playing = false;
    }

    public class CanvasGroup : Component
    {
        public float alpha { get; set; } = 1;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }

    public class Sprite : Object
    {
        public Sprite(string name) => this.name = name;
    }

    public class Texture2D : Object
    {
        readonly SKBitmap bitmap;

        public Texture2D(int width, int height) => bitmap = new SKBitmap(width, height);

        // Copies the screen, which is blank: no renderer draws it here.
        public void ReadPixels(Rect source, int destX, int destY)
        {
            using var canvas = new SKCanvas(bitmap);
            canvas.DrawRect(SKRect.Create(destX, destY, source.width, source.height), new SKPaint { Color = SKColors.Black });
        }

        public void Apply() { }

        public byte[] EncodeToPNG() => bitmap.Encode(SKEncodedImageFormat.Png, 100).ToArray();
    }
}
