/*
 * Holds one cart as the page binds it: the reward point and discount box state, every total
 * already formatted as text, and the rows in an ObservableCollection. CartPageViewModel takes a
 * fresh one from CartResponseDto.ToModel after each cart call rather than editing this one.
 */
using System.Collections.ObjectModel;

namespace DalriRa.Models
{
    public class CartModel
    {
        public bool CustomerHasRewardpoints { get; set; }

        public decimal CustomerRewardpointsTotal { get; set; }

        public string CustomerRewardpointsTotalText { get; set; }

        public bool UserRewardpointsDuringcheckout { get; set; }

        public string DiscountCurrentcode { get; set; }

        public bool DiscountIsApplied { get; set; }

        public string DiscountMessage { get; set; }

        public string SubTotal { get; set; }

        public string SubTotalDiscount { get; set; }

        public string OrderTotalDiscount { get; set; }

        public string RedeemedRewardpointAmount { get; set; }

        public string OrderTotal { get; set; }

        public ObservableCollection<ShoppingCartItemModel> ShoppingCartItems { get; set; }
    }
}
