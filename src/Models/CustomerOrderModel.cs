/*
 * Holds one customer order or coupon entry for display: product and variant ids, coupon code and
 * status, expiry, quantity and links, plus two view settings that the constructor initializes.
 */
using Xamarin.Forms;

namespace DalriRa.Models
{
    public partial class CustomerOrderModel
    {
        public CustomerOrderModel()
        {
            // Reads from the running application's resource dictionary, so constructing this needs
            // Application.Current set and a GrayColorLighter entry, or the lookup throws.
            ExpireDateColor = (Color)Application.Current.Resources["GrayColorLighter"];
            ShowShareButton = false;
        }

        public long ProductId { get; set; }

        public long ProductVariantId { get; set; }

        public string CouponCode { get; set; }

        public long CouponStatusId { get; set; }

        public string CouponStatusName { get; set; }

        public string ExpireDate { get; set; }

        public string Header { get; set; }

        public int Quantity { get; set; }

        public string Url { get; set; }

        public string ImageUrl { get; set; }

        public bool ShowShareButton { get; set; }

        public Color ExpireDateColor { get; set; }
    }
}
