/*
 * Holds the time-dimension settings for a database: the year range, which period levels are
 * active, week numbering and descriptions, the fiscal-year start and display masks. Each setter
 * raises a change notification, and a few setters also adjust a related flag to keep combinations
 * consistent. The year-range helpers validate, clear, restore or overwrite YearFrom and YearTo.
 * Two list builders supply the selectable years for each end of the range. Equality is a type
 * check followed by Utils.AreShallowEquals.
 */
#region

using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using BoardBaseClasses;
using BoardUtilities;

#endregion
namespace BoardSharedStructures.DBManagement
{
    [Serializable]
    [XmlRoot(Namespace = "http://jalmenia.com/Schemas/")]
    [DataContract(Namespace = "http://jalmenia.com/Schemas/")]
    public class DBManager_TimeProperties : BoardBindableClass, IServerActionResponse
    {
        #region PRIVATE

        /// <summary>
        /// Both ends of the range start at the year of construction, so a fresh instance spans a
        /// single year and IsRangeInvalid is false.
        /// </summary>
        private short _yearFrom = (short)DateTime.Now.Year;
        private short _yearTo = (short)DateTime.Now.Year;
        private bool _activeBimonth;
        private bool _activeQuarter;
        private bool _activeWeek;
        private bool _activeDay;
        private bool _activeFiscalYear;
        private bool _fiscalYearAllowed = true;
        private BimonthBeginEnum _bimonthBegin;

        /// <summary>
        /// WeekDescWeek starts true and WeekDescDate false, so the rule kept by their setters, that
        /// at least one stays true, holds from the start.
        /// </summary>
        private bool _weekDescWeek = true;
        private bool _weekDescDate;
        private TimeLanguage _timeLanguage;

        private BoardUtilities.WeekDaysEnum _weekFirstDay = BoardUtilities.WeekDaysEnum.Monday;
        private FirstWeekOfTheYearEnum _firstWeekOfTheYear = FirstWeekOfTheYearEnum.FirstFourDays;
        private BoardUtilities.MonthsEnum _fiscalYearBeginsOnMonth;

        private string _fiscalYearMask = "yy-YY";
        private string _quarterMask = "[default]";
        private bool _quarterReferredToFiscalYear;
        private string _weekMask = "Week NN-YYYY";

        #endregion

        #region PROPERTIES

        [XmlAttribute]
        [DataMember]
        public short YearFrom
        {
            get { return _yearFrom; }
            set
            {
                _yearFrom = value;
                NotifyPropertyChanged("YearFrom");
            }
        }

        [XmlAttribute]
        [DataMember]
        public short YearTo
        {
            get { return _yearTo; }
            set
            {
                _yearTo = value;
                NotifyPropertyChanged("YearTo");
            }
        }

        [XmlAttribute]
        [DataMember]
        public bool ActiveBimonth
        {
            get { return _activeBimonth; }
            set
            {
                _activeBimonth = value;
                NotifyPropertyChanged("ActiveBimonth");
            }
        }

        [XmlAttribute]
        [DataMember]
        public bool ActiveQuarter
        {
            get { return _activeQuarter; }
            set
            {
                _activeQuarter = value;
                NotifyPropertyChanged("ActiveQuarter");
            }
        }

        [XmlAttribute]
        [DataMember]
        public bool ActiveWeek
        {
            get { return _activeWeek; }
            set
            {
                _activeWeek = value;
                NotifyPropertyChanged("ActiveWeek");
                // Turning weeks on also turns days on if they are off. Turning weeks off leaves
                // ActiveDay unchanged, and setting ActiveDay false later is not blocked.
                if (value && !ActiveDay)
                {
                    ActiveDay = true;
                }
            }
        }

        [XmlAttribute]
        [DataMember]
        public bool ActiveDay
        {
            get { return _activeDay; }
            set
            {
                _activeDay = value;
                NotifyPropertyChanged("ActiveDay");
            }
        }

        [XmlAttribute]
        [DataMember]
        public bool ActiveFiscalYear
        {
            get { return _activeFiscalYear; }
            set
            {
                _activeFiscalYear = value;
                NotifyPropertyChanged("ActiveFiscalYear");
            }
        }

        [XmlAttribute]
        [DataMember]
        public bool FiscalYearAllowed
        {
            get { return _fiscalYearAllowed; }
            set
            {
                _fiscalYearAllowed = value;
                NotifyPropertyChanged("FiscalYearAllowed");
            }
        }

        [XmlAttribute]
        [DataMember]
        public BimonthBeginEnum BimonthBegin
        {
            get { return _bimonthBegin; }
            set
            {
                _bimonthBegin = value;
                NotifyPropertyChanged("BimonthBegin");
            }
        }

        [XmlAttribute]
        [DataMember]
        public bool WeekDescWeek
        {
            get { return _weekDescWeek; }
            set
            {
                _weekDescWeek = value;

                // Keeps at least one week description on: clearing WeekDescWeek while WeekDescDate
                // is false sets WeekDescDate true. That nested setter then sees WeekDescDate true,
                // so it does not bounce back. Its notification is raised before this one.
                if (!WeekDescWeek && !WeekDescDate)
                {
                    WeekDescDate = true;
                }
                NotifyPropertyChanged("WeekDescWeek");
            }
        }

        [XmlAttribute]
        [DataMember]
        public bool WeekDescDate
        {
            get { return _weekDescDate; }
            set
            {
                _weekDescDate = value;

                // Mirror of the WeekDescWeek rule: clearing the date flag while the week flag is
                // off turns the week flag back on.
                if (!WeekDescWeek && !WeekDescDate)
                {
                    WeekDescWeek = true;
                }
                NotifyPropertyChanged("WeekDescDate");
            }
        }

        [XmlAttribute]
        [DataMember]
        public TimeLanguage TimeLanguage
        {
            get { return _timeLanguage; }
            set
            {
                _timeLanguage = value;
                NotifyPropertyChanged("TimeLanguage");
            }
        }

        [XmlAttribute]
        [DataMember]
        public BoardUtilities.WeekDaysEnum WeekFirstDay
        {
            get { return _weekFirstDay; }
            set
            {
                _weekFirstDay = value;
                NotifyPropertyChanged("WeekFirstDay");
            }
        }

        [XmlAttribute]
        [DataMember]
        public FirstWeekOfTheYearEnum FirstWeekOfTheYear
        {
            get { return _firstWeekOfTheYear; }
            set
            {
                _firstWeekOfTheYear = value;
                NotifyPropertyChanged("FirstWeekOfTheYear");
            }
        }

        [XmlAttribute]
        [DataMember]
        public BoardUtilities.MonthsEnum FiscalYearBeginsOnMonth
        {
            get { return _fiscalYearBeginsOnMonth; }
            set
            {
                _fiscalYearBeginsOnMonth = value;
                NotifyPropertyChanged("FiscalYearBeginsOnMonth");
            }
        }

        [XmlAttribute]
        [DataMember]
        public string FiscalYearMask
        {
            get { return _fiscalYearMask; }
            set
            {
                _fiscalYearMask = value;
                NotifyPropertyChanged("FiscalYearMask");
            }
        }

        [XmlAttribute]
        [DataMember]
        public string QuarterMask
        {
            get { return _quarterMask; }
            set
            {
                _quarterMask = value;
                NotifyPropertyChanged("QuarterMask");
            }
        }

        [XmlAttribute]
        [DataMember]
        public string WeekMask
        {
            get { return _weekMask; }
            set
            {
                _weekMask = value;
                NotifyPropertyChanged("WeekMask");
            }
        }

        [XmlAttribute]
        [DataMember]
        public bool QuarterReferredToFiscalYear
        {
            get { return _quarterReferredToFiscalYear; }
            set
            {
                _quarterReferredToFiscalYear = value;
                NotifyPropertyChanged("QuarterReferredToFiscalYear");
            }
        }
        #endregion PROPERTIES


        public override bool Equals(object obj)
        {
            // Requires the same class or a subclass before handing the member comparison to
            // Utils.AreShallowEquals.
            return (obj is DBManager_TimeProperties && Utils.AreShallowEquals(this, obj));
        }


        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Valid years run from 1900 to 2100 inclusive, so 1899 or 2101 is out of range.
        /// </summary>
        public bool IsStartValueOutOfRange()
        {
            return YearFrom < 1900 || YearFrom > 2100;
        }

        public bool IsEndValueOutOfRange()
        {
            return YearTo < 1900 || YearTo > 2100;
        }


        /// <summary>
        /// Catches zero and negative values, such as the zeros written by ClearRange.
        /// </summary>
        public bool IsYearToInvalidNumber()
        {
            return (YearTo <= 0);
        }

        public bool IsYearFromInvalidNumber()
        {
            return YearFrom <= 0;
        }

        /// <summary>
        /// Equal years form a valid one-year range; only YearFrom after YearTo fails.
        /// </summary>
        public bool IsRangeInvalid()
        {
            return YearFrom > YearTo;
        }

        /// <summary>
        /// Sets both ends to 0, so the invalid-number and out-of-range checks report true until
        /// RestoreRange or UpdateRange supplies new years.
        /// </summary>
        public void ClearRange()
        {
            YearTo = 0;
            YearFrom = 0;
        }

        /// <summary>
        /// Copies both years back from originalProp, which must not be null. Each assignment raises
        /// its own notification.
        /// </summary>
        public void RestoreRange(DBManager_TimeProperties originalProp)
        {
            YearFrom = originalProp.YearFrom;
            YearTo = originalProp.YearTo;
        }

        public void UpdateRange(short newYearFrom, short newYearTo)
        {
            YearFrom = newYearFrom;
            YearTo = newYearTo;
        }

        /// <summary>
        /// Lists candidate start years, from 1990 for a new database or from the current YearFrom
        /// otherwise. The end bound is exclusive, so the list stops at 2050: YearFrom 2020 gives
        /// 2020 through 2050, 31 entries. A YearFrom of 2051 or more yields an empty list. A
        /// YearFrom of 0 after ClearRange yields 2051 entries starting at 0.
        /// </summary>
        public List<short> GetAvailableYearsFrom(bool isNewDB)
        {
            var start = isNewDB ? (short)1990 : YearFrom;
            const short end = 2051;
            var yearList = new List<short>();
            for (var i = start; i < end; i++)
            {
                yearList.Add(i);
            }
            return yearList;
        }

        /// <summary>
        /// Same scheme for end years with an exclusive bound of 2201, so the last entry is 2200.
        /// Starting from YearTo 2100 gives 101 entries.
        /// </summary>
        public List<short> GetAvailableYearsTo(bool isNewDB)
        {
            var start = isNewDB ? (short)1990 : YearTo;
            const short end = 2201;
            var yearList = new List<short>();
            for (var i = start; i < end; i++)
            {
                yearList.Add(i);
            }
            return yearList;
        }
    }
}
