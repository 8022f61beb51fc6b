/*
 * Holds display data for one step: a button name, back and front image names, and an arrow's X and
 * Y position and rotation. Each value is stored in the EntityComponent store under its static key.
 * The parameterless constructor chains to the full one with empty strings and zeros.
 */
using Talvovik.EntitySystem;

public class StepInfo : EntityComponent, IEntityComponent, IStepInfo
{
    /// <summary>
    /// Key strings the properties pass to Get and Set to find each value in the store.
    /// </summary>
    public static readonly string BUTTONNAME = "ButtonName";

    public static readonly string BACKIMAGE = "BackImage";

    public static readonly string FRONTIMAGE = "FrontImage";

    public static readonly string ARROWPOSITIONX = "ArrowPositionX";

    public static readonly string ARROWPOSITIONY = "ArrowPositionY";

    public static readonly string ARROWROTATION = "ArrowRotation";

    public string ButtonName
    {
        get
        {
            return base.Get<string>(StepInfo.BUTTONNAME);
        }
        set
        {
            base.Set<string>(StepInfo.BUTTONNAME, value);
        }
    }

    public string BackImage
    {
        get
        {
            return base.Get<string>(StepInfo.BACKIMAGE);
        }
        set
        {
            base.Set<string>(StepInfo.BACKIMAGE, value);
        }
    }

    public string FrontImage
    {
        get
        {
            return base.Get<string>(StepInfo.FRONTIMAGE);
        }
        set
        {
            base.Set<string>(StepInfo.FRONTIMAGE, value);
        }
    }

    /// <summary>
    /// The arrow values are stored as doubles, so each one is read back with Get&lt;double&gt;
    /// under its own key.
    /// </summary>
    public double ArrowPositionX
    {
        get
        {
            return base.Get<double>(StepInfo.ARROWPOSITIONX);
        }
        set
        {
            base.Set<double>(StepInfo.ARROWPOSITIONX, value);
        }
    }

    public double ArrowPositionY
    {
        get
        {
            return base.Get<double>(StepInfo.ARROWPOSITIONY);
        }
        set
        {
            base.Set<double>(StepInfo.ARROWPOSITIONY, value);
        }
    }

    public double ArrowRotation
    {
        get
        {
            return base.Get<double>(StepInfo.ARROWROTATION);
        }
        set
        {
            base.Set<double>(StepInfo.ARROWROTATION, value);
        }
    }

    public StepInfo() : this(string.Empty, string.Empty, string.Empty, 0.0, 0.0, 0.0)
    {
    }

    /// <summary>
    /// Assigns every property, so each key has a value in the store once construction finishes.
    /// </summary>
    public StepInfo(string buttonName, string backImage, string frontImage, double arrowX, double arrowY, double arrowRotation)
    {
        this.ButtonName = buttonName;
        this.BackImage = backImage;
        this.FrontImage = frontImage;
        this.ArrowPositionX = arrowX;
        this.ArrowPositionY = arrowY;
        this.ArrowRotation = arrowRotation;
    }
}
