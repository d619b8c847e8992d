/*
 * Data contract that carries an array of backup names for serialized transfer.
 */
using System.Runtime.Serialization;

namespace Minerex.West.DraftingAssistant.DataAccess.DABusinessObjects
{

    [DataContract]
    public class DbBackupList
    {
        [DataMember]
        public string[] Names { get; set; }
    }
}
