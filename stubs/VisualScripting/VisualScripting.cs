// Stand-in for Unity.VisualScripting: the game only uses its collection helper (AddRange on any collection).
using System.Collections.Generic;

namespace Unity.VisualScripting
{
    public static class XCollection
    {
        public static void AddRange<T>(this ICollection<T> collection, IEnumerable<T> items)
        {
            foreach (var item in items) collection.Add(item);
        }
    }
}
