/*
 * Holds a patient's blood glucose target ranges, overall, before meals and after meals, plus a
 * synchronized flag. Each value sits in a nullable field, so an unset value reads as 0, or false
 * for the flag, while the setters can tell never set from zero and skip range checks until the
 * needed bound exists.
 */
using System;

namespace Almevo.DiabetesCare.DomainModel.Norms.Entities
{
    public class ValuesNorm
    {
        private int? _low;
        private int? _high;
        private int? _preMealLow;
        private int? _preMealHigh;
        private int? _postMealLow;
        private int? _postMealHigh;
        private bool? _normsSynchronized;

        public virtual int Low
        {
            get { return _low ?? 0; }
            set
            {
                // Once High has been set, a Low above it throws ArgumentOutOfRangeException: with
                // High 180, Low 200 fails and Low 70 succeeds; before High is set any value is
                // accepted.
                if (_high != null && value > High)
                    throw new ArgumentOutOfRangeException();
                _low = value;
            }
        }

        public virtual int High
        {
            get { return _high ?? 0; }
            set
            {
                // Mirror rule: once Low is set, a High below it throws, so with Low 70 assigning
                // High 60 fails.
                if (_low != null && value < Low)
                    throw new ArgumentOutOfRangeException();
                _high = value;
            }
        }

        public virtual int PreMealLow
        {
            get { return _preMealLow ?? 0; }
            set
            {
                if (_preMealHigh != null && value > PreMealHigh)
                    throw new ArgumentOutOfRangeException();
                _preMealLow = value;
            }
        }

        public virtual int PreMealHigh
        {
            get { return _preMealHigh ?? 0; }
            set
            {
                if (_preMealLow != null && value < PreMealLow)
                    throw new ArgumentOutOfRangeException();
                _preMealHigh = value;
            }
        }

        public virtual int PostMealLow
        {
            get { return _postMealLow ?? 0; }
            set
            {
                if (_postMealHigh != null && value > PostMealHigh)
                    throw new ArgumentOutOfRangeException();
                _postMealLow = value;
            }
        }

        public virtual int PostMealHigh
        {
            get { return _postMealHigh ?? 0; }
            set
            {
                if (_postMealLow != null && value < PostMealLow)
                    throw new ArgumentOutOfRangeException();
                _postMealHigh = value;
            }
        }

        public virtual bool NormsSynchronized
        {
            get { return _normsSynchronized ?? false; }
            set { _normsSynchronized = value; }
        }

        public virtual Guid PatientId { get; set; }
    }
}
