// Stand-in for UnityEngine's rendering, canvas, camera and particle components, Screen and Physics (engine not available here).
// Nothing is drawn; the components keep the values the code sets.
namespace UnityEngine
{
    /// <summary>How a Canvas is placed on screen.</summary>
    public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1 }

    /// <summary>Base of the renderers.</summary>
    public class Renderer : Component
    {
        private Material m_Material;
        private bool m_Instanced;

        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";

        public Material sharedMaterial
        {
            get => m_Material;
            set { m_Material = value; m_Instanced = false; }
        }

        /// <summary>This renderer's own copy of the shared material, made on first use.</summary>
        public Material material
        {
            get
            {
                if (!m_Instanced)
                {
                    m_Material = m_Material != null ? new Material(m_Material) : new Material();
                    m_Instanced = true;
                }
                return m_Material;
            }
            set { m_Material = value; m_Instanced = true; }
        }
    }

    /// <summary>Draws a sprite (not drawn here).</summary>
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    /// <summary>Draws a mesh (not drawn here).</summary>
    public class MeshRenderer : Renderer { }

    /// <summary>A camera; orthographic, looking along +z.</summary>
    public class Camera : Behaviour
    {
        public float depth { get; set; }
        public RenderTexture targetTexture { get; set; }
        public float orthographicSize { get; set; } = 5f;

        /// <summary>Draws nothing (nothing is rendered here).</summary>
        public void Render() { }

        /// <summary>The ray from the screen point (pixels) straight into the scene.</summary>
        public Ray ScreenPointToRay(Vector3 pos)
        {
            Vector3 c = transform.position;
            float aspect = (float)Screen.width / Screen.height;
            Vector3 origin = new Vector3(
                c.x + (pos.x / Screen.width - 0.5f) * 2f * orthographicSize * aspect,
                c.y + (pos.y / Screen.height - 0.5f) * 2f * orthographicSize,
                c.z);
            return new Ray(origin, Vector3.forward);
        }

        /// <summary>Screen position (pixels) of a world point; the inverse of ScreenPointToRay.</summary>
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            float aspect = (float)Screen.width / Screen.height;
            return new Vector3(
                ((p.x - c.x) / (2f * orthographicSize * aspect) + 0.5f) * Screen.width,
                ((p.y - c.y) / (2f * orthographicSize) + 0.5f) * Screen.height,
                p.z - c.z);
        }
    }

    /// <summary>Root of a UI tree.</summary>
    public class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
        public Camera worldCamera { get; set; }

        /// <summary>Layout is not computed here, so there is nothing to bring up to date.</summary>
        public static void ForceUpdateCanvases() { }
    }

    /// <summary>Fades and blocks a UI subtree (values only).</summary>
    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
    }

    /// <summary>A particle effect; it emits nothing here.</summary>
    public class ParticleSystem : Component
    {
        public void Play() { }
        public void Stop() { }
    }

    /// <summary>The display: 1080 x 1920 portrait unless SetResolution changes it.</summary>
    public static class Screen
    {
        public static int width { get; private set; } = 1080;
        public static int height { get; private set; } = 1920;
        public static bool fullScreen { get; set; } = true;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }
    }

    /// <summary>A half-line from origin along direction.</summary>
    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }
    }

    /// <summary>What a raycast hit.</summary>
    public struct RaycastHit
    {
    }

    /// <summary>3D physics queries. There are no colliders here, so rays hit nothing.</summary>
    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = default;
            return false;
        }
    }

    /// <summary>Conversions between screen and UI space.</summary>
    public static class RectTransformUtility
    {
        /// <summary>With no camera (an overlay canvas) the world point is already in screen pixels.</summary>
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            return cam == null ? new Vector2(worldPoint.x, worldPoint.y) : (Vector2)cam.WorldToScreenPoint(worldPoint);
        }
    }

    /// <summary>One vertex of a UI mesh.</summary>
    public struct UIVertex
    {
        public Vector3 position;
        public Color color;
        public Vector2 uv0;
    }
}
