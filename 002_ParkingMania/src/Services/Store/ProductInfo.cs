/*
 * Holds one product's game-side ProductId, its store product string, its numeric price and its
 * display-ready price text.
 */
namespace ParkingMania.Services.Store
{
    public class ProductInfo
    {
        public ProductId ProductId { get; set; }
        public string ShopProductId { get; set; }
        public float Price { get; set; }
        public string FormattedPriceString { get; set; }
    }
}
