/*
 * Drives three UI color sliders. Each slider reads a pixel from a palette texture at the slider's
 * position and paints that color onto a target sprite, and the class also keeps static color data
 * that other code uses. Awake caches each slider's texture and UISlider in static fields, hooks
 * one value-changed handler per slider, and fills the palette and list tables.
 * SettingObjectsForSlides must run before the handlers can paint anything, because it picks their
 * targets and decides whether the first slider paints children. SetPaletteForSlide swaps the
 * texture that all three sliders sample, and the helper methods convert colors between Color,
 * Color32 and byte arrays.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ColorManager : MonoBehaviour
{
    /// <summary>
    /// Chooses how the first slider applies its color: CHILDS paints the children and grandchildren
    /// of the base object, and OBJECT paints the base object itself.
    /// </summary>
    public enum COLORINGMETHODS
    {
        CHILDS,
        OBJECT
    }

    /// <summary>
    /// Counts the Down Arrow presses handled in Update; Awake resets it to 0.
    /// </summary>
    public int i;
    public Transform colorBar;
    public Transform colorBar2;
    public Transform colorBar3;
    /// <summary>
    /// The slider and texture fields are static so the static sampling methods and
    /// SetPaletteForSlide can reach them; they hold whatever the most recently awakened instance
    /// assigned.
    /// </summary>
    private static UISlider colorBarSlider;
    private static UISlider colorBarSlider2;
    private static UISlider colorBarSlider3;
    private static Texture2D colorTexture;
    private static Texture2D colorTexture2;
    private static Texture2D colorTexture3;
    /// <summary>
    /// Scratch coordinates reused by the SetColorFromSlide methods; each call overwrites them.
    /// </summary>
    private static Vector2 pixelUV;
    private static Vector2 pixelUV2;
    private static Vector2 pixelUV3;
    private IColoredPattern cp;
    private IColoredPattern cp2;
    /// <summary>
    /// Targets set by SettingObjectsForSlides; each handler checks its target for null before
    /// painting.
    /// </summary>
    public static GameObject currentBaseObject;
    public static GameObject currentSecondaryObject;
    public static GameObject currentTertiaryObject;
    public static ColorManager.COLORINGMETHODS currentMethod;
    /// <summary>
    /// Named colors filled once per process, because the Count check in Awake skips refilling on
    /// any later Awake.
    /// </summary>
    public static IDictionary<string, Color32> colorPalette = new Dictionary<string, Color32>();
    /// <summary>
    /// Filled in Awake from the palette values, so SetColorFromList indexes into the palette
    /// colors.
    /// </summary>
    public static List<Color32> colorList = new List<Color32>();
    /// <summary>
    /// Three colors that SetColorFromUIList picks between by threshold.
    /// </summary>
    public static List<Color32> UIColorList = new List<Color32>();
    /// <summary>
    /// RGB bytes of the last color each slider produced, written by that slider's handler through
    /// SetArrayFromColor; all three start as white.
    /// </summary>
    public static byte[] sliderColorByte1;
    public static byte[] sliderColorByte2;
    public static byte[] sliderColorByte3;

    private void Awake()
    {
        // Material slot 1 of each bar holds the palette texture the slider samples, so each bar's
        // renderer needs at least two materials or this indexing throws.
        ColorManager.colorTexture = (Texture2D)this.colorBar.gameObject.renderer.materials[1].mainTexture;
        ColorManager.colorBarSlider = this.colorBar.GetComponent<UISlider>();
        // Each slider gets its own handler, so moving one slider paints only its own target.
        ColorManager.colorBarSlider.AddValueChangedDelegate(new EZValueChangedDelegate(this.ChangingColorSlideValue));
        ColorManager.colorTexture2 = (Texture2D)this.colorBar2.gameObject.renderer.materials[1].mainTexture;
        ColorManager.colorBarSlider2 = this.colorBar2.GetComponent<UISlider>();
        ColorManager.colorBarSlider2.AddValueChangedDelegate(new EZValueChangedDelegate(this.ChangingColorSlideValue2));
        ColorManager.colorTexture3 = (Texture2D)this.colorBar3.gameObject.renderer.materials[1].mainTexture;
        ColorManager.colorBarSlider3 = this.colorBar3.GetComponent<UISlider>();
        ColorManager.colorBarSlider3.AddValueChangedDelegate(new EZValueChangedDelegate(this.ChangingColorSlideValue3));
        ColorManager.UIColorList.Add(new Color32(165, 218, 22, 255));
        ColorManager.UIColorList.Add(new Color32(255, 238, 44, 255));
        ColorManager.UIColorList.Add(new Color32(255, 62, 0, 255));
        this.i = 0;
        // colorPalette is static, so this guard keeps a second Awake from adding duplicate keys,
        // which Dictionary.Add would reject with an exception.
        if (ColorManager.colorPalette.Count < 1)
        {
            ColorManager.colorPalette.Add("AngelWhite", new Color32(255, 255, 255, 255));
            ColorManager.colorPalette.Add("DevilRed", new Color32(234, 11, 32, 255));
            ColorManager.colorPalette.Add("Orange", new Color32(255, 148, 60, 255));
            ColorManager.colorPalette.Add("LightBrown", new Color32(203, 165, 112, 255));
            ColorManager.colorPalette.Add("HamsterBrown", new Color32(158, 95, 35, 255));
            ColorManager.colorPalette.Add("Peach", new Color32(253, 187, 136, 255));
            ColorManager.colorPalette.Add("Beige", new Color32(255, 232, 207, 255));
            ColorManager.colorPalette.Add("Yellow", new Color32(255, 212, 4, 255));
            ColorManager.colorPalette.Add("LightYellow", new Color32(253, 253, 192, 255));
            ColorManager.colorPalette.Add("LimeGreen", new Color32(219, 247, 59, 255));
            ColorManager.colorPalette.Add("LightGreen", new Color32(223, 233, 180, 255));
            ColorManager.colorPalette.Add("LeafGreen", new Color32(155, 226, 101, 255));
            ColorManager.colorPalette.Add("Green", new Color32(151, 231, 55, 255));
            ColorManager.colorPalette.Add("DarkGreen", new Color32(42, 94, 4, 255));
            ColorManager.colorPalette.Add("Aquamarine", new Color32(51, 137, 120, 255));
            ColorManager.colorPalette.Add("Turquoise", new Color32(126, 214, 205, 255));
            ColorManager.colorPalette.Add("SkyBlue", new Color32(173, 222, 237, 255));
            ColorManager.colorPalette.Add("IntenseBlue", new Color32(79, 181, 255, 255));
            ColorManager.colorPalette.Add("SeaBlue", new Color32(79, 227, 255, 255));
            ColorManager.colorPalette.Add("DarkBlue", new Color32(16, 109, 178, 255));
            ColorManager.colorPalette.Add("Lilac", new Color32(206, 190, 227, 255));
            ColorManager.colorPalette.Add("Purple", new Color32(158, 86, 213, 255));
            ColorManager.colorPalette.Add("EggPlantPurple", new Color32(118, 2, 105, 255));
            ColorManager.colorPalette.Add("Fuchsia", new Color32(217, 88, 181, 255));
            ColorManager.colorPalette.Add("Pink", new Color32(236, 95, 105, 255));
            ColorManager.colorPalette.Add("LightPink", new Color32(255, 186, 206, 255));
            ColorManager.colorPalette.Add("White", new Color32(237, 243, 243, 255));
            ColorManager.colorPalette.Add("Grey", new Color32(79, 76, 88, 255));
            ColorManager.colorPalette.Add("Dark", new Color32(49, 8, 6, 255));
            ColorManager.colorPalette.Add("Black", new Color32(0, 0, 0, 255));
        }
        // Appends the palette values to colorList, adding to any entries already present.
        foreach (KeyValuePair<string, Color32> current in ColorManager.colorPalette)
        {
            ColorManager.colorList.Add(current.Value);
        }
        // The slider byte records start as white until a slider handler overwrites them.
        ColorManager.sliderColorByte1 = new byte[]
        {
            255,
            255,
            255
        };
        ColorManager.sliderColorByte2 = new byte[]
        {
            255,
            255,
            255
        };
        ColorManager.sliderColorByte3 = new byte[]
        {
            255,
            255,
            255
        };

        // Sample pattern used by Update: the base and secondary colors and the object and sprite
        // names are set here, while the tertiary sprite keeps the constructor default "Idle".
        this.cp2 = new ColoredPattern();
        this.cp2.BaseColor[0] = 200;
        this.cp2.BaseColor[1] = 60;
        this.cp2.BaseColor[2] = 128;
        this.cp2.BasePartObject = "CoatsSprite";
        this.cp2.BasePartSprite = "CoatBase2";
        this.cp2.SecondaryColor[0] = 244;
        this.cp2.SecondaryColor[1] = 244;
        this.cp2.SecondaryColor[2] = 128;
        this.cp2.SecondaryPartObject = "CoatsSprite2";
        this.cp2.SecondaryPartSprite = "CoatMedium2";
        this.cp2.TertiaryPartObject = "CoatsSprite3";
    }

    private void Update()
    {
        // On Down Arrow, switches every slider to the "Paleta3" palette. It then paints the base
        // object with colorList[4] and the secondary object with cp2's secondary bytes
        // 244,244,128, and applies cp2's three sprite names. ChangeObjectColor needs a non-null
        // object, so objects with these names must be active in the scene for GameObject.Find to
        // return them.
        if (Input.GetKeyDown(KeyCode.DownArrow))
        {
            ColorManager.SetPaletteForSlide("Paleta3", "Slider3");

            GameObject baseObject = GameObject.Find(cp2.BasePartObject);
            ChangeObjectColor(ColorManager.SetColorFromList(4), baseObject);

            GameObject secondaryObject = GameObject.Find(cp2.SecondaryPartObject);
            ChangeObjectColor(ColorManager.SetColorFromArray(cp2.SecondaryColor), secondaryObject);

            GameObject tertiaryObject = GameObject.Find(cp2.TertiaryPartObject);

            GameSpritesManager.ChangeObjectSprite(cp2.BasePartSprite, baseObject);
            GameSpritesManager.ChangeObjectSprite(cp2.SecondaryPartSprite, secondaryObject);
            GameSpritesManager.ChangeObjectSprite(cp2.TertiaryPartSprite, tertiaryObject);

            this.i++;
        }
    }

    /// <summary>
    /// Uses the float channels as they are, in Unity's 0..1 range, and forces alpha to 1.
    /// </summary>
    public static Color SetColorFromArray(float[] floatArray)
    {
        return new Color(floatArray[0], floatArray[1], floatArray[2], 1f);
    }

    /// <summary>
    /// Builds an opaque Color32 and returns it through Unity's implicit Color32-to-Color
    /// conversion, so byte 255 becomes 1.0 and 0 stays 0.
    /// </summary>
    public static Color SetColorFromArray(byte[] byteArray)
    {
        return new Color32(byteArray[0], byteArray[1], byteArray[2], 255);
    }

    /// <summary>
    /// Converts through Color32, which scales the 0..1 channels to bytes and drops alpha; Color(1,
    /// 0, 0) gives {255, 0, 0}. The result uses the same three-byte layout that
    /// SetColorFromArray(byte[]) reads.
    /// </summary>
    public static byte[] SetArrayFromColor(Color color)
    {
        Color32 color32 = color;
        return new byte[]
        {
            color32.r,
            color32.g,
            color32.b
        };
    }

    /// <summary>
    /// The array needs at least four entries, and the fourth is used as alpha.
    /// </summary>
    public static Color SetColorFromArrayWithAlpha(float[] floatArray)
    {
        return new Color(floatArray[0], floatArray[1], floatArray[2], floatArray[3]);
    }

    /// <summary>
    /// The index follows palette insertion order; index 4 is HamsterBrown on a first load.
    /// </summary>
    public static Color SetColorFromList(int index)
    {
        return ColorManager.colorList[index];
    }

    public static Color SetColorFromUIList(int val)
    {
        // Picks by threshold: above 70 gives index 0, 36 through 70 gives 1, and 35 or less gives
        // 2; for example, val 50 yields UIColorList[1].
        int index = (val <= 70) ? ((val <= 35) ? 2 : 1) : 0;
        return ColorManager.UIColorList[index];
    }

    /// <summary>
    /// Paints each direct child and each grandchild, but not the parent itself and nothing deeper
    /// than two levels.
    /// </summary>
    public static void ChangeChildsColor(Color changingColor, GameObject parentObject)
    {
        for (int i = 0; i < parentObject.transform.childCount; i++)
        {
            GameObject child = parentObject.transform.GetChild(i).gameObject;
            ColorManager.ChangeObjectColor(changingColor, child);
            if (child.transform.childCount > 0)
            {
                for (int j = 0; j < child.transform.childCount; j++)
                {
                    ColorManager.ChangeObjectColor(changingColor, child.transform.GetChild(j).gameObject);
                }
            }
        }
    }

    /// <summary>
    /// Tries tk2dSprite first, then tk2dAnimatedSprite, and falls back to the renderer's material
    /// color only when neither component is present.
    /// </summary>
    public static void ChangeObjectColor(Color changingColor, GameObject spriteObject)
    {
        if (spriteObject.GetComponent<tk2dSprite>() != null)
        {
            spriteObject.GetComponent<tk2dSprite>().color = changingColor;
        }
        else
        {
            if (spriteObject.GetComponent<tk2dAnimatedSprite>() != null)
            {
                spriteObject.GetComponent<tk2dAnimatedSprite>().color = changingColor;
            }
            else
            {
                spriteObject.renderer.material.color = changingColor;
            }
        }
    }

    /// <summary>
    /// Needs an array of at least three entries, in base, secondary and tertiary order; a null
    /// entry leaves that slider without a target.
    /// </summary>
    public static void SettingObjectsForSlides(GameObject[] spriteObjects, ColorManager.COLORINGMETHODS method)
    {
        ColorManager.currentBaseObject = spriteObjects[0];
        ColorManager.currentSecondaryObject = spriteObjects[1];
        ColorManager.currentTertiaryObject = spriteObjects[2];
        ColorManager.currentMethod = method;
    }

    /// <summary>
    /// slides sets how many sliders to refresh: 1 touches the first slider, 2 the first two, 3 or
    /// more all three, and 0 or less none. Each slider is moved to the opposite end (1, or 0 if it
    /// is already at 1) and then back, so the last assignment is a real change that restores the
    /// original value.
    /// </summary>
    public static void SetSlidesCenterColor(int slides)
    {
        float value;
        if (slides > 0)
        {
            value = ColorManager.colorBarSlider.Value;
            if (value != 1f)
            {
                ColorManager.colorBarSlider.Value = 1f;
            }
            else
            {
                ColorManager.colorBarSlider.Value = 0f;
            }
            ColorManager.colorBarSlider.Value = value;
        }
        if (slides > 1)
        {
            value = ColorManager.colorBarSlider2.Value;
            if (value != 1f)
            {
                ColorManager.colorBarSlider2.Value = 1f;
            }
            else
            {
                ColorManager.colorBarSlider2.Value = 0f;
            }
            ColorManager.colorBarSlider2.Value = value;
        }
        if (slides > 2)
        {
            value = ColorManager.colorBarSlider3.Value;
            if (value != 1f)
            {
                ColorManager.colorBarSlider3.Value = 1f;
            }
            else
            {
                ColorManager.colorBarSlider3.Value = 0f;
            }
            ColorManager.colorBarSlider3.Value = value;
        }
    }

    /// <summary>
    /// Points all three sliders at one palette texture loaded from Resources under
    /// Textures/GUI/Sprites/Palettes, and gives each slider's "SelectableObjectColorSprite" child
    /// the same sprite. The cached colorTexture fields are re-read from the materials so later
    /// sampling uses the new palette. Resources.Load returns null for a missing name, and the as
    /// cast also gives null for an asset that is not a texture.
    /// </summary>
    public static void SetPaletteForSlide(string paletteSprite, string sliderSprite)
    {
        GameSpritesManager.ChangeObjectSprite(sliderSprite, ColorManager.colorBarSlider.transform.FindChild("SelectableObjectColorSprite").gameObject);
        ColorManager.colorBarSlider.gameObject.renderer.materials[1].mainTexture = (Resources.Load("Textures/GUI/Sprites/Palettes/" + paletteSprite) as Texture2D);
        ColorManager.colorTexture = (Texture2D)ColorManager.colorBarSlider.gameObject.renderer.materials[1].mainTexture;

        GameSpritesManager.ChangeObjectSprite(sliderSprite, ColorManager.colorBarSlider2.transform.FindChild("SelectableObjectColorSprite").gameObject);
        ColorManager.colorBarSlider2.gameObject.renderer.materials[1].mainTexture = (Resources.Load("Textures/GUI/Sprites/Palettes/" + paletteSprite) as Texture2D);
        ColorManager.colorTexture2 = (Texture2D)ColorManager.colorBarSlider2.gameObject.renderer.materials[1].mainTexture;

        GameSpritesManager.ChangeObjectSprite(sliderSprite, ColorManager.colorBarSlider3.transform.FindChild("SelectableObjectColorSprite").gameObject);
        ColorManager.colorBarSlider3.gameObject.renderer.materials[1].mainTexture = (Resources.Load("Textures/GUI/Sprites/Palettes/" + paletteSprite) as Texture2D);
        ColorManager.colorTexture3 = (Texture2D)ColorManager.colorBarSlider3.gameObject.renderer.materials[1].mainTexture;
    }

    /// <summary>
    /// Samples the middle row of the palette texture at a column proportional to the slider value;
    /// with a 256-wide, 16-tall texture and Value 0.25 it reads pixel (64, 8). GetPixel needs a
    /// texture marked readable.
    /// </summary>
    public static Color SetColorFromSlide()
    {
        ColorManager.pixelUV.x = ColorManager.colorTexture.width * ColorManager.colorBarSlider.Value;
        ColorManager.pixelUV.y = ColorManager.colorTexture.height / 2f;
        return ColorManager.colorTexture.GetPixel((int)ColorManager.pixelUV.x, (int)ColorManager.pixelUV.y);
    }

    /// <summary>
    /// Same sampling as SetColorFromSlide, for the second slider and its texture.
    /// </summary>
    public static Color SetColorFromSlide2()
    {
        ColorManager.pixelUV2.x = ColorManager.colorTexture2.width * ColorManager.colorBarSlider2.Value;
        ColorManager.pixelUV2.y = ColorManager.colorTexture2.height / 2f;
        return ColorManager.colorTexture2.GetPixel((int)ColorManager.pixelUV2.x, (int)ColorManager.pixelUV2.y);
    }

    /// <summary>
    /// Same sampling as SetColorFromSlide, for the third slider and its texture.
    /// </summary>
    public static Color SetColorFromSlide3()
    {
        ColorManager.pixelUV3.x = ColorManager.colorTexture3.width * ColorManager.colorBarSlider3.Value;
        ColorManager.pixelUV3.y = ColorManager.colorTexture3.height / 2f;
        return ColorManager.colorTexture3.GetPixel((int)ColorManager.pixelUV3.x, (int)ColorManager.pixelUV3.y);
    }

    /// <summary>
    /// Records the sampled color as bytes even when no base object is set, then paints the base
    /// object or its children according to currentMethod.
    /// </summary>
    private void ChangingColorSlideValue(IUIObject obj)
    {
        Color color = ColorManager.SetColorFromSlide();
        ColorManager.sliderColorByte1 = ColorManager.SetArrayFromColor(color);

        if (ColorManager.currentBaseObject != null)
        {
            if (ColorManager.currentMethod == ColorManager.COLORINGMETHODS.CHILDS)
            {
                ColorManager.ChangeChildsColor(color, ColorManager.currentBaseObject);
            }
            else
            {
                ColorManager.ChangeObjectColor(color, ColorManager.currentBaseObject);
            }
        }
    }

    /// <summary>
    /// Records the second slider's bytes on every change, and paints the secondary object only when
    /// one is set.
    /// </summary>
    private void ChangingColorSlideValue2(IUIObject obj)
    {
        Color color = ColorManager.SetColorFromSlide2();
        ColorManager.sliderColorByte2 = ColorManager.SetArrayFromColor(color);

        if (ColorManager.currentSecondaryObject != null)
        {
            ColorManager.ChangeObjectColor(color, ColorManager.currentSecondaryObject);
        }
    }

    /// <summary>
    /// Unlike the other two handlers, samples and records bytes only when a tertiary object is set,
    /// so otherwise sliderColorByte3 keeps its previous value.
    /// </summary>
    private void ChangingColorSlideValue3(IUIObject obj)
    {
        if (ColorManager.currentTertiaryObject != null)
        {
            Color color = ColorManager.SetColorFromSlide3();
            ColorManager.sliderColorByte3 = ColorManager.SetArrayFromColor(color);
            ColorManager.ChangeObjectColor(color, ColorManager.currentTertiaryObject);
        }
    }
}
