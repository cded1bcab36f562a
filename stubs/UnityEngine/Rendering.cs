// Stand-in for Unity's engine, not Unity: cameras project and renderers hold their state, but
// nothing is drawn. Assets (materials, meshes, sprites, textures) are plain holders.
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;

        /// <summary>
        /// The first enabled camera on an active object tagged MainCamera.
        /// </summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.objects)
                {
                    if (go.tag != "MainCamera" || !go.activeInHierarchy) continue;
                    Camera camera = go.GetComponent<Camera>();
                    if (camera != null && camera.enabled) return camera;
                }

                return null;
            }
        }

        private float TanHalfFov => (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
        private float Aspect => (float)Screen.width / Screen.height;

        public Ray ScreenPointToRay(Vector3 pos)
        {
            float x = (2f * pos.x / Screen.width - 1f) * TanHalfFov * Aspect;
            float y = (2f * pos.y / Screen.height - 1f) * TanHalfFov;
            return new Ray(transform.position, transform.rotation * new Vector3(x, y, 1f));
        }

        /// <summary>
        /// x and y run from 0 to 1 across the view; z is the distance in front of the camera.
        /// </summary>
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float z = local.z;
            return new Vector3(
                (local.x / (z * TanHalfFov * Aspect) + 1f) * 0.5f,
                (local.y / (z * TanHalfFov) + 1f) * 0.5f,
                z);
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material;

        /// <summary>
        /// The world box of a unit shape under the object's transform.
        /// </summary>
        public Bounds bounds => new Bounds(transform.position, transform.lossyScale);
    }

    public class MeshRenderer : Renderer
    {
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;

        public Mesh mesh
        {
            get => sharedMesh;
            set => sharedMesh = value;
        }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public int[] triangles = new int[0];
        public Vector3[] normals = new Vector3[0];
        public int vertexCount => vertices.Length;

        /// <summary>
        /// Bounds serve only the renderer, which is not rebuilt here.
        /// </summary>
        public void RecalculateBounds()
        {
        }
    }

    public class Material : Object
    {
    }

    public class Sprite : Object
    {
    }

    public class Texture2D : Object
    {
    }

    [RequireComponent(typeof(RectTransform))]
    public class Canvas : Behaviour
    {
        public float scaleFactor = 1f;
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }
}
