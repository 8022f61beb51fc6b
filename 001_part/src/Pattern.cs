/*
 * Stores a pattern's three part sprites, three part object names, a preview flag and three RGB
 * byte arrays as keyed values in the EntityComponent store. Each property reads and writes through
 * Get and Set using one of the static key strings. The constructors differ in which values come
 * from the caller, whether names alone, names plus colors, or another pattern's names, and fill
 * the rest with defaults.
 */
using Talvovik.EntitySystem;

public class Pattern : EntityComponent, IEntityComponent, IPattern
{
    /// <summary>
    /// Keys under which each property is stored; renaming a key changes where its value lives in
    /// the component store, so values stored under the old key would no longer be read.
    /// </summary>
    public static readonly string BASEPARTSPRITE = "BasePartSprite";

    public static readonly string SECONDARYPARTSPRITE = "SecondaryPartSprite";

    public static readonly string TERTIARYPARTSPRITE = "TertiaryPartSprite";

    public static readonly string BASEPARTOBJECT = "BasePartObject";

    public static readonly string SECONDARYPARTOBJECT = "SecondaryPartObject";

    public static readonly string TERTIARYPARTOBJECT = "TertiaryPartObject";

    public static readonly string HASPREVIEW = "HasPreview";

    public static readonly string BASECOLOR = "BaseColor";

    public static readonly string SECONDARYCOLOR = "SecondaryColor";

    public static readonly string TERTIARYCOLOR = "TertiaryColor";

    public string BasePartSprite
    {
        get
        {
            return base.Get<string>(Pattern.BASEPARTSPRITE);
        }
        set
        {
            base.Set<string>(Pattern.BASEPARTSPRITE, value);
        }
    }

    public string SecondaryPartSprite
    {
        get
        {
            return base.Get<string>(Pattern.SECONDARYPARTSPRITE);
        }
        set
        {
            base.Set<string>(Pattern.SECONDARYPARTSPRITE, value);
        }
    }

    public string TertiaryPartSprite
    {
        get
        {
            return base.Get<string>(Pattern.TERTIARYPARTSPRITE);
        }
        set
        {
            base.Set<string>(Pattern.TERTIARYPARTSPRITE, value);
        }
    }

    public string BasePartObject
    {
        get
        {
            return base.Get<string>(Pattern.BASEPARTOBJECT);
        }
        set
        {
            base.Set<string>(Pattern.BASEPARTOBJECT, value);
        }
    }

    public string SecondaryPartObject
    {
        get
        {
            return base.Get<string>(Pattern.SECONDARYPARTOBJECT);
        }
        set
        {
            base.Set<string>(Pattern.SECONDARYPARTOBJECT, value);
        }
    }

    public string TertiaryPartObject
    {
        get
        {
            return base.Get<string>(Pattern.TERTIARYPARTOBJECT);
        }
        set
        {
            base.Set<string>(Pattern.TERTIARYPARTOBJECT, value);
        }
    }

    /// <summary>
    /// Set to true by every constructor except the nine-argument one.
    /// </summary>
    public bool HasPreview
    {
        get
        {
            return base.Get<bool>(Pattern.HASPREVIEW);
        }
        set
        {
            base.Set<bool>(Pattern.HASPREVIEW, value);
        }
    }

    /// <summary>
    /// Each color is a three-byte RGB array, the layout ColorManager.SetColorFromArray(byte[])
    /// reads.
    /// </summary>
    public byte[] BaseColor
    {
        get
        {
            return base.Get<byte[]>(Pattern.BASECOLOR);
        }
        set
        {
            base.Set<byte[]>(Pattern.BASECOLOR, value);
        }
    }

    public byte[] SecondaryColor
    {
        get
        {
            return base.Get<byte[]>(Pattern.SECONDARYCOLOR);
        }
        set
        {
            base.Set<byte[]>(Pattern.SECONDARYCOLOR, value);
        }
    }

    public byte[] TertiaryColor
    {
        get
        {
            return base.Get<byte[]>(Pattern.TERTIARYCOLOR);
        }
        set
        {
            base.Set<byte[]>(Pattern.TERTIARYCOLOR, value);
        }
    }

    /// <summary>
    /// Defaults are "Idle" sprites, empty object names, preview on, and white for all three colors.
    /// </summary>
    public Pattern()
    {
        this.BasePartSprite = "Idle";
        this.SecondaryPartSprite = "Idle";
        this.TertiaryPartSprite = "Idle";
        this.BasePartObject = string.Empty;
        this.SecondaryPartObject = string.Empty;
        this.TertiaryPartObject = string.Empty;
        this.HasPreview = true;
        this.BaseColor = new byte[3];
        this.BaseColor[0] = 255;
        this.BaseColor[1] = 255;
        this.BaseColor[2] = 255;
        this.SecondaryColor = new byte[3];
        this.SecondaryColor[0] = 255;
        this.SecondaryColor[1] = 255;
        this.SecondaryColor[2] = 255;
        this.TertiaryColor = new byte[3];
        this.TertiaryColor[0] = 255;
        this.TertiaryColor[1] = 255;
        this.TertiaryColor[2] = 255;
    }

    /// <summary>
    /// Takes the sprite and object names from the caller, but always starts with preview on and
    /// white colors.
    /// </summary>
    public Pattern(string bpsprite, string spsprite, string tpsprite, string bpobject, string spobject, string tpobject)
    {
        this.BasePartSprite = bpsprite;
        this.SecondaryPartSprite = spsprite;
        this.TertiaryPartSprite = tpsprite;
        this.BasePartObject = bpobject;
        this.SecondaryPartObject = spobject;
        this.TertiaryPartObject = tpobject;
        this.HasPreview = true;
        this.BaseColor = new byte[3];
        this.BaseColor[0] = 255;
        this.BaseColor[1] = 255;
        this.BaseColor[2] = 255;
        this.SecondaryColor = new byte[3];
        this.SecondaryColor[0] = 255;
        this.SecondaryColor[1] = 255;
        this.SecondaryColor[2] = 255;
        this.TertiaryColor = new byte[3];
        this.TertiaryColor[0] = 255;
        this.TertiaryColor[1] = 255;
        this.TertiaryColor[2] = 255;
    }

    /// <summary>
    /// Assigns the given color arrays without checking their length, and leaves HasPreview
    /// unassigned.
    /// </summary>
    public Pattern(byte[] bcolor, byte[] scolor, byte[] tcolor, string bpsprite, string spsprite, string tpsprite, string bpobject, string spobject, string tpobject)
    {
        this.BasePartSprite = bpsprite;
        this.SecondaryPartSprite = spsprite;
        this.TertiaryPartSprite = tpsprite;
        this.BasePartObject = bpobject;
        this.SecondaryPartObject = spobject;
        this.TertiaryPartObject = tpobject;
        this.BaseColor = bcolor;
        this.SecondaryColor = scolor;
        this.TertiaryColor = tcolor;
    }

    /// <summary>
    /// Copies only the sprite and object names from the source; HasPreview becomes true and every
    /// color becomes white whatever the source holds.
    /// </summary>
    public Pattern(IPattern copy)
    {
        this.BasePartSprite = copy.BasePartSprite;
        this.SecondaryPartSprite = copy.SecondaryPartSprite;
        this.TertiaryPartSprite = copy.TertiaryPartSprite;
        this.BasePartObject = copy.BasePartObject;
        this.SecondaryPartObject = copy.SecondaryPartObject;
        this.TertiaryPartObject = copy.TertiaryPartObject;
        this.HasPreview = true;
        this.BaseColor = new byte[3];
        this.BaseColor[0] = 255;
        this.BaseColor[1] = 255;
        this.BaseColor[2] = 255;
        this.SecondaryColor = new byte[3];
        this.SecondaryColor[0] = 255;
        this.SecondaryColor[1] = 255;
        this.SecondaryColor[2] = 255;
        this.TertiaryColor = new byte[3];
        this.TertiaryColor[0] = 255;
        this.TertiaryColor[1] = 255;
        this.TertiaryColor[2] = 255;
    }
}
