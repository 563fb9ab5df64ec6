using NHibernate;

namespace Ralsatra.ApplicationFramework.NH.Persistence.Example
{
    /// <summary>
    /// The repository of <see cref="Person"/> entities.
    /// </summary>
    public class PersonRepository : RepositoryBase<Person, int>
    {
        /// <summary>
        /// Initializes a new instance on the <paramref name="sessionFactory"/>'s current session.
        /// </summary>
        public PersonRepository(ISessionFactory sessionFactory)
            : base(sessionFactory)
        {
        }
    }
}
