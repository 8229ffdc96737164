// Stand-in for Unity UI (UnityEngine.UI: Graphic, Image, Text, Button, ScrollRect) and the UI parts
// of UnityEngine (CanvasGroup, Canvas, RectTransformUtility). Nothing is drawn; the state a prefab
// carries lives in public fields so Instantiate copies it. The canvas is 1:1 with the screen.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public class Canvas : Behaviour { }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }

    public static class RectTransformUtility
    {
        // Screen space overlay, 1:1: the screen point is the world x,y on the rect's plane.
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = new Vector3(screenPoint.x, screenPoint.y, rect != null ? rect.position.z : 0f);
            return true;
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        public Material material;

        public RectTransform rectTransform
        {
            get
            {
                RectTransform rt = transform as RectTransform;
                return rt != null ? rt : GetComponent<RectTransform>();
            }
        }
    }

    public class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
        [NonSerialized] private Sprite m_OverrideSprite;

        // Reads the sprite shown: the override when set, else sprite.
        public Sprite overrideSprite
        {
            get => m_OverrideSprite != null ? m_OverrideSprite : sprite;
            set => m_OverrideSprite = value;
        }

        // Blank placeholder sprites carry no pixel size, so the rect keeps the size it has.
        public void SetNativeSize() { }
    }

    public class Text : MaskableGraphic
    {
        public string text = "";
        public int fontSize = 14;

        // Width of the widest line: full-width (CJK) characters one em, others half an em.
        public float preferredWidth
        {
            get
            {
                float widest = 0f;
                foreach (string line in (text ?? "").Split('\n'))
                {
                    float w = 0f;
                    foreach (char c in line) w += c >= '\u2E80' ? fontSize : fontSize * 0.5f;
                    widest = Mathf.Max(widest, w);
                }
                return widest;
            }
        }
    }

    public class Button : UIBehaviour
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        public bool interactable = true;

        public Image image => GetComponent<Image>();

        // Unity's rule: the button's own flag and every enclosing CanvasGroup must allow it.
        public bool IsInteractable()
        {
            if (!interactable) return false;
            for (Transform t = transform; t != null; t = t.parent)
                foreach (CanvasGroup g in t.GetComponents<CanvasGroup>())
                    if (g.enabled && (!g.interactable || !g.blocksRaycasts)) return false;
            return true;
        }

        // A tap on the button, as Unity's click: refused (false) unless the button is active in the
        // hierarchy, enabled and interactable, and its own Image (if it has one) is enabled for the
        // raycast to hit. An exception in a handler is logged, as the event system does, and ends
        // that click.
        public bool Press()
        {
            if (!gameObject.activeInHierarchy || !enabled || !IsInteractable()) return false;
            if (GetComponent<Image>() is Image img && !img.enabled) return false;
            try
            {
                onClick.Invoke();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            return true;
        }
    }

    public class ScrollRect : UIBehaviour
    {
        public RectTransform content;
        [SerializeField] private float m_HorizontalNormalizedPosition;
        [SerializeField] private float m_VerticalNormalizedPosition = 1f;

        // 0 = left / bottom, 1 = right / top; the content moves within the scroll rect's own size.
        public float horizontalNormalizedPosition
        {
            get => m_HorizontalNormalizedPosition;
            set { m_HorizontalNormalizedPosition = value; UpdateContent(); }
        }

        public float verticalNormalizedPosition
        {
            get => m_VerticalNormalizedPosition;
            set { m_VerticalNormalizedPosition = value; UpdateContent(); }
        }

        private void UpdateContent()
        {
            if (content == null) return;
            RectTransform view = GetComponent<RectTransform>();
            Vector2 viewSize = view != null ? view.sizeDelta : Vector2.zero;
            float rangeX = Mathf.Max(0f, content.sizeDelta.x - viewSize.x);
            float rangeY = Mathf.Max(0f, content.sizeDelta.y - viewSize.y);
            content.anchoredPosition = new Vector2(-m_HorizontalNormalizedPosition * rangeX, (1f - m_VerticalNormalizedPosition) * rangeY);
        }
    }
}
