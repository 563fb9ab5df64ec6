namespace Ralsatra.ApplicationFramework.NH.Persistence.Example
{
    /// <summary>
    /// A note of a <see cref="Person"/>.
    /// </summary>
    public class Note
    {
        /// <summary>The identifier.</summary>
        public virtual int Id { get; set; }

        /// <summary>The title.</summary>
        public virtual string Title { get; set; }
    }
}
