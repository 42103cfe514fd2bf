// Stand-in of Sharpnado.Presentation.Forms, written for this app's headless host.
namespace Sharpnado.Presentation.Forms.CustomViews
{
    public interface IAnimatableReveal
    {
        bool Animate { get; set; }
    }
}
