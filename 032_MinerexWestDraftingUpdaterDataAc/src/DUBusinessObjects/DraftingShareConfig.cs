/*
 * Holds the shared database type and connection string as a JSON data contract, and writes itself
 * to a path the caller supplies through ToJsonFile, whose boolean result Save returns unchanged.
 */
using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using Minerex.West.DataAccess;

namespace Minerex.West.DraftingUpdater.DataAccess.DUBusinessObjects
{
    [DataContract]
    internal class DraftingShareConfig
    {
        #region Properties

        [DataMember]
        internal String ShareDbType
        {
            get;
            set;
        }

        [DataMember]
        internal String ShareConnectionString
        {
            get;
            set;
        }

        #endregion

        internal DraftingShareConfig()
        {            
        }

        internal Boolean Save(String path)
        {
            return this.ToJsonFile(path);
        }

    }//end: class - DraftingShareConfig

}//end: namespace
