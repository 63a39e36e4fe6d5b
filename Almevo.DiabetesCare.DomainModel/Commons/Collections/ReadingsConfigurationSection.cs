/*
 * Reads reading settings from an application configuration section: a global low and high bound
 * plus a list of named day intervals. The intervals collection holds at most six elements keyed by
 * name. Each element keeps its from and to times as five-character text, which is parsed into
 * TimeSpans only when IntervalInstance is read. GetIntervals walks the collection and turns each
 * element into a DayInterval, so format errors surface as ConfigurationErrorsException during that
 * enumeration rather than when the section loads.
 */
using System;
using System.Collections.Generic;
using Almevo.DiabetesCare.DomainModel.Intervals.Entities;
using Almevo.DiabetesCare.Globalization;
using System.Configuration;

namespace Almevo.DiabetesCare.Commons.Collections
{
    public class ReadingsConfigurationSection : ConfigurationSection
    {
        /// <summary>
        /// When the attribute is absent, the low bound reads as 80 and the high bound below reads
        /// as 140.
        /// </summary>
        [ConfigurationProperty("GlobalLow", DefaultValue = 80)]
        public Int32 GlobalLow
        {
            get
            {
                return (Int32)this["GlobalLow"];
            }
            set
            {
                this["GlobalLow"] = value;
            }
        }

        [ConfigurationProperty("GlobalHigh", DefaultValue = 140)]
        public Int32 GlobalHigh
        {
            get
            {
                return (Int32)this["GlobalHigh"];
            }
            set
            {
                this["GlobalHigh"] = value;
            }
        }

        /// <summary>
        /// Elements are declared with add, remove and clear tags inside a DayIntervals element.
        /// </summary>
        [ConfigurationProperty("DayIntervals", IsDefaultCollection = false)]
        [ConfigurationCollection(typeof(DayIntervalElement),
            AddItemName = "add",
            RemoveItemName = "remove",
            ClearItemsName = "clear")]
        public DayIntervalsConfigurationCollection DayIntervals
        {
            get
            {
                return this["DayIntervals"] as DayIntervalsConfigurationCollection;
            }
        }

        /// <summary>
        /// Returning false lets the section's properties be changed at run time.
        /// </summary>
        public override Boolean IsReadOnly()
        {
            return false;
        }

        /// <summary>
        /// The loop is lazy: each element is parsed only when the caller reaches it, so an invalid
        /// interval throws partway through the enumeration.
        /// </summary>
        public IEnumerable<DayInterval> GetIntervals()
        {
            foreach (DayIntervalElement element in DayIntervals)
                yield return element.IntervalInstance;
        }

    }

    public class DayIntervalsConfigurationCollection : ConfigurationElementCollection, IEnumerable<DayIntervalElement>, ILocTechRes
    {
        protected override ConfigurationElement CreateNewElement()
        {
            return new DayIntervalElement();
        }

        protected override object GetElementKey(ConfigurationElement element)
        {
            // The name attribute is the key, so the collection tells intervals apart by name.
            return ((DayIntervalElement)element).Name;
        }

        protected override void BaseAdd(ConfigurationElement element)
        {
            // With six elements already held, the seventh is refused, so Count stays at most six;
            // the public Add below goes through this check.
            if (Count < 6)
                base.BaseAdd(element);
            else
                throw new ConfigurationErrorsException(LocalizedTechnicalTextsService.Loc(this, "TxtTooManyIntervals"));
        }

        #region IEnumerable<DayIntervalElement> Members

        public IEnumerator<DayIntervalElement> GetEnumerator()
        {
            // Each key is looked up again so that its element can be yielded, in the order
            // BaseGetAllKeys returns the keys.
            foreach (Object o in BaseGetAllKeys())
                yield return BaseGet(o) as DayIntervalElement;
        }

        #endregion

        public void Add(DayIntervalElement interval)
        {
            BaseAdd(interval);
        }

    }

    public class DayIntervalElement : ConfigurationElement, ILocTechRes
    {
        [ConfigurationProperty("name")]
        public string Name
        {
            get
            {
                return (string)this["name"];
            }
            set
            {
                this["name"] = value;
            }
        }

        [ConfigurationProperty("from")]
        public string From
        {
            get
            {
                return (string)this["from"];
            }
            set
            {
                this["from"] = value;
            }
        }

        [ConfigurationProperty("to")]
        public string To
        {
            get
            {
                return (string)this["to"];
            }
            set
            {
                this["to"] = value;
            }
        }

        #region private fields

        /// <summary>
        /// These cache the last parsed times between calls, and each parser checks its new value
        /// against the other one's cached value.
        /// </summary>
        private TimeSpan? _from = null;
        private TimeSpan? _to = null;

        #endregion

        #region other private methods

        private TimeSpan GetTo()
        {
            // The message is built up front from two localized lines and formatted with the
            // interval name, the raw to text and a newline.
            String LocERR = String.Format(
                LocalizedTechnicalTextsService.Loc(this, "TxtDayIntervalToXMLErrorLine1") +
                LocalizedTechnicalTextsService.Loc(this, "TxtDayIntervalToXMLErrorLine2"), Name, (String)this["to"], Environment.NewLine
                );

            // Accepts only the HH:MM shape: characters 0-1 are the hour and 3-4 the minutes, while
            // the separator at position 2 is not checked.
            if (((string)this["to"]).Length != 5)
                    throw new ConfigurationErrorsException(LocERR);
            Int32 hr;
            if (!Int32.TryParse(((string)this["to"]).Substring(0, 2), out hr))
                    throw new ConfigurationErrorsException(LocERR);
            // Hours up to 24 pass, so "24:00" gives a span of one whole day.
            if (hr < 0 || hr > 24)
                    throw new ConfigurationErrorsException(LocERR);
            Int32 mn;
            if (!Int32.TryParse(((string)this["to"]).Substring(3, 2), out mn))
                    throw new ConfigurationErrorsException(LocERR);
            if (mn < 0 || mn > 59)
                    throw new ConfigurationErrorsException(LocERR);

            _to = new TimeSpan(hr, mn, 0);

            // A from time later than the to time is rejected. For from "08:00" and to "07:30",
            // GetFrom stores 8 hours, then this check sees 8:00 > 7:30 and throws.
            if (_from.HasValue && _from > _to)
                throw new ConfigurationErrorsException(LocERR);

            return _to.Value;
        }

        private TimeSpan GetFrom()
        {
            String LocERR = String.Format(
                LocalizedTechnicalTextsService.Loc(this, "TxtDayIntervalFromXMLErrorLine1") +
                LocalizedTechnicalTextsService.Loc(this, "TxtDayIntervalFromXMLErrorLine2"), 
                Name, (String)this["from"], Environment.NewLine
                );

            if (((string)this["from"]).Length != 5)
                throw new ConfigurationErrorsException(LocERR);
            Int32 hr;
            if (!Int32.TryParse(((string)this["from"]).Substring(0, 2), out hr))
                throw new ConfigurationErrorsException(LocERR);
            if (hr < 0 || hr > 24)
                throw new ConfigurationErrorsException(LocERR);
            Int32 mn;
            if (!Int32.TryParse(((string)this["from"]).Substring(3, 2), out mn))
                throw new ConfigurationErrorsException(LocERR);
            if (mn < 0 || mn > 59)
                throw new ConfigurationErrorsException(LocERR);

            _from = new TimeSpan(hr, mn, 0);

            // On the first read _to is still null, so the order check is left to GetTo; on later
            // reads this compares against the to time cached earlier.
            if (_to.HasValue && _from > _to)
                throw new ConfigurationErrorsException(LocERR);

            return _from.Value;
        }

        #endregion

        #region public properties

        public DayInterval IntervalInstance
        {
            get
            {
                // Arguments evaluate left to right, so GetFrom runs before GetTo, and each read
                // parses both attributes again.
                return new DayInterval(Name, GetFrom(), GetTo());
            }
        }

        #endregion

    }
}
