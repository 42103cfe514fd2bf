/*
 * A city whose Id is held as a string, and its name.
 */
namespace DalriRa.Models
{
    public class CityModel
    {
        public string Id { get; set; }

        public string Name { get; set; }
    }
}
