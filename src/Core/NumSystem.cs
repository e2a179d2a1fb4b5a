namespace Numerograph.Core
{
    /// <summary>One numerology system: its treatise, its input fields and its reading.</summary>
    public abstract class NumSystem
    {
        public abstract int BookNo { get; }
        public abstract string Name { get; }
        /// <summary>A Segoe MDL2 Assets glyph for the navigation.</summary>
        public abstract string Icon { get; }
        public abstract Field[] Fields { get; }
        public abstract Reading Compute(Profile p);

        public Book Book => Book.Get(BookNo);
    }

    /// <summary>The input is missing or unreadable; the message says what to fill in.</summary>
    public sealed class NeedInput : System.Exception
    {
        public NeedInput(string message) : base(message) { }
    }
}
