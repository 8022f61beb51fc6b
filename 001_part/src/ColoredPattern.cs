/*
 * Extends Pattern with constructors that combine part and sprite names with three RGB byte arrays;
 * each constructor chains to a Pattern constructor and then sets or overrides the colors.
 */
using UnityEngine;

public class ColoredPattern : Pattern, IColoredPattern, IPattern
{
    public ColoredPattern() : base("Idle", "Idle", "Idle", string.Empty, string.Empty, string.Empty)
    {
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

    public ColoredPattern(byte[] bcolor, byte[] scolor, byte[] tcolor, string bpsprite, string spsprite, string tpsprite, string bpobject, string spobject, string tpobject) : base(bcolor, scolor, tcolor, bpsprite, spsprite, tpsprite, bpobject, spobject, tpobject)
    {
    }

    public ColoredPattern(IPattern p) : base(p)
    {
    }

    /// <summary>
    /// The base copy constructor sets all colors to white, and these assignments then replace them
    /// with the given arrays.
    /// </summary>
    public ColoredPattern(byte[] bcolor, byte[] scolor, byte[] tcolor, IPattern p) : base(p)
    {
        this.BaseColor = bcolor;
        this.SecondaryColor = scolor;
        this.TertiaryColor = tcolor;
    }

    /// <summary>
    /// The base constructor copies the names and resets the colors to white; the colors are then
    /// taken from the source pattern.
    /// </summary>
    public ColoredPattern(IColoredPattern copy) : base(copy)
    {
        this.BaseColor = copy.BaseColor;
        this.SecondaryColor = copy.SecondaryColor;
        this.TertiaryColor = copy.TertiaryColor;
    }
}
