// Stand-in for the engine's UI, scene and audio-mixer namespaces: UI components keep state only;
// SceneManager loads a scene by name through EngineHost (scenes are engine data and start empty).
using System;

namespace UnityEngine
{
    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
        public Vector2 sizeDelta;
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour { public Color color = Color.white; }
    public class Image : Graphic
    {
        public Sprite sprite;
        float fill = 1f;
        public float fillAmount { get { return fill; } set { fill = Math.Max(0f, Math.Min(1f, value)); } }
    }
    public class Text : Graphic
    {
        public string text = "";
        public Font font;
        public int fontSize = 14;
        public FontStyle fontStyle;
        public HorizontalWrapMode horizontalOverflow;
        public bool resizeTextForBestFit;
    }
    public class Selectable : Behaviour
    {
        public Image image { get { return GetComponent<Image>(); } }
    }
    public class Button : Selectable { }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Loads at the end of this frame: every root not kept by DontDestroyOnLoad is destroyed.</summary>
        public static void LoadScene(string sceneName)
        {
            AsyncOperation op = LoadSceneAsync(sceneName);
            op.progressField = 0.9f;
        }
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            AsyncOperation op = new AsyncOperation { scene = sceneName };
            EngineHost.pendingLoad = op;
            return op;
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object { }
}
