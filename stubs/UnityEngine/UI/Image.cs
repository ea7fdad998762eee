// Stand-in for the Unity engine's UI Image: keeps its sprite and fill amount.
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        public Sprite sprite { get; set; }

        /// <summary>0..1; values outside are clamped as in Unity.</summary>
        public float fillAmount
        {
            get { return m_FillAmount; }
            set { m_FillAmount = Mathf.Clamp01(value); }
        }

        [SerializeField]
        private float m_FillAmount = 1f;
    }
}
