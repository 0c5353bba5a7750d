// Stand-in for NGUI's widgets and panels (UIPanel, UIWidget, UILabel, UISprite, UITexture,
// UIAtlas, UIInput, UIScrollBar, AnimatedAlpha, Localization). Nothing is drawn: each widget keeps
// what it is given.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
    public void Refresh()
    {
    }
}

public class UIAtlas : MonoBehaviour
{
}

public class UIWidget : MonoBehaviour
{
    public Color color = new Color( 1f, 1f, 1f, 1f );
    public int depth;
}

public class UILabel : UIWidget
{
    public string text = "";
}

public class UISprite : UIWidget
{
    public UIAtlas atlas;
    public string spriteName = "";
}

public class UITexture : UIWidget
{
}

public class UIInput : MonoBehaviour
{
    public string value = "";
}

public class UIScrollBar : MonoBehaviour
{
    public float value;
}

public class AnimatedAlpha : MonoBehaviour
{
    public float alpha = 1f;
}

public static class Localization
{
    // Kept in PlayerPrefs under "Language", so it lasts to the next start; English when absent.
    public static string language
    {
        get { return PlayerPrefs.HasKey( "Language" ) ? PlayerPrefs.GetString( "Language" ) : "English"; }
        set { PlayerPrefs.SetString( "Language", value ); }
    }
}
