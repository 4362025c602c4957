/*
 * Loads one sprite from Resources on first use and caches it; IsEmptySprite is true only for that
 * cached instance.
 */
using UnityEngine;
using UnityEngine.UI;

public static class EmptySprite
{
    static Sprite instance;
    public static Sprite Get()
    {
        if (instance == null)
        {
            instance = Resources.Load<Sprite>("procedural_ui_image_default_sprite");
        }
        return instance;
    }

    public static bool IsEmptySprite(Sprite s)
    {
        return Get() == s;
    }

}
