using System.Collections.Generic;

namespace Ralmero.Iterators
{
    /// <summary>
    /// A one-to-one map read both ways: GetFromValue looks up by the first value, GetToValue by the
    /// second. A missing value gives the type's default (null for objects).
    /// </summary>
    public class RalmeroBiDictionary<TFrom, TTo>
    {
        protected readonly Dictionary<TFrom, TTo> fromTo = new Dictionary<TFrom, TTo>();
        protected readonly Dictionary<TTo, TFrom> toFrom = new Dictionary<TTo, TFrom>();

        public int Count { get { return this.fromTo.Count; } }

        public void Add(TFrom _from, TTo _to)
        {
            this.fromTo.Add(_from, _to);
            this.toFrom.Add(_to, _from);
        }

        public TTo GetFromValue(TFrom _from)
        {
            TTo to;
            return this.fromTo.TryGetValue(_from, out to) ? to : default(TTo);
        }

        public TFrom GetToValue(TTo _to)
        {
            TFrom from;
            return this.toFrom.TryGetValue(_to, out from) ? from : default(TFrom);
        }
    }
}
