// A stand-in for Unity, not the engine: a perspective camera that renders nothing, and rays against sphere colliders.
using System;
using System.Linq;
using N = System.Numerics;

namespace UnityEngine
{
    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = new Vector3(N.Vector3.Normalize(direction.Numerics));
        }
    }

    public struct RaycastHit
    {
        public SphereCollider collider;
        public Vector2 textureCoord;
    }

    // Stands for the globe's mesh collider; its texture coordinates are those of a globe map.
    public class SphereCollider : Component
    {
        public float radius { get; set; } = 0.5f;
    }

    public static class Physics
    {
        // The nearest hit on an active collider.
        public static bool Raycast(Ray ray, out RaycastHit hit)
        {
            hit = default;
            var nearest = float.MaxValue;
            foreach (var sphere in PlayerLoop.All<SphereCollider>().Where(s => s.gameObject.activeInHierarchy))
            {
                var toCentre = sphere.transform.position.Numerics - ray.origin.Numerics;
                var along = N.Vector3.Dot(toCentre, ray.direction.Numerics);
                var off = sphere.radius * sphere.radius - (toCentre.LengthSquared() - along * along);
                var distance = along - MathF.Sqrt(off);
                if (off < 0 || distance < 0 || distance >= nearest)
                {
                    continue;
                }

                nearest = distance;
                var point = ray.direction.Numerics * distance - toCentre;
                var d = N.Vector3.Normalize(N.Vector3.Transform(point, sphere.transform.rotation.Inverse.value));
                hit.collider = sphere;
                hit.textureCoord = new Vector2(0.5f + MathF.Atan2(d.X, -d.Z) / (2 * MathF.PI), 0.5f + MathF.Asin(Math.Clamp(d.Y, -1, 1)) / MathF.PI);
            }

            return hit.collider != null;
        }
    }

    public class Texture
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    // Holds its size only: nothing is rendered.
    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
        }
    }

    // Looks along its rotation's +z; screen pixels from the bottom left, over the target texture or the screen.
    public class Camera : Component
    {
        public float fieldOfView { get; set; } = 60;
        public RenderTexture targetTexture { get; set; }

        private float Width => targetTexture?.width ?? Screen.width;
        private float Height => targetTexture?.height ?? Screen.height;
        private float TanHalfView => MathF.Tan(fieldOfView * MathF.PI / 360);

        public Ray ScreenPointToRay(Vector3 position)
        {
            var x = (2 * position.x / Width - 1) * TanHalfView * Width / Height;
            var y = (2 * position.y / Height - 1) * TanHalfView;
            // The ray starts at the camera's position here; Unity starts it on the near clip
            // plane.
            return new Ray(transform.position, transform.rotation * new Vector3(x, y, 1));
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var local = transform.rotation.Inverse * (position - transform.position);
            var x = local.x / local.z / (TanHalfView * Width / Height);
            var y = local.y / local.z / TanHalfView;
            return new Vector3((x + 1) * Width / 2, (y + 1) * Height / 2, local.z);
        }
    }

    public static class Debug
    {
        // Draws nothing: there is no scene view here.
        public static void DrawRay(Vector3 start, Vector3 direction, Color color)
        {
        }
    }
}
