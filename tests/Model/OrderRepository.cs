/*
 * The repository of orders, working on the session factory's current session.
 */
using NHibernate;

namespace Ralsatra.ApplicationFramework.NH.Persistence.Tests.Model
{
    public class OrderRepository : RepositoryBase<Order, int>
    {
        public OrderRepository(ISessionFactory sessionFactory)
            : base(sessionFactory)
        {
        }
    }
}
