/*
 * One place to pin on the Xamarin.Forms.GoogleMaps map, with its text, position and icon data.
 */
using Xamarin.Forms.GoogleMaps;

namespace DalriRa.Models.NearMe
{
    public class PlaceModel
    {
        public string Address { get; set; }

        public string Description { get; set; }

        public Position Position { get; set; }

        public long IconNumber { get; set; }

        public string Tag { get; set; }
    }
}
