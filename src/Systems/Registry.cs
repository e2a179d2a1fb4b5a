using System.Collections.Generic;
using Numerograph.Core;

namespace Numerograph.Systems
{
    /// <summary>The nine systems in the order of their treatises, and the headings they stand under in the navigation.</summary>
    public static class Registry
    {
        public static readonly IReadOnlyList<NumSystem> All = new NumSystem[]
        {
            new Chaldean(), new PersonalCycles(), new Pinnacles(), new Karma(), new Compatibility(),
            new Gematria(), new AnkaJyotish(), new LoShu(), new Chinese()
        };

        public static string GroupOf(NumSystem s)
        {
            if (s.BookNo <= 7) return "Western";
            if (s.BookNo == 8) return "Hebrew";
            if (s.BookNo == 9) return "Indian";
            return "Chinese";
        }
    }
}
