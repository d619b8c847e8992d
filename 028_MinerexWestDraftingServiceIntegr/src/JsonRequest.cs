/*
 * Defines data-contract request bodies for JSON calls: a header that carries a product identifier,
 * and jurisdiction payloads that carry a jurisdiction name with or without a timestamp. The dated
 * payloads do not hold a DateTime member. They store the time as a fourteen-digit string built
 * from the year, month, day, hour, minute and second parts, each zero-padded to a fixed width.
 */
using System.Runtime.Serialization;
using System;

namespace Minerex.West.Drafting.ServiceIntegration
{
    [DataContract]
    public class RequestHeader
    {
        public RequestHeader()
        {
            // The parameterless constructor defaults the identifier to "DRAFT". The other overload
            // stores whatever it is given, null included.
            ProductIdentifier = "DRAFT";
        }
        public RequestHeader(string productIdentifier)
        {
            ProductIdentifier = productIdentifier;
        }
        
        [DataMember]
        public string ProductIdentifier { get; set; }
    }

    [DataContract]
    public class RequestJurisdictions
    {
        public RequestJurisdictions(string localeJur)
        {
            this.jurisdiction = localeJur;
            // The date always comes from DateTime.MinValue here, so every instance starts with
            // "00010101000000": year 1 is padded to 0001, followed by 01, 01, 00, 00 and 00.
            // Callers can overwrite it through the setter.
            DateTime dtNow = DateTime.MinValue;
            this.date = String.Format("{0:0000}{1:00}{2:00}{3:00}{4:00}{5:00}", dtNow.Year, dtNow.Month, dtNow.Day, dtNow.Hour, dtNow.Minute, dtNow.Second);
        }

        [DataMember]
        public string jurisdiction { get; set; }

        [DataMember]
        public string date { get; set; }
    }

    [DataContract]
    public class RequestJurisdictionsUpdate
    {
        /// <summary>
        /// Chains to the two-argument constructor with DateTime.MinValue, which gives a date of
        /// "00010101000000".
        /// </summary>
        public RequestJurisdictionsUpdate(string localeJur):this(localeJur, DateTime.MinValue)
        {

        }

        public RequestJurisdictionsUpdate(string localeJur, DateTime datetime)
        {
            this.jurisdiction = localeJur;
            // Each part is zero-padded, so month 3 and second 9 come out as "03" and "09".
            // Milliseconds and the DateTime Kind are dropped.
            this.date = String.Format("{0:0000}{1:00}{2:00}{3:00}{4:00}{5:00}", datetime.Year, datetime.Month, datetime.Day, datetime.Hour, datetime.Minute, datetime.Second);
        }

        [DataMember]
        public string jurisdiction { get; set; }

        [DataMember]
        public string date { get; set; }
    }

    [DataContract]
    public class RequestJurisdictionUpdate
    {
        public RequestJurisdictionUpdate(string localeJur):this(localeJur, DateTime.MinValue)
        {

        }

        public RequestJurisdictionUpdate(string localeJur, DateTime datetime)
        {
            this.jurisdiction = localeJur;
            // Uses the same formatting as RequestJurisdictionsUpdate, so both classes yield
            // identical date strings for the same input.
            this.date = String.Format("{0:0000}{1:00}{2:00}{3:00}{4:00}{5:00}", datetime.Year, datetime.Month, datetime.Day, datetime.Hour, datetime.Minute, datetime.Second);
        }

        [DataMember]
        public string jurisdiction { get; set; }

        [DataMember]
        public string date { get; set; }
    }

    [DataContract]
    public class RequestJurisdictionDateless
    {
        /// <summary>
        /// Carries only the jurisdiction, for calls that send no timestamp. The value is stored as
        /// given, null included.
        /// </summary>
        public RequestJurisdictionDateless(string localeJur)
        {
            this.jurisdiction = localeJur;
        }

        [DataMember]
        public string jurisdiction { get; set; }
    }
}
