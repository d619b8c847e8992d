/*
 * Holds server citation data: RedirectType names two redirect kinds, and ServerCitation stores ten
 * constructor values and returns them through read-only properties.
 */
using System;
using System.Windows.Forms;
using System.Runtime.Serialization.Formatters;
using Minerex.West.Welvolia.Connectors;
using Minerex.West.Welvolia.Utilities;

namespace Minerex.West.Welvolia.BriefToolsII.CiteRecognition.Requests
{
  public enum RedirectType
  {
    Report,
    Monitor
  }


  public class ServerCitation
  {
    private int _nounce;
    private string _citation;
    private string _id;
    private string _db_id;
    private int _type;
    private string _jur_date;
    private string _kcflag;
    private bool _normal_cite;
    private string[] _pcites;
    private string[] _titles;
    /// <summary>
    /// The parameter order differs from the field order: type comes after jur_date and kcflag, so
    /// callers passing arguments by position must follow this list.
    /// </summary>
    public ServerCitation( int nounce, string citation, string id, string db_id, string jur_date, string kcflag, int type, bool norm, string[] pcites, string[] titles )
    {
      _citation = citation;
      _id = id;
      _type = type;
      _jur_date = jur_date;
      _kcflag = kcflag;
      _normal_cite = norm;
      _pcites = pcites;
      _titles = titles;
      _nounce = nounce;
      _db_id = db_id;
    }

    public string DatabaseID{ get{ return _db_id; }}
    public int Nounce{ get{ return _nounce; }}
    public string Citation{ get{ return _citation; }}
    public string Id{ get{ return _id; }}
    public int Type{ get{ return _type; }}
    public string JurisDate{ get{ return _jur_date; }}
    public string KCFlag{ get{ return _kcflag; }}
    public bool NormalCite{ get{ return _normal_cite; }}
    /// <summary>
    /// Returns the stored array itself, so a caller that changes its elements changes what this
    /// object reports; Titles works the same way.
    /// </summary>
    public string[] ParallelCites{ get{ return _pcites; }}
    public string[] Titles{ get{ return _titles; }}
  }
}
