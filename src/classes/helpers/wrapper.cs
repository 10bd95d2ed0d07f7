using System.Collections.Generic;

namespace ZenneLix.classes.helpers
{
    /// <summary>
    /// GroupBy key around a floor: two wrappers are equal when their floors are, so grouping gives
    /// one entry per floor.
    /// </summary>
    class wrapper<T>
    {
        public T floor { get; set; }

        public wrapper(T floor)
        {
            this.floor = floor;
        }

        public override bool Equals(object obj)
        {
            return obj is wrapper<T> other && EqualityComparer<T>.Default.Equals(floor, other.floor);
        }

        public override int GetHashCode()
        {
            return EqualityComparer<T>.Default.GetHashCode(floor);
        }
    }
}
