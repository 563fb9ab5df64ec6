/*
 * A named product that order lines refer to.
 */
namespace Ralsatra.ApplicationFramework.NH.Persistence.Tests.Model
{
    public class Product
    {
        public virtual int Id { get; set; }
        public virtual string Name { get; set; }
    }
}
