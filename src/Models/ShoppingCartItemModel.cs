/*
 * A cart row that raises PropertyChanged through Prism's BindableBase for Quantity alone; the
 * other properties are plain, so changing them after binding does not refresh the view.
 * CartPageViewModel sends Id to delete a row, and ProductVariantId with Quantity to update it.
 */
using Prism.Mvvm;

namespace DalriRa.Models
{
    /// <summary>
    /// A cart row; Quantity is bound two-way to the row's stepper.
    /// </summary>
    public class ShoppingCartItemModel : BindableBase
    {
        private int _quantity;

        public long Id { get; set; }

        public long ProductId { get; set; }

        public long ProductVariantId { get; set; }

        public string Name { get; set; }

        public string Image { get; set; }

        public string DealText { get; set; }

        public decimal Price { get; set; }

        public decimal TotalPrice { get; set; }

        public int Quantity
        {
            get => _quantity;
            set
            {
                if (_quantity == value)
                {
                    return;
                }

                SetProperty(ref _quantity, value);
            }
        }
    }
}
