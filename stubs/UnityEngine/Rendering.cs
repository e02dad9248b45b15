// Stand-in for the Unity engine's camera and renderers: no drawing; sprites, materials, meshes and colours are kept as values.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5f;
        public Color backgroundColor { get; set; }
        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }
        public float aspect { get { return (float)Screen.width / Screen.height; } }

        /// <summary>The first active camera tagged MainCamera, else the first active camera.</summary>
        public static Camera main
        {
            // When no active camera is tagged MainCamera, this stub falls back to the first active
            // camera, unlike Unity, which gives null.
            get
            {
                Camera any = null;
                foreach (GameObject go in Host.Objects())
                {
                    if (!go.activeInHierarchy) continue;
                    Camera cam = go.GetComponent<Camera>();
                    if (cam == null || !cam.enabled) continue;
                    if (go.tag == "MainCamera") return cam;
                    if (any == null) any = cam;
                }
                return any;
            }
        }

        float UnitsPerPixel { get { return 2f * orthographicSize / pixelHeight; } }
        /// <summary>
        /// Every camera is treated as orthographic and unturned here, unlike Unity, which applies
        /// the camera's projection and rotation.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 at = transform.position;
            return new Vector3(at.x + (p.x - pixelWidth / 2f) * UnitsPerPixel, at.y + (p.y - pixelHeight / 2f) * UnitsPerPixel, at.z + p.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 at = transform.position;
            return new Vector3((p.x - at.x) / UnitsPerPixel + pixelWidth / 2f, (p.y - at.y) / UnitsPerPixel + pixelHeight / 2f, p.z - at.z);
        }
        public Ray ScreenPointToRay(Vector3 p)
        {
            Vector3 origin = ScreenToWorldPoint(new Vector3(p.x, p.y, 0f));
            return new Ray(origin, Vector3.forward);
        }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }
    public class Texture2D : Texture
    {
        public Texture2D() { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Sprite : Object
    {
        public Rect rect { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100f;
        public Texture2D texture { get; private set; }
        public Vector2 pivot { get; private set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return new Sprite { texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit, name = texture == null ? "" : texture.name };
        }
    }

    public class Material : Object
    {
        public Texture mainTexture { get; set; }
        public Vector2 mainTextureOffset { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public Color[] colors { get; set; } = new Color[0];
    }

    public class Renderer : Component
    {
        Material shared;
        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public Material material { get { return shared ?? (shared = new Material { name = name }); } set { shared = value; } }
        /// <summary>
        /// Sized from the transform's scale around its position, unlike Unity, whose bounds enclose
        /// the drawn sprite or mesh.
        /// </summary>
        public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
    }
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
    }
    public class MeshRenderer : Renderer { }
    public class TrailRenderer : Renderer { public float time { get; set; } = 5f; }
    public class MeshFilter : Component
    {
        Mesh kept;
        public Mesh mesh { get { return kept ?? (kept = new Mesh { name = name }); } set { kept = value; } }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        /// <summary>
        /// Emits nothing in this stub, unlike Unity.
        /// </summary>
        public void Emit(int count) { }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class TextMesh : Component
    {
        public string text { get; set; } = "";
    }
}
