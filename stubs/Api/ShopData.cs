// Stand-in of the shop's REST server: the shape of its seed (data.json) and of the state it keeps in memory.
namespace DalriRa.Api
{
    public class ShopData
    {
        public DiscountCode Discount { get; set; }
        public Dictionary<int, string> MapCategories { get; set; }
        public List<City> Cities { get; set; }
        public List<Category> Categories { get; set; }
        public List<Product> Products { get; set; }
        public List<Customer> Customers { get; set; }

        public class DiscountCode
        {
            public string Code { get; set; }
            public decimal Percent { get; set; }
        }

        public class City
        {
            public int Id { get; set; }
            public string Name { get; set; }
            public string PlateCode { get; set; }
        }

        public class Category
        {
            public int Id { get; set; }
            public int ParentId { get; set; }
            public int CityId { get; set; }
            public string Name { get; set; }
            public string ColorCode { get; set; }
        }

        public class Product
        {
            public long Id { get; set; }
            public int CategoryId { get; set; }
            public int MapCategoryId { get; set; }
            public double Latitude { get; set; }
            public double Longitude { get; set; }
            public bool EnableShipping { get; set; }
            public string Name { get; set; }
            public string Header { get; set; }
            public string ShortDescription { get; set; }
            public string DealText { get; set; }
            public string Requirements { get; set; }
            public string PlaceInfo { get; set; }
            public string CallCenterNo { get; set; }
            public string CallNowNumber { get; set; }
            public string RedirectUrl { get; set; }
            public string StartDate { get; set; } = "01.06.2025";
            public string EndDate { get; set; } = "31.12.2030";
            public string ExpireDate { get; set; } = "31.03.2031";
            public List<string> ImageUrls { get; set; }
            public List<Variant> Variants { get; set; }
        }

        public class Variant
        {
            public long Id { get; set; }
            public string Name { get; set; }
            public string DealText { get; set; }
            public decimal Price { get; set; }
            public decimal OldPrice { get; set; }
            public long Stock { get; set; }
            public long OrderCount { get; set; }
        }

        public class Customer
        {
            public int Id { get; set; }
            public Guid Guid { get; set; }
            public string FirstName { get; set; }
            public string LastName { get; set; }
            public string Email { get; set; }
            public string Password { get; set; }
            public string FacebookToken { get; set; }
            public string Gender { get; set; }
            public string Birthdate { get; set; }
            public string City { get; set; }
            public string Education { get; set; }
            public string PhoneNumber { get; set; }
            public bool WantMail { get; set; }
            public decimal RewardPoints { get; set; }
            public List<Order> Orders { get; set; } = new();
            public List<CartItem> Cart { get; set; } = new();
            public string DiscountCode { get; set; }
            public bool UseRewardPoints { get; set; }
        }

        public class Order
        {
            public long OrderId { get; set; }
            public long VariantId { get; set; }
            public int Quantity { get; set; }
            public string CreatedOn { get; set; }
            public List<Coupon> Coupons { get; set; }
        }

        public class Coupon
        {
            public string Code { get; set; }
            public int Status { get; set; }
            public string ExpireDate { get; set; }
        }

        public class CartItem
        {
            public long Id { get; set; }
            public long VariantId { get; set; }
            public int Quantity { get; set; }
            public DateTimeOffset Created { get; set; }
            public DateTimeOffset Updated { get; set; }
        }
    }
}
