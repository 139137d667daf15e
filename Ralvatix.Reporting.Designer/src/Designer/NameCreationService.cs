/*
 * Builds a component name from the type name plus a number that is one past the highest numeric
 * suffix found on existing components of exactly that type. Accepts every name as valid.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Diagnostics;

namespace Ralvatix.Reporting.Designer.Designer {
  /// <summary>
  /// Для дизайнера. 
  /// </summary>
  public class NameCreationService : INameCreationService {
    public string CreateName(IContainer container, Type dataType) {
      ComponentCollection components = container.Components;

      // Starts at 1, so a lone "Label1" gives "Label2". Components of the type whose names carry
      // no usable number also lead to "Label2".
      int maxNameNum = 1;

      int itemWithSameTypeNumber = 0;
      for (int i = 0; i < components.Count; i++) {
        // The type must match exactly, so subclasses of the type are not counted.
        if (components[i].GetType() != dataType)
          continue;

        itemWithSameTypeNumber++;

        string name = components[i].Site.Name;

        if (name.StartsWith(dataType.Name)) {
          try {
            // A suffix that is empty or not a number, as in "Label" or "LabelA", makes the parse
            // throw; the error is traced and the name is skipped.
            int curItemNumber = int.Parse(name.Substring(dataType.Name.Length));
            if (curItemNumber > maxNameNum) {
              maxNameNum = curItemNumber;
            }
          }
          catch (Exception ex) {
            Trace.WriteLine(ex.ToString());
          }
        }
      }
      // no item of the same type
      if (itemWithSameTypeNumber == 0) {
        // Example: with "Label1" and "Label5" present, the result is "Label6".
        return dataType.Name + "1";
      }

      int newIndex = maxNameNum + 1;
      return dataType.Name + newIndex;
    }

    public bool IsValidName(string name) {
      return true;
    }

    public void ValidateName(string name) {
    }
  }
}
