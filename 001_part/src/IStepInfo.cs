using Talvovik.EntitySystem;

/// <summary>
/// A tutorial step: the button it points at, its images and the arrow's position and rotation.
/// </summary>
public interface IStepInfo : IEntityComponent
{
    string ButtonName { get; set; }
    string BackImage { get; set; }
    string FrontImage { get; set; }
    double ArrowPositionX { get; set; }
    double ArrowPositionY { get; set; }
    double ArrowRotation { get; set; }
}
