/*
 * Two-case result type. A value is a LeftEither holding a T or a RightEither holding a TR, and the
 * abstract base lets callers tell the cases apart with Match, the TryGet methods or type patterns.
 * From picks the case by the argument's static type. Equality depends on the case and the held
 * value only.
 */
using System;
using System.Collections.Generic;

namespace Domain.Entities
{
    public abstract class Either<T, TR>
    {
        /// <summary>
        /// With only the two shown subclasses, exactly one callback runs; an unknown subclass would
        /// run neither.
        /// </summary>
        public void Match(Action<T> leftMatch, Action<TR> rightMatch)
        {
            if (this is LeftEither<T, TR> left) leftMatch(left.Value);
            if (this is RightEither<T, TR> right) rightMatch(right.Value);
        }
        
        /// <summary>
        /// When T and TR are the same type, a call to From is ambiguous and does not compile.
        /// </summary>
        public static Either<T, TR> From(T value) => new LeftEither<T,TR>(value);

        public static Either<T, TR> From(TR value) => new RightEither<T,TR>(value);

        public bool TryGetRight(out TR value)
        {
            if (this is RightEither<T,TR> right)
            {
                value = right.Value;
                return true;
            }
            // A Left yields default(TR) and false.
            value = default;
            return false;
        }
        public bool TryGetLeft(out T value)
        {
            if (this is LeftEither<T,TR> left)
            {
                value = left.Value;
                return true;
            }
            value = default;
            return false;
        }
    }

    public class LeftEither<T, TR> : Either<T, TR>
    {
        public readonly T Value;

        public LeftEither(T value)
        {
            Value = value;
        }
        
        public override bool Equals(object obj)
        {
            // A Left never equals a Right, even when both hold equal values.
            return obj is LeftEither<T, TR> either && Equals(either);
        }

        protected bool Equals(LeftEither<T, TR> other) =>
            EqualityComparer<T>.Default.Equals(Value, other.Value);

        /// <summary>
        /// The hash is taken from the held value alone, matching Equals.
        /// </summary>
        public override int GetHashCode() => EqualityComparer<T>.Default.GetHashCode(Value);
    }

    public class RightEither<T, TR> : Either<T, TR>
    {
        public readonly TR Value;
        
        public RightEither(TR value)
        {
            Value = value;
        }
        
        public override bool Equals(object obj)
        {
            return obj is RightEither<T, TR> either && Equals(either);
        }

        protected bool Equals(RightEither<T, TR> other) =>
            EqualityComparer<TR>.Default.Equals(Value, other.Value);
        
        public override int GetHashCode() => EqualityComparer<TR>.Default.GetHashCode(Value);
    }
}
