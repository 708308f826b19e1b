/*
 * Email settings parsed from one option string: setting options clears the opts table and refills
 * it through Convert2.ToDictionary, and each include flag reads its own key back from that table.
 * The other fields are set directly.
 */
namespace Caldelin.Net
{
using System.Collections;
using Caldelin.Props;


/// <summary>
/// Summary description for EmailOptions.
/// </summary>
public class EmailOptions
{
  /// <summary>
  /// Looks up the named key in opts; an absent key gives null, which is passed on to
  /// Convert2.ToBool.
  /// </summary>
  private bool opt(string name)
  {
    return Convert2.ToBool((string)opts[name]);
  }
  public bool includeLinks
  {
    get {
      return opt("includeLinks");
    }
  }

  public bool includeComments
  {
    get {
      return opt("includeComments");
    }
  }

  public bool includeLabels
  {
    get {
      return opt("includeLabels");
    }
  }

  public bool includeAttachments
  {
    get {
      return opt("includeAttachments");
    }
  }

  public bool includeDetails
  {
    get {
      return opt("includeDetails");
    }
  }

  public string options
  {
    get
    {
      return options_;
    }
    set
    {
      options_ = value;
      opts.Clear();
      Convert2.ToDictionary(value, opts);
    }
  }

  private string options_;

  public Hashtable opts = new Hashtable();

  public bool textOnly = false;
  public bool record = false;
  public bool recordContent = false;
  public int recordToProjectId = -1;

}

}
