/*
 * Reads a service status record from a decoded Hashtable. The two integer fields default to 0 when
 * missing, through Convert.ToInt32. A missing StartTime throws on unboxing, and no local-time
 * conversion is applied to it.
 */
using System;
using System.Collections;

namespace Minerex.West.BriefToolsII.ServiceIntegration.BTServiceIOObjects
{
    public class ServiceStatus
    {
        #region Properties

        public int ElapsedTime { get; private set; }
        public DateTime StartTime { get; private set; }
        public int StatusCode { get; private set; }
        public string StatusDescription { get; private set; }

        #endregion

        #region Constructor

        public ServiceStatus(Hashtable ht)
        {
            ElapsedTime = Convert.ToInt32(ht["ElapsedTime"]);
            StartTime = (DateTime)ht["StartTime"];
            StatusCode = Convert.ToInt32(ht["StatusCode"]);
            StatusDescription = (string)ht["StatusDescription"];
        }

        #endregion
    }
}
