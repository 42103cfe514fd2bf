// Stand-in of the shop's REST server: builds the web application and maps the routes src/Services calls.
using static DalriRa.Api.ShopData;

namespace DalriRa.Api
{
    public static class ApiServer
    {
        /// <summary>Starts a server with a fresh shop on url (port 0: a free port); ApiServer.Address gives where it listens.</summary>
        public static WebApplication Start(string url = "http://127.0.0.1:0")
        {
            var app = Build(new[] { "--urls", url }, false);
            app.StartAsync().GetAwaiter().GetResult();
            return app;
        }

        /// <summary>The address the started server listens on, e.g. http://127.0.0.1:41234.</summary>
        public static string Address(WebApplication app) => app.Urls.First();

        /// <summary>A server with a fresh shop, not yet started; --urls in args says where it will listen.</summary>
        public static WebApplication Build(string[] args, bool ownsConsole = true)
        {
            var builder = WebApplication.CreateEmptyBuilder(new WebApplicationOptions { Args = args });
            builder.Configuration.AddCommandLine(args);
            builder.WebHost.UseKestrelCore().UseUrls(builder.Configuration["urls"] ?? "http://127.0.0.1:5080");
            builder.Services.AddRoutingCore();
            if (!ownsConsole)
                builder.Services.AddSingleton<IHostLifetime, EmbeddedLifetime>();
            var app = builder.Build();
            Map(app.MapGroup("api"), Shop.Load());
            return app;
        }

        static void Map(RouteGroupBuilder api, Shop shop)
        {
            api.MapPost("auth/Login", async (HttpContext ctx) => { var f = await Form(ctx); lock (shop) return shop.Login(f); });
            api.MapPost("auth/facebooklogin", async (HttpContext ctx) => { var f = await Form(ctx); lock (shop) return shop.FacebookLogin(f); });
            api.MapPost("auth/Register", async (HttpContext ctx) => { var f = await Form(ctx); lock (shop) return shop.Register(f); });
            api.MapPost("auth/forgetpassword", async (HttpContext ctx) => { var f = await Form(ctx); lock (shop) return shop.ForgotPassword(f); });

            api.MapGet("customer", (HttpContext ctx) => Signed(ctx, shop, shop.Profile));
            api.MapPost("customer/ChangePassword", async (HttpContext ctx) => { var f = await Form(ctx); return Signed(ctx, shop, c => shop.ChangePassword(c, f)); });
            api.MapGet("customer/orders", (HttpContext ctx) => Signed(ctx, shop, shop.Orders));

            api.MapGet("category/navigations", () => { lock (shop) return shop.Navigations(); });
            api.MapGet("product/{id:long}", (long id) => { lock (shop) return shop.ProductDetail(id); });
            api.MapGet("product/category/{id:int}", (HttpContext ctx, int id) => { lock (shop) return shop.CategoryProducts(id, ctx.Request.Query); });
            api.MapPost("product/search", async (HttpContext ctx) => { var f = await Form(ctx); lock (shop) return shop.Search(f); });
            api.MapPost("product/searchmap", async (HttpContext ctx) => { var f = await Form(ctx); lock (shop) return shop.SearchMap(f); });

            api.MapGet("shoppingcart", (HttpContext ctx) => Signed(ctx, shop, c => shop.Cart(c)));
            api.MapPost("shoppingcart/Add/{variant:long}/{count:int}", (HttpContext ctx, long variant, int count) => Signed(ctx, shop, c => shop.AddToCart(c, variant, count)));
            api.MapPost("shoppingcart/Update/{variant:long}/{count:int}", (HttpContext ctx, long variant, int count) => Signed(ctx, shop, c => shop.UpdateCart(c, variant, count)));
            api.MapPost("shoppingcart/Delete/{id:long}", (HttpContext ctx, long id) => Signed(ctx, shop, c => shop.DeleteFromCart(c, id)));
            api.MapPost("shoppingcart/ApplyDiscount/{code}", (HttpContext ctx, string code) => Signed(ctx, shop, c => shop.ApplyDiscount(c, code)));
            api.MapPost("shoppingcart/RemoveDiscount/{code}", (HttpContext ctx, string code) => Signed(ctx, shop, c => shop.RemoveDiscount(c, code)));
            api.MapPost("shoppingcart/SetUserEWardPointStatus/{flag}", (HttpContext ctx, string flag) => Signed(ctx, shop, c => shop.SetRewardPoints(c, flag)));
        }

        static async Task<IFormCollection> Form(HttpContext ctx) =>
            ctx.Request.HasFormContentType ? await ctx.Request.ReadFormAsync() : FormCollection.Empty;

        /// <summary>Answers for the customer whose bearer token came with the request, 401 without one.</summary>
        static IResult Signed(HttpContext ctx, Shop shop, Func<Customer, IResult> answer)
        {
            lock (shop)
            {
                var customer = shop.FromBearer(ctx.Request.Headers.Authorization);
                return customer == null ? Shop.Refuse(401, "Bu işlem için giriş yapmalısınız.") : answer(customer);
            }
        }

        /// <summary>Leaves Ctrl+C and process exit to the program that started the server in-process.</summary>
        sealed class EmbeddedLifetime : IHostLifetime
        {
            public Task WaitForStartAsync(CancellationToken cancellationToken) => Task.CompletedTask;

            public Task StopAsync(CancellationToken cancellationToken) => Task.CompletedTask;
        }
    }
}
