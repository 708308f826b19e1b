/*
 * A plain data holder with two string properties, name and displayName, each stored in a private
 * field and read or written without checks.
 */
using System.Xml.Serialization;

namespace Caldelin.Types {
  public class ProjectName {
    private string nameField;

    private string displayNameField;
    public string name {
        get {
            return this.nameField;
        }
        set {
            this.nameField = value;
        }
    }
    public string displayName {
        get {
            return this.displayNameField;
        }
        set {
            this.displayNameField = value;
        }
    }

  }
}
