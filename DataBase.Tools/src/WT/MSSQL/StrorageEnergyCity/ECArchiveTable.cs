/*
 * Immutable holder for an archive table's name and the start and end of its time range, all set
 * once by the constructor.
 */
using System;

namespace DataBase.Tools.WT.MSSQL.StrorageEnergyCity
{
  internal class ECArchiveTable
  {
    internal ECArchiveTable(string name, DateTime startdateTime, DateTime enddateTime)
    {
      Name = name;
      StartDateTime = startdateTime;
      EndDateTime = enddateTime;
    }

    internal string Name { get; private set; }

    internal DateTime StartDateTime { get; private set; }

    internal DateTime EndDateTime { get; private set; }
  }
}
