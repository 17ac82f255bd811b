/*
 * Stores values against points in time, which SortedList keeps in ascending DateTime order, so
 * enumeration and TimeSegment walk entries earliest first. Offsets are measured from the earliest
 * key. On an empty list MinTime, MaxTime and the offset helpers throw, because Enumerable.Min and
 * Max have no value to return.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Renledex.Core.Time
{
    [Serializable()]
    public class List<T> : SortedList<DateTime, T>
    {
        public List()
            : base()
        {
        }

        /// <summary>
        /// Inside this namespace List&lt;T&gt; names this class, so the source is another time
        /// list, and its pairs arrive in key order.
        /// </summary>
        public List(List<T> TimeList)
            : base()
        {
            foreach (KeyValuePair<DateTime, T> pair in TimeList)
            {
                this.Add(pair.Key, pair.Value);
            }
        }

        /// <summary>
        /// Spans the whole DateTime range, so MinTime then returns DateTime.MinValue.
        /// </summary>
        public List(T min_value, T max_value)
            : base()
        {
            this.Add(DateTime.MinValue, min_value);
            this.Add(DateTime.MaxValue, max_value);
        }

        public DateTime MinTime()
        {
            return this.Keys.Min();
        }

        public DateTime MaxTime()
        {
            return this.Keys.Max();
        }

        public void ChangeTime(DateTime OldTime, DateTime NewTime)
        {
            T t;
            if (base.TryGetValue(OldTime, out t))
            {
                // Removed before adding, so NewTime may equal OldTime; a NewTime held by another
                // entry throws, with OldTime put back first.
                this.Remove(OldTime);
                try
                {
                    this.Add(NewTime, t);
                }
                catch
                {
                    this.Add(OldTime, t);
                    throw;
                }
            }
        }

        /// <summary>
        /// Returns the last entry at or before t and the first entry after it, and a missing side
        /// stays default with key DateTime.MinValue. For keys on days 1, 5 and 9: t on day 5 gives
        /// [5, 9], day 0 gives [default, 1], and day 10 gives [9, default].
        /// </summary>
        public KeyValuePair<DateTime, T>[] TimeSegment(DateTime t)
        {
            KeyValuePair<DateTime, T>[] segment = new KeyValuePair<DateTime, T>[2];

            foreach (KeyValuePair<DateTime, T> kpair in this)
            {
                if (kpair.Key > t)
                {
                    segment[1] = kpair;
                    break;
                }
                else
                {
                    segment[0] = kpair;
                }
            }
            return segment;
        }

        public DateTime Milliseconds(double Value)
        {
            return this.MinTime().AddMilliseconds(Value);
        }

        public DateTime Seconds(double Value)
        {
            return this.MinTime().AddSeconds(Value);
        }

        public DateTime Days(double Value)
        {
            return this.MinTime().AddDays(Value);
        }

        public DateTime Years(int Value)
        {
            return this.MinTime().AddYears(Value);
        }
    }
}
