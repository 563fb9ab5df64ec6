using System.Collections.Generic;
using Ralsatra.ApplicationFramework.Foundation.Utility.Collections;

namespace Ralsatra.ApplicationFramework.NH.Persistence.Example
{
    /// <summary>
    /// A versioned person with notes.
    /// </summary>
    public class Person
    {
        /// <summary>The identifier.</summary>
        public virtual int Id { get; set; }

        /// <summary>The version, for optimistic locking.</summary>
        public virtual int Version { get; set; }

        /// <summary>The name.</summary>
        public virtual string Name { get; set; }

        /// <summary>The notes, mapped through RalsatraObservableListBagType.</summary>
        public virtual IList<Note> Notes { get; set; } = new RalsatraObservableList<Note>();
    }
}
