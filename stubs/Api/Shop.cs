// Stand-in of the shop's REST server: the in-memory shop (customers, sign-in tokens, catalogue, carts) and its answers.
using System.Globalization;
using System.Security.Cryptography;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.RegularExpressions;
using static DalriRa.Api.ShopData;

namespace DalriRa.Api
{
    public class Shop
    {
        static readonly JsonSerializerOptions Out = new() { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
        static readonly Dictionary<int, string> CouponStatusNames = new()
        {
            [1] = "Aktif", [2] = "Kullanıldı", [3] = "Tamamlandı", [0] = "İptal", [-1] = "Süresi Doldu"
        };
        static readonly string[] NewsFields = { "IstanbulNews", "AnkaraNews", "IzmirNews", "BursaNews", "AdanaNews", "AntalyaNews", "TatilNews", "UrunNews" };

        readonly ShopData data;
        readonly Dictionary<string, Customer> tokens = new();
        long nextCartItemId = 1;

        Shop(ShopData data)
        {
            this.data = data;
        }

        /// <summary>A fresh shop, seeded from the data.json embedded in this assembly.</summary>
        public static Shop Load()
        {
            using var stream = typeof(Shop).Assembly.GetManifestResourceStream("data.json");
            return new Shop(JsonSerializer.Deserialize<ShopData>(stream, new JsonSerializerOptions
            {
                PropertyNamingPolicy = JsonNamingPolicy.SnakeCaseLower,
                ReadCommentHandling = JsonCommentHandling.Skip
            }));
        }

        public static IResult Json(object body, int status = 200) => Results.Json(body, Out, "application/json; charset=utf-8", status);

        public static IResult Refuse(int status, string message) => Json(new { errors = new { token = new[] { message } } }, status);

        #region Customers

        public Customer FromBearer(string header)
        {
            if (header == null || !header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase))
                return null;
            return tokens.GetValueOrDefault(header.Substring(7).Trim());
        }

        public IResult Login(IFormCollection f)
        {
            var customer = ByEmail(f["email"]);
            if (customer == null || customer.Password != f["password"].ToString())
                return Refuse(200, "E-posta adresi veya şifre hatalı.");
            return SignIn(customer);
        }

        public IResult FacebookLogin(IFormCollection f)
        {
            string token = f["facebookToken"];
            if (string.IsNullOrWhiteSpace(token))
                return Refuse(400, "Facebook ile giriş yapılamadı.");
            var customer = data.Customers.FirstOrDefault(c => c.FacebookToken == token)
                ?? Add(new Customer { FirstName = "Facebook", LastName = "Kullanıcısı", Email = "", FacebookToken = token });
            return SignIn(customer);
        }

        public IResult Register(IFormCollection f)
        {
            string email = f["MailAddress"].ToString().Trim(), password = f["Password"], plate = f["CityPath"];
            if (!email.Contains('@') || string.IsNullOrEmpty(password))
                return Refuse(400, "E-posta adresi ve şifre zorunludur.");
            if (ByEmail(email) != null)
                return Refuse(409, "Bu e-posta adresiyle kayıtlı bir üyelik var.");
            return SignIn(Add(new Customer
            {
                FirstName = f["FirstName"],
                LastName = f["LastName"],
                Gender = f["Gender"],
                Email = email,
                Password = password,
                PhoneNumber = f["PhoneNumber"],
                City = data.Cities.FirstOrDefault(c => c.Id == Int(plate, -1))?.Name ?? plate,
                WantMail = NewsFields.Any(n => bool.TryParse(f[n], out var on) && on)
            }));
        }

        public IResult ForgotPassword(IFormCollection f) => ByEmail(f["email"]) == null
            ? Refuse(404, "Bu e-posta adresiyle kayıtlı üye bulunamadı.")
            : Json(new { success = true, message = "Şifre hatırlatma e-postası gönderildi." });

        public IResult ChangePassword(Customer customer, IFormCollection f)
        {
            string password = f["newPassword"];
            if (string.IsNullOrWhiteSpace(password))
                return Refuse(400, "Yeni şifre boş olamaz.");
            customer.Password = password;
            return Json(new { success = true, message = "Şifreniz değiştirildi." });
        }

        public IResult Profile(Customer c) => Json(new
        {
            customers = new[]
            {
                new
                {
                    id = c.Id, first_name = c.FirstName, last_name = c.LastName, birthdate = c.Birthdate, email = c.Email,
                    password = (string)null, gender = c.Gender, city = c.City, town = (string)null, district = (string)null,
                    education = c.Education, phone_number = c.PhoneNumber, want_mail = c.WantMail
                }
            }
        });

        public IResult Orders(Customer c) => Json(new
        {
            customer_orders = c.Orders.Select(o =>
            {
                var (p, v) = FindVariant(o.VariantId);
                return new
                {
                    order_coupons = o.Coupons.Select(k => new { CouponCode = k.Code, CouponStatusId = k.Status, CouponStatusName = CouponStatusNames[k.Status], expire_date = k.ExpireDate }),
                    order_id = o.OrderId, order_product_id = o.OrderId, customer_id = c.Id, product_variant_id = v.Id,
                    product_variant = VariantJson(p, v), product = ProductJson(p), product_id = p.Id, attributes_xml = (string)null,
                    customer_entered_price = 0, quantity = o.Quantity, created_on_utc = o.CreatedOn, updated_on_utc = o.CreatedOn
                };
            })
        });

        Customer ByEmail(string email) => string.IsNullOrWhiteSpace(email) ? null
            : data.Customers.FirstOrDefault(c => string.Equals(c.Email, email.Trim(), StringComparison.OrdinalIgnoreCase));

        Customer Add(Customer customer)
        {
            customer.Id = data.Customers.Max(c => c.Id) + 1;
            customer.Guid = Guid.NewGuid();
            data.Customers.Add(customer);
            return customer;
        }

        IResult SignIn(Customer customer)
        {
            var token = Convert.ToHexString(RandomNumberGenerator.GetBytes(24)).ToLowerInvariant();
            tokens[token] = customer;
            return Json(new
            {
                authtoken = token,
                cust_guid = customer.Guid,
                expire_time_ticks = DateTime.UtcNow.AddDays(30).Ticks,
                errors = new { token = Array.Empty<string>() }
            });
        }

        #endregion

        #region Catalogue

        public IResult Navigations() => Json(new
        {
            navigations = data.Cities.Select(city => new
            {
                categories = data.Categories.Where(k => k.ParentId == 0 && k.CityId == city.Id).Select(k => CategoryJson(k, city, k.ColorCode)),
                city_name = city.Name,
                cityId = city.Id,
                plate_code = city.PlateCode
            })
        });

        public IResult ProductDetail(long id) => Json(new { products = data.Products.Where(p => p.Id == id).Select(ProductJson) });

        /// <summary>start is the 1-based page, count its size; fields keeps only the listed keys.</summary>
        public IResult CategoryProducts(int id, IQueryCollection q)
        {
            int start = Math.Max(1, Int(q["start"], 1)), count = Int(q["count"], 10);
            var found = data.Categories.Any(k => k.Id == id) ? ProductsUnder(id) : Enumerable.Empty<Product>();
            return Json(new { products = found.Skip((start - 1) * count).Take(count).Select(p => Fields(ProductJson(p), q["fields"])) });
        }

        /// <summary>storeIds: city ids (0 or none: every city); pageIndex is 0-based.</summary>
        public IResult Search(IFormCollection f)
        {
            var term = Fold(f["searchTerm"]);
            var cities = Ints(f["storeIds"]).Where(i => i > 0).ToList();
            int page = Math.Max(0, Int(f["pageIndex"], 0)), size = Int(f["pageSize"], 10);
            var found = term.Length == 0 ? Enumerable.Empty<Product>()
                : data.Products.Where(p => Fold(p.Name).Contains(term) && (cities.Count == 0 || cities.Contains(CityOf(p.CategoryId))));
            return Json(new { products = found.Skip(page * size).Take(size).Select(p => Fields(ProductJson(p), f["fields"])) });
        }

        /// <summary>Deals within distance km of the point, nearest first, in the map categories, price range and query given.</summary>
        public IResult SearchMap(IFormCollection f)
        {
            double lat = Num(f["latitude"], double.NaN), lon = Num(f["longitude"], double.NaN);
            if (double.IsNaN(lat) || double.IsNaN(lon))
                return Refuse(400, "Konum bilgisi eksik.");
            double distance = Num(f["distance"], 3), min = Num(f["minPrice"], 0), max = Num(f["maxPrice"], double.MaxValue);
            var categories = Ints(f["categoryIds"]).ToList();
            var term = Fold(f["query"]);
            var found = data.Products
                .Select(p => (p, km: Km(lat, lon, p.Latitude, p.Longitude), price: p.Variants[0].Price))
                .Where(x => x.km <= distance && (categories.Count == 0 || categories.Contains(x.p.MapCategoryId))
                    && (double)x.price >= min && (double)x.price <= max && Fold(x.p.Name).Contains(term))
                .OrderBy(x => x.km);
            return Json(new
            {
                map_products = found.Select(x => new
                {
                    id = x.p.Id,
                    crm_categoryId = x.p.MapCategoryId,
                    product_name = x.p.Name,
                    crm_category_name = data.MapCategories.GetValueOrDefault(x.p.MapCategoryId),
                    distance = Math.Round(x.km, 2),
                    price = x.price,
                    parent_crm_categoryId = x.p.CategoryId.ToString(Inv),
                    parent_crm_category_name = data.Categories.First(k => k.Id == x.p.CategoryId).Name,
                    url = Url(x.p),
                    latitude = x.p.Latitude.ToString(Inv),
                    longitude = x.p.Longitude.ToString(Inv),
                    image_url = x.p.ImageUrls.FirstOrDefault(),
                    icon_path = $"https://picsum.photos/seed/dalrira-pin-{x.p.MapCategoryId}/48/48"
                }),
                Latitude = lat,
                Longitude = lon
            });
        }

        object CategoryJson(Category k, City city, string color)
        {
            var children = data.Categories.Where(x => x.ParentId == k.Id).ToList();
            return new
            {
                color_code = color,
                id = k.Id,
                name = k.Name,
                se_name = Slug(k.Name),
                parent_id = k.ParentId,
                is_root_city_category = k.Name == city.Name,
                has_child_category = children.Count > 0,
                product_count = ProductsUnder(k.Id).Count(),
                icon_path = $"https://picsum.photos/seed/dalrira-cat-{k.Id}/64/64",
                related_city_category_id = 0,
                child_categories = children.Select(x => CategoryJson(x, city, color))
            };
        }

        /// <summary>A deal as the DTOs read it; its price is that of its first variant, the one its header quotes.</summary>
        Dictionary<string, object> ProductJson(Product p)
        {
            long orders = p.Variants.Sum(v => v.OrderCount);
            return new()
            {
                ["id"] = p.Id,
                ["deal_type"] = 1,
                ["name"] = p.Name,
                ["deal_text"] = p.DealText,
                ["header"] = p.Header,
                ["long_description"] = $"{p.Header}\r\n{p.ShortDescription}",
                ["short_description"] = p.ShortDescription,
                ["requirements"] = p.Requirements,
                ["price"] = p.Variants[0].Price,
                ["stock"] = p.Variants.Sum(v => v.Stock),
                ["order_count"] = orders,
                ["order_count_message"] = $"{orders} adet satıldı",
                ["discount"] = p.Variants.Max(Off),
                ["start_date"] = p.StartDate,
                ["end_date"] = p.EndDate,
                ["expire_date"] = p.ExpireDate,
                ["status"] = "Aktif",
                ["url"] = Url(p),
                ["latitude"] = p.Latitude.ToString(Inv),
                ["longitude"] = p.Longitude.ToString(Inv),
                ["place_info"] = p.PlaceInfo,
                ["is_call_center"] = !string.IsNullOrEmpty(p.CallCenterNo),
                ["call_center_no"] = p.CallCenterNo,
                ["is_call_now"] = !string.IsNullOrEmpty(p.CallNowNumber),
                ["call_now_number"] = p.CallNowNumber,
                ["is_redirect_url"] = !string.IsNullOrEmpty(p.RedirectUrl),
                ["rediretct_url"] = p.RedirectUrl,
                ["total_order_quantity"] = orders,
                ["image_urls"] = p.ImageUrls,
                ["product_variants"] = p.Variants.Select(v => VariantJson(p, v)),
                ["manufacturer_id"] = 0
            };
        }

        static object VariantJson(Product p, Variant v) => new
        {
            id = v.Id,
            name = v.Name,
            deal_text = v.DealText,
            short_description = $"{Money(v.OldPrice)} yerine {Money(v.Price)}",
            price = v.Price,
            old_price = v.OldPrice,
            discount = Off(v),
            stock = v.Stock,
            start_date = p.StartDate,
            end_date = p.EndDate,
            expire_date = p.ExpireDate,
            status = "Aktif",
            allowed_quantities = (string)null,
            enable_shipping = p.EnableShipping,
            order_count = v.OrderCount
        };

        IEnumerable<int> Subtree(int id) => data.Categories.Where(k => k.ParentId == id).SelectMany(k => Subtree(k.Id)).Prepend(id);

        IEnumerable<Product> ProductsUnder(int id)
        {
            var ids = Subtree(id).ToHashSet();
            return data.Products.Where(p => ids.Contains(p.CategoryId));
        }

        int CityOf(int categoryId)
        {
            var k = data.Categories.First(x => x.Id == categoryId);
            return k.ParentId == 0 ? k.CityId : CityOf(k.ParentId);
        }

        (Product p, Variant v) FindVariant(long id)
        {
            foreach (var p in data.Products)
                foreach (var v in p.Variants)
                    if (v.Id == id)
                        return (p, v);
            return (null, null);
        }

        #endregion

        #region Cart

        /// <summary>The customer's cart with every total worked out anew; message goes in the discount box.</summary>
        public IResult Cart(Customer c, string message = null)
        {
            var lines = c.Cart.Select(i => (item: i, pv: FindVariant(i.VariantId))).ToList();
            decimal sub = lines.Sum(x => x.item.Quantity * x.pv.v.Price);
            decimal discount = c.DiscountCode == null ? 0 : Math.Round(sub * data.Discount.Percent / 100, 2);
            decimal redeemed = c.UseRewardPoints ? Math.Min(c.RewardPoints, sub - discount) : 0;
            return Json(new
            {
                shopping_cart = new
                {
                    customer_has_rewardpoints = c.RewardPoints > 0,
                    user_rewardpoints_duringcheckout = c.UseRewardPoints,
                    customer_rewardpoints_total = c.RewardPoints,
                    shopping_cart_items = lines.Select(x => new
                    {
                        id = x.item.Id, customer_id = c.Id, product_variant_id = x.pv.v.Id, product_variant = VariantJson(x.pv.p, x.pv.v),
                        product = ProductJson(x.pv.p), product_id = x.pv.p.Id, attributes_xml = (string)null, customer_entered_price = 0,
                        quantity = x.item.Quantity, created_on_utc = x.item.Created, updated_on_utc = x.item.Updated
                    }),
                    shopping_cart_warnings = Array.Empty<string>(),
                    order_totals = new
                    {
                        sub_total = Money(sub),
                        sub_total_discount = Money(discount),
                        redeemed_rewardpoint_amount = Money(redeemed),
                        order_total_discount = Money(0),
                        order_total = Money(sub - discount - redeemed),
                        require_shipping = lines.Any(x => x.pv.p.EnableShipping),
                        allow_remove_subtotal_discount = discount > 0,
                        allow_remove_ordertotal_discount = false
                    },
                    discount_box_model = new
                    {
                        discount_message = message,
                        discount_currentcode = c.DiscountCode,
                        discount_isapplied = c.DiscountCode != null
                    }
                }
            });
        }

        public IResult AddToCart(Customer c, long variantId, int count)
        {
            if (FindVariant(variantId).v == null)
                return Refuse(404, "Ürün bulunamadı.");
            if (count < 1)
                return Refuse(400, "Adet en az 1 olmalıdır.");
            var item = c.Cart.FirstOrDefault(i => i.VariantId == variantId);
            if (item == null)
                c.Cart.Add(item = new CartItem { Id = nextCartItemId++, VariantId = variantId, Created = DateTimeOffset.UtcNow });
            item.Quantity += count;
            item.Updated = DateTimeOffset.UtcNow;
            return Cart(c);
        }

        /// <summary>Sets the quantity of the variant in the cart; 0 or less takes it out.</summary>
        public IResult UpdateCart(Customer c, long variantId, int count)
        {
            var item = c.Cart.FirstOrDefault(i => i.VariantId == variantId);
            if (item == null)
                return Refuse(404, "Ürün sepetinizde yok.");
            if (count < 1)
                c.Cart.Remove(item);
            else
            {
                item.Quantity = count;
                item.Updated = DateTimeOffset.UtcNow;
            }
            return Cart(c);
        }

        public IResult DeleteFromCart(Customer c, long cartItemId) => c.Cart.RemoveAll(i => i.Id == cartItemId) == 0
            ? Refuse(404, "Ürün sepetinizde yok.")
            : Cart(c);

        public IResult ApplyDiscount(Customer c, string code)
        {
            if (!string.Equals(code?.Trim(), data.Discount.Code, StringComparison.OrdinalIgnoreCase))
                return Cart(c, "Girdiğiniz indirim kodu geçersiz.");
            c.DiscountCode = data.Discount.Code;
            return Cart(c, "İndirim kodu uygulandı.");
        }

        public IResult RemoveDiscount(Customer c, string code)
        {
            if (c.DiscountCode == null || !string.Equals(code?.Trim(), c.DiscountCode, StringComparison.OrdinalIgnoreCase))
                return Cart(c, "Bu indirim kodu sepetinize uygulanmamış.");
            c.DiscountCode = null;
            return Cart(c, "İndirim kodu kaldırıldı.");
        }

        public IResult SetRewardPoints(Customer c, string flag)
        {
            if (!bool.TryParse(flag, out var on))
                return Refuse(400, "Geçersiz değer.");
            c.UseRewardPoints = on;
            return Cart(c);
        }

        #endregion

        #region Helpers

        /// <summary>Lower case the Turkish way (I to ı, İ to i), for matching names whatever their case.</summary>
        static string Fold(string s) => (s ?? "").Trim().Replace('I', 'ı').Replace('İ', 'i').ToLowerInvariant();

        static string Slug(string s)
        {
            var ascii = new string(Fold(s).Replace("'", "").Select(ch => "çğıöşü".IndexOf(ch) is var i && i >= 0 ? "cgiosu"[i] : char.IsLetterOrDigit(ch) ? ch : '-').ToArray());
            return Regex.Replace(ascii, "-+", "-").Trim('-');
        }

        static string Url(Product p) => $"https://www.dalrira.example/firsat/{Slug(p.Name)}-{p.Id}";

        static long Off(Variant v) => v.OldPrice > v.Price ? (long)Math.Round((v.OldPrice - v.Price) * 100 / v.OldPrice) : 0;

        /// <summary>Turkish money text, e.g. 1.234,50 TL.</summary>
        static string Money(decimal d) => d.ToString("#,0.00", Inv).Replace(',', ' ').Replace('.', ',').Replace(' ', '.') + " TL";

        static int Int(string s, int fallback) => int.TryParse(s, NumberStyles.Integer, Inv, out var i) ? i : fallback;

        static IEnumerable<int> Ints(string s) => (s ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries).Select(x => Int(x, 0));

        static double Num(string s, double fallback) => double.TryParse(s?.Replace(',', '.'), NumberStyles.Float, Inv, out var d) ? d : fallback;

        static Dictionary<string, object> Fields(Dictionary<string, object> all, string fields)
        {
            if (string.IsNullOrWhiteSpace(fields))
                return all;
            var keep = fields.Split(',', StringSplitOptions.TrimEntries);
            return all.Where(kv => keep.Contains(kv.Key)).ToDictionary(kv => kv.Key, kv => kv.Value);
        }

        static double Km(double lat1, double lon1, double lat2, double lon2)
        {
            double r = Math.PI / 180, dLat = (lat2 - lat1) * r, dLon = (lon2 - lon1) * r;
            double a = Math.Pow(Math.Sin(dLat / 2), 2) + Math.Cos(lat1 * r) * Math.Cos(lat2 * r) * Math.Pow(Math.Sin(dLon / 2), 2);
            return 12742 * Math.Asin(Math.Sqrt(a));
        }

        #endregion
    }
}
