using Talvovik.EntitySystem;

/// <summary>
/// The sprites and part objects of an item's three parts, their RGB colours and whether the item
/// has a fitting-room preview.
/// </summary>
public interface IPattern : IEntityComponent
{
    string BasePartSprite { get; set; }
    string SecondaryPartSprite { get; set; }
    string TertiaryPartSprite { get; set; }
    string BasePartObject { get; set; }
    string SecondaryPartObject { get; set; }
    string TertiaryPartObject { get; set; }
    bool HasPreview { get; set; }
    byte[] BaseColor { get; set; }
    byte[] SecondaryColor { get; set; }
    byte[] TertiaryColor { get; set; }
}

/// <summary>
/// A pattern coloured by the player.
/// </summary>
public interface IColoredPattern : IPattern
{
}
