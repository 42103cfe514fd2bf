using Xamarin.Forms;

namespace DalriRa.Effects
{
    /// <summary>
    /// Colours the unselected tabs; the platform project implements it.
    /// </summary>
    public class UnselectedTabColorEffect : RoutingEffect
    {
        public UnselectedTabColorEffect() : base("DalriRa.UnselectedTabColorEffect")
        {
        }
    }
}
