/*
 * Flag set of project kinds; All = 3 equals Library | Primary.
 */
using System;

namespace Ralvatix.ObjectModel.ProjectManaging
{
  [Flags]
  public enum ProjectTypes
  {
    Library=1,
    Primary=2,
    All=3
  }
}
