/*
 * Flag set of item kinds; Both = 3 equals Normal | Library.
 */
using System;

namespace Ralvatix.ObjectModel.ProjectManaging
{
  [Flags]
  public enum ProjectItemTypes
  {
    Normal=1,
    Library=2,
    Both=3
  }
}
