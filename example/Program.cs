/*
 * Runs the library end to end on a fresh database: it stores one person per command-line name,
 * reads them back through a repository and through a join on their notes, adds a note to a loaded
 * collection while listening for change events, and lets a second session change a person before
 * the first commits. Repository calls run inside units of work from the factory, while the join
 * and the competing edit open their own sessions on the same session factory.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using NHibernate;
using Ralsatra.ApplicationFramework.Foundation.Exceptions;
using Ralsatra.ApplicationFramework.NH.Persistence.Utils;

namespace Ralsatra.ApplicationFramework.NH.Persistence.Example
{
    /// <summary>
    /// Stores the people named on the command line in a SQL Server Compact database, as a caller of the library does.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Runs the example.
        /// </summary>
        public static int Main(string[] args)
        {
            // With no names there is nothing to store, so the run stops with exit code 1.
            if (args.Length == 0)
            {
                Console.WriteLine("No name given: name the people to store, e.g. dotnet run --project example/Ralsatra.ApplicationFramework.NH.Persistence.Example.csproj -- Alice Bob");
                return 1;
            }

            using (var helper = new SqlServerCeDatabaseHelper(@"Data Source=|DataDirectory|\example.sdf", typeof(Person).Assembly))
            {
                Console.WriteLine("1. ReCreateDb and ExecuteQueries(seed.sql)");
                // The database is recreated before seed.sql runs, so every run starts from the
                // same state.
                helper.ReCreateDb();
                helper.ExecuteQueries(Path.Combine(AppContext.BaseDirectory, "seed.sql"));
                Console.WriteLine("   {0}, seeded", helper.ConnectionString);

                var factory = new UnitOfWorkFactory(new ConsoleLogger(), helper.SessionFactory);
                var repository = new PersonRepository(helper.SessionFactory);

                Console.WriteLine("2. Store one person for each name, with two notes each");
                var firstId = 0;
                using (var unitOfWork = factory.Create())
                {
                    var transaction = unitOfWork.StartTransaction();
                    foreach (var name in args)
                    {
                        var person = new Person { Name = name };
                        person.Notes.Add(new Note { Title = "first note of " + name });
                        person.Notes.Add(new Note { Title = "second note of " + name });
                        repository.SaveOrUpdate(person);
                        Console.WriteLine("   saved {0} with id {1}", person.Name, person.Id);
                        // The id is taken only while firstId is still 0: if Alice is saved with id
                        // 1 and Bob with id 2, firstId stays 1 for steps 4 and 5.
                        firstId = firstId == 0 ? person.Id : firstId;
                    }
                    transaction.Commit();
                }

                Console.WriteLine("3. GetAll, then the notes loaded through JoinCriteriaHelper");
                // The repository works on the session factory's current session, so GetAll is
                // enumerated while a unit of work is open.
                using (factory.Create())
                {
                    foreach (var person in repository.GetAll())
                    {
                        Console.WriteLine("   {0} (id {1}, version {2})", person.Name, person.Id, person.Version);
                    }
                }
                using (var session = helper.SessionFactory.OpenSession())
                {
                    // The path "Notes" joins each person's notes into the same query, so they are
                    // read here within this session.
                    foreach (var person in new JoinCriteriaHelper<Person>().AddPath("Notes").CreateExecutableCriteria(session).List<Person>())
                    {
                        Console.WriteLine("   {0}: {1}", person.Name, string.Join(", ", person.Notes.Select(n => n.Title)));
                    }
                }

                Console.WriteLine("4. Add a note to a loaded collection");
                using (var unitOfWork = factory.Create())
                {
                    var transaction = unitOfWork.StartTransaction();
                    var person = repository.GetById(firstId);
                    // The lazy collection is loaded before the handler is attached; the handler
                    // reads NewItems[0], which fits the single Add below.
                    NHibernateUtil.Initialize(person.Notes);
                    ((INotifyCollectionChanged)person.Notes).CollectionChanged += (sender, e) =>
                        Console.WriteLine("   CollectionChanged on {0}: {1} '{2}'", sender.GetType().Name, e.Action, ((Note)e.NewItems[0]).Title);
                    person.Notes.Add(new Note { Title = "added later" });
                    transaction.Commit();
                }

                Console.WriteLine("5. Edit a person that another session changed meanwhile");
                using (var unitOfWork = factory.Create())
                {
                    var person = repository.GetById(firstId);
                    using (var otherSession = helper.SessionFactory.OpenSession())
                    using (var otherTransaction = otherSession.BeginTransaction())
                    {
                        // This session changes the same person and commits first, so the stored
                        // row no longer matches the Version the first session's copy holds.
                        otherSession.Get<Person>(firstId).Name += " (changed elsewhere)";
                        otherTransaction.Commit();
                    }
                    person.Name += " (edited)";
                    var transaction = unitOfWork.StartTransaction();
                    try
                    {
                        // The edit is written at this commit against the changed row; an
                        // OptimisticLockException raised here is printed instead of ending the
                        // run.
                        transaction.Commit();
                    }
                    catch (OptimisticLockException exception)
                    {
                        Console.WriteLine("   OptimisticLockException: {0}", exception.Message);
                    }
                }
            }
            // Reaching the end, including a caught conflict in step 5, yields exit code 0.
            return 0;
        }
    }
}
