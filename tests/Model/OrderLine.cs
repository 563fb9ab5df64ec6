/*
 * An order line pointing to one product, reached through path Lines/Product.
 */
namespace Ralsatra.ApplicationFramework.NH.Persistence.Tests.Model
{
    public class OrderLine
    {
        public virtual int Id { get; set; }
        public virtual string Name { get; set; }
        public virtual Product Product { get; set; }
    }
}
