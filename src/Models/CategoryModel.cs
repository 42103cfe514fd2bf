/*
 * A category with its city, colour, image and product and child counts. ChildCategories nests
 * further CategoryModel objects, so one root can carry a whole tree; it starts null.
 */
using System.Collections.Generic;

namespace DalriRa.Models
{
    public class CategoryModel
    {
        public int Id { get; set; }

        public int ParentId { get; set; }

        public string Name { get; set; }

        public string Color { get; set; }

        public string ImageUrl { get; set; }

        public int CityId { get; set; }

        public string CityName { get; set; }

        public int ProductCount { get; set; }

        public int ChildCategoryCount { get; set; }

        public List<CategoryModel> ChildCategories { get; set; }
    }
}
