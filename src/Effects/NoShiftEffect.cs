using Xamarin.Forms;

namespace DalriRa.Effects
{
    /// <summary>
    /// Keeps the bottom tabs from shifting; the platform project implements it.
    /// </summary>
    public class NoShiftEffect : RoutingEffect
    {
        public NoShiftEffect() : base("DalriRa.NoShiftEffect")
        {
        }
    }
}
