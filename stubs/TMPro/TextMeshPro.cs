// Stand-in for TextMeshPro's text components and ShaderUtilities (package not available here; nothing is drawn).
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    /// <summary>
    /// Base of the TextMeshPro texts: the text and its font material.
    /// </summary>
    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] private string m_text = "";
        [SerializeField] private Material m_sharedMaterial;
        private Material m_fontMaterial;

        public string text
        {
            get { return m_text; }
            set { m_text = value ?? ""; }
        }

        /// <summary>
        /// The font's material, shared by every text using that font.
        /// </summary>
        public Material fontSharedMaterial
        {
            get
            {
                if (m_sharedMaterial == null)
                {
                    m_sharedMaterial = new Material();
                    m_sharedMaterial.name = "TMP font material";
                }
                return m_sharedMaterial;
            }
            set { m_sharedMaterial = value; }
        }

        /// <summary>
        /// This text's own material; read first, it becomes a copy of the shared one.
        /// </summary>
        public Material fontMaterial
        {
            get
            {
                if (m_fontMaterial == null)
                {
                    m_fontMaterial = new Material(fontSharedMaterial);
                }
                return m_fontMaterial;
            }
            set { m_fontMaterial = value; }
        }
    }

    /// <summary>
    /// A TextMeshPro text on a UI canvas.
    /// </summary>
    public class TextMeshProUGUI : TMP_Text
    {
    }

    /// <summary>
    /// A TextMeshPro text in the world.
    /// </summary>
    public class TextMeshPro : TMP_Text
    {
    }

    /// <summary>
    /// Ids of the TextMeshPro shader properties.
    /// </summary>
    public static class ShaderUtilities
    {
        public static readonly int ID_GlowPower = Shader.PropertyToID("_GlowPower");
    }
}
