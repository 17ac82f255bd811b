/*
 * Holds one key and one value as a static entity, routing every assignment, including the
 * constructor's, through SetField.
 */
using Renledex.Core.Entity;
using System;

namespace Renledex.Core.Force {

    [Serializable]
    public class KVP<Q, T> : StaticEntity {
        private T _value;
        private Q key;

        public KVP(Q q, T t) {
            Value = t;
            Key = q;
        }

        public Q Key {
            get { return key; }
            set { SetField(ref key, value, nameof(Key)); }
        }

        public T Value {
            get { return _value; }
            set { SetField(ref _value, value, nameof(Value)); }
        }
    }
}
