/*
 * A versioned test order with a bag of lines and an ordered list of strings, both observable
 * already when a new order is built.
 */
using System.Collections.Generic;
using Ralsatra.ApplicationFramework.Foundation.Utility.Collections;

namespace Ralsatra.ApplicationFramework.NH.Persistence.Tests.Model
{
    public class Order
    {
        public virtual int Id { get; set; }
        public virtual int Version { get; set; }
        public virtual string Name { get; set; }
        public virtual IList<OrderLine> Lines { get; set; } = new RalsatraObservableList<OrderLine>();
        public virtual IList<string> Notes { get; set; } = new RalsatraObservableList<string>();
    }
}
