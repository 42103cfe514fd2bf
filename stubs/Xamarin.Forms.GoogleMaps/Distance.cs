// Stand-in of Xamarin.Forms.GoogleMaps, written for this app's headless host.
namespace Xamarin.Forms.GoogleMaps
{
    /// <summary>
    /// No miles members here, unlike the library's Distance.
    /// </summary>
    public struct Distance
    {
        public Distance(double meters)
        {
            Meters = meters;
        }

        public double Meters { get; }

        public double Kilometers => Meters / 1000;

        public static Distance FromMeters(double meters) => new Distance(meters);

        public static Distance FromKilometers(double kilometers) => new Distance(kilometers * 1000);
    }
}
