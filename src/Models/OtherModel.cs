/*
 * A titled item whose Source and Type are plain strings.
 */
namespace DalriRa.Models
{
    public class OtherModel
    {
        public string Title { get; set; }

        public string Source { get; set; }

        public string Type { get; set; }
    }
}
