/*
 * A product summary: a long Id, display texts, an image address and a decimal Price.
 */
namespace DalriRa.Models
{
    public class ProductModel
    {
        public long Id { get; set; }

        public string Name { get; set; }

        public string Header { get; set; }

        public string ImageUrl { get; set; }

        public decimal Price { get; set; }
    }
}
