/*
 * Wraps the UISprite on the first child of its GameObject so callers can set its sprite name,
 * atlas and depth. Initialize must run first, since the setters use the cached sprite.
 */
using DG.Tweening;
using UnityEngine;

public class UIRouletteGift : MonoBehaviour
{
    UILabel _label;
    UISprite _sprite;
    UITexture _uiTexture;

    void OnValidate()
    {
    }
    public void Initialize()
    {
        if (_sprite == null)
        {
            _sprite = gameObject.transform.GetChild(0).GetComponent<UISprite>();

        }
    }
public string SpriteName
    {
         set
        {
            _sprite.spriteName = value;
        }
    }

    public UIAtlas Atlas
    {
        set
        {
            _sprite.atlas = value;
        }
    }
    public int Depth
    {
        set
        {
            _sprite.depth = value;
        }

    }


}
