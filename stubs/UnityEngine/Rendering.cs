// Stands in for the UnityEngine render types: renderers, materials, shaders, textures, meshes, cameras,
// lights, projectors and particle systems. Nothing is drawn: each keeps the values set on it; a camera tells the
// renderers in front of it that they are seen.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;
        public bool useLightProbes;
        internal bool visible;

        // The renderer's own copy of its material, made on first use, so changes stay on this renderer.
        public Material material
        {
            get
            {
                if (sharedMaterial == null || sharedMaterial.owner != this)
                {
                    sharedMaterial = sharedMaterial == null ? new Material((Shader)null) : new Material(sharedMaterial);
                    sharedMaterial.owner = this;
                }
                return sharedMaterial;
            }
            set { sharedMaterial = value; }
        }

        // The world box around the mesh of this object's MeshFilter (a point at the position without one).
        public Bounds bounds
        {
            get
            {
                MeshFilter filter = GetComponent<MeshFilter>();
                return Bounds.World(transform, filter != null && filter.sharedMesh != null ? filter.sharedMesh.bounds : new Bounds());
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class TrailRenderer : Renderer
    {
        public float time;
    }

    public class Material : Object
    {
        public Shader shader;
        internal Renderer owner;
        // The values set by property name, each kind under its own key ("Texture:_MainTex", "Color:_Color"...).
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            values = new Dictionary<string, object>(source.values);
        }

        public Texture mainTexture
        {
            get { return GetTexture("_MainTex"); }
            set { SetTexture("_MainTex", value); }
        }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        private T Get<T>(string propertyName)
        {
            object value;
            return values.TryGetValue(typeof(T).Name + ":" + propertyName, out value) ? (T)value : default(T);
        }

        private void Set<T>(string propertyName, T value)
        {
            values[typeof(T).Name + ":" + propertyName] = value;
        }

        public void SetTexture(string propertyName, Texture texture) { Set(propertyName, texture); }
        public Texture GetTexture(string propertyName) { return Get<Texture>(propertyName); }
        public void SetTextureOffset(string propertyName, Vector2 offset) { Set(propertyName, offset); }
        public Vector2 GetTextureOffset(string propertyName) { return Get<Vector2>(propertyName); }
        public void SetColor(string propertyName, Color color) { Set(propertyName, color); }
        public Color GetColor(string propertyName) { return Get<Color>(propertyName); }
        public void SetFloat(string propertyName, float value) { Set(propertyName, value); }
        public float GetFloat(string propertyName) { return Get<float>(propertyName); }
        public void SetVector(string propertyName, Vector4 vector) { Set(propertyName, vector); }
        public Vector4 GetVector(string propertyName) { return Get<Vector4>(propertyName); }
    }

    public class Shader : Object
    {
        public static Shader Find(string name)
        {
            Shader shader = new Shader();
            shader.name = name;
            return shader;
        }
    }

    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
    }

    public class Cubemap : Texture
    {
    }

    public class Flare : Object
    {
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public Vector3[] normals = new Vector3[0];
        public Vector2[] uv = new Vector2[0];
        public int[] triangles = new int[0];
        public Bounds bounds;
        internal MeshFilter owner;
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;

        // The filter's own copy of its mesh, made on first use, so changes stay on this object.
        public Mesh mesh
        {
            get
            {
                if (sharedMesh == null || sharedMesh.owner != this)
                {
                    Mesh source = sharedMesh == null ? new Mesh() : sharedMesh;
                    sharedMesh = new Mesh();
                    sharedMesh.name = source.name;
                    sharedMesh.vertices = source.vertices;
                    sharedMesh.normals = source.normals;
                    sharedMesh.uv = source.uv;
                    sharedMesh.triangles = source.triangles;
                    sharedMesh.bounds = source.bounds;
                    sharedMesh.owner = this;
                }
                return sharedMesh;
            }
            set { sharedMesh = value; }
        }
    }

    public class Camera : Behaviour
    {
        // The engine renders once there is a camera.
        static Camera()
        {
            Engine.RenderStep = Render;
        }

        public Rect rect = new Rect(0f, 0f, 1f, 1f);

        // After LateUpdate: a renderer is seen while it is enabled, active and in front of an enabled camera, and its
        // object gets OnBecameVisible / OnBecameInvisible when that changes; then scripts draw their gizmos, as in the editor.
        static void Render()
        {
            List<Camera> cameras = new List<Camera>(Engine.Live<Camera>()).FindAll(c => c.enabled);
            foreach (Renderer r in Engine.components.FindAll(c => c is Renderer))
            {
                bool seen = r.enabled && r.owner.activeInHierarchy && cameras.Exists(cam => Vector3.Dot(r.bounds.center - cam.transform.position, cam.transform.forward) > 0f);
                if (seen != r.visible)
                {
                    r.visible = seen;
                    r.owner.SendMessage(seen ? "OnBecameVisible" : "OnBecameInvisible");
                }
            }
            foreach (MonoBehaviour b in new List<MonoBehaviour>(Engine.Live<MonoBehaviour>()))
            {
                Engine.Call(b, "OnDrawGizmos", null);
            }
        }

        // An orthographic view at one world unit per pixel: the ray starts at the screen point laid
        // out in the camera's plane and looks straight ahead.
        public Ray ScreenPointToRay(Vector3 position)
        {
            Transform t = transform;
            return new Ray(t.position + t.right * position.x + t.up * position.y, t.forward);
        }
    }

    public class Light : Behaviour
    {
    }

    public class LensFlare : Behaviour
    {
        public Flare flare;
    }

    public class Projector : Behaviour
    {
        public float farClipPlane;
        public float aspectRatio;
        public float orthoGraphicSize;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }

        // No particles are made, so there are none to remove.
        public void Clear()
        {
        }
    }

    public class LightProbeGroup : Component
    {
        public Vector3[] probePositions = new Vector3[0];
    }
}
