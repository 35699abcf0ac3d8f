// Stand-in for the Unity engine's rendering side: renderers, materials, textures, meshes, the camera, particle
// systems, canvas groups and the animator. It draws nothing, plays no particles and runs no animation: it keeps the
// state the scripts set (a renderer's material, a line's points, whether particles play, the triggers an animator was
// given) so that it can be read back. A renderer's bounds are its transform's box (as a collider's); Camera.main and
// ScreenToWorldPoint follow a perspective camera's math over the host's Screen size.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material mat;
        // Which renderer owns mat: a clone made by Instantiate shares mat and copies this, so it makes its own copy on
        // first use, as Unity's renderer.material does. (A WeakReference is not remapped by Instantiate.)
        WeakReference<Renderer> matOwner;

        public bool enabled { get; set; } = true;

        public Material material
        {
            get
            {
                if (mat == null)
                {
                    mat = new Material { name = "Default-Material" };
                }
                else if (matOwner == null || !matOwner.TryGetTarget(out Renderer owner) || owner != this)
                {
                    Material copy = (Material)Object.Instantiate(mat);
                    copy.name = mat.name + " (Instance)";
                    mat = copy;
                }
                matOwner = new WeakReference<Renderer>(this);
                return mat;
            }
            set
            {
                mat = value;
                matOwner = new WeakReference<Renderer>(this);
            }
        }

        // The material as the editor assigns it: shared, copied on the first read of material.
        internal Material sharedMaterial
        {
            get => mat;
            set
            {
                mat = value;
                matOwner = null;
            }
        }

        public Bounds bounds => Bounds.Of(transform);
    }

    public class MeshRenderer : Renderer
    {
    }

    public class ParticleSystemRenderer : Renderer
    {
    }

    public class LineRenderer : Renderer
    {
        Vector3[] positions = new Vector3[2];

        public Color startColor { get; set; } = Color.white;

        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= positions.Length)
            {
                Debug.LogError("LineRenderer.SetPosition index out of bounds!");
                return;
            }
            positions[index] = position;
        }

        internal int positionCount => positions.Length;

        internal Vector3 GetPosition(int index) => positions[index];
    }

    public class Material : Object
    {
        internal Material()
        {
        }

        public Color color { get; set; } = Color.white;
        public Texture mainTexture { get; set; }
        public Shader shader { get; set; }
    }

    public class Shader : Object
    {
        internal Shader()
        {
        }

        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Texture : Object
    {
        internal int width;
        internal int height;

        internal Texture()
        {
        }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class Sprite : Object
    {
        internal Sprite()
        {
        }
    }

    public class Mesh : Object
    {
        Vector3[] meshVertices = new Vector3[0];
        Color[] meshColors = new Color[0];

        internal Mesh()
        {
        }

        // Unity's built-in quad, in its vertex order: bottom-left, top-right, bottom-right, top-left.
        internal static Mesh Quad() => new Mesh
        {
            name = "Quad",
            meshVertices = new[]
            {
                new Vector3(-0.5f, -0.5f, 0f), new Vector3(0.5f, 0.5f, 0f),
                new Vector3(0.5f, -0.5f, 0f), new Vector3(-0.5f, 0.5f, 0f)
            }
        };

        // Copies, as Unity's are.
        public Vector3[] vertices
        {
            get => (Vector3[])meshVertices.Clone();
            set => meshVertices = (Vector3[])value.Clone();
        }

        public Color[] colors
        {
            get => (Color[])meshColors.Clone();
            set => meshColors = (Color[])value.Clone();
        }
    }

    public class MeshFilter : Component
    {
        Mesh filterMesh;

        public Mesh mesh
        {
            get => filterMesh ??= Mesh.Quad();
            set => filterMesh = value;
        }
    }

    public class Camera : Behaviour
    {
        internal float fieldOfView = 60f;

        public Color backgroundColor { get; set; } = new Color(49f / 255f, 77f / 255f, 121f / 255f, 0f);
        public int cullingMask { get; set; } = -1;

        // The first enabled camera on an active scene object tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (var go in GameObject.SceneObjects())
                {
                    if (!go.activeInHierarchy || !go.CompareTag("MainCamera"))
                        continue;
                    foreach (var c in go.GetComponents<Camera>())
                        if (c.enabled)
                            return c;
                }
                return null;
            }
        }

        // position.z is the distance in front of the camera; x and y are pixels from the bottom left of the screen.
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float halfHeight = position.z * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            float halfWidth = halfHeight * Screen.width / Screen.height;
            var local = new Vector3(
                (position.x / Screen.width * 2f - 1f) * halfWidth,
                (position.y / Screen.height * 2f - 1f) * halfHeight,
                position.z);
            return transform.position + transform.rotation * local;
        }
    }

    public class ParticleSystem : Component
    {
        internal bool isPlaying;

        // As Unity's, these act on the child particle systems too.
        public void Play()
        {
            foreach (var ps in GetComponentsInChildren<ParticleSystem>())
                ps.isPlaying = true;
            isPlaying = true;
        }

        public void Stop()
        {
            foreach (var ps in GetComponentsInChildren<ParticleSystem>())
                ps.isPlaying = false;
            isPlaying = false;
        }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
    }

    public class CanvasRenderer : Component
    {
    }

    public class Animator : Behaviour
    {
        // The triggers set, oldest first; the host and tests read them.
        internal List<string> triggers = new List<string>();

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        public void SetTrigger(string name)
        {
            triggers.Add(name);
        }
    }

    public class RuntimeAnimatorController : Object
    {
        internal RuntimeAnimatorController()
        {
        }
    }
}
