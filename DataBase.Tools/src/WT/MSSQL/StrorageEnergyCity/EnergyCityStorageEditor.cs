/*
 * Entry points for tooling around the EnergyCity database: checking that it exists, creating it
 * with its structure, and reading the group-tag and data-type lookup tables into dictionaries.
 * Every method rejects a null or empty connection string with ArgumentEmptyException. Each method
 * opens its own connection or helper, so no state is kept between calls.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Ralvatix.Tools;

namespace DataBase.Tools.WT.MSSQL.StrorageEnergyCity
{
  public class EnergyCityStorageEditor
  {
    public bool IsExistDataBase(string connectionString)
    {
      if (string.IsNullOrEmpty(connectionString))
        throw new ArgumentEmptyException(Strings.ConnectionStringIsEmpty);

      var sqlHelper = new MsSqlDbHelper();
      sqlHelper.Initialize(connectionString);

      return sqlHelper.IsDataBaseExist();
    }

    public void CreateDataBase(string connectionString)
    {
      if (string.IsNullOrEmpty(connectionString))
        throw new ArgumentEmptyException(Strings.ConnectionStringIsEmpty);

      // The storage object is disposed after the structure is created, so nothing it opened
      // outlives this call.
      using (var storage = new EnergyCityStorage())
      {
        storage.Initialize(connectionString);

        storage.CreateDataBaseAndStructure();
      }
    }

    public Dictionary<long, string> GetNameGroupTags(string connectionString)
    {
      if (string.IsNullOrEmpty(connectionString))
        throw new ArgumentEmptyException(Strings.ConnectionStringIsEmpty);
      
      var namesGroupTag = new Dictionary<long, string>();

      using (var con = new SqlConnection(connectionString))
      {
      
        const string queryString = "SELECT IdGroupTag, Name  FROM GroupTagWT";
      
        con.Open();

        using (var command = new SqlCommand(queryString, con))
        {
          var reader = command.ExecuteReader();
      
          while (reader.Read())
          {
            // GetInt64 needs IdGroupTag to come back as bigint; any other column type throws.
            var idGroupTag = (long)reader.GetInt64(0);
            var nameGroupTag = (string)reader.GetString(1);
      
            // Indexer assignment means a repeated IdGroupTag keeps the last name read instead of
            // throwing.
            namesGroupTag[idGroupTag] = nameGroupTag;
          }
      
          reader.Close();
        }
      
        con.Close();
      }

      return namesGroupTag;
    }

    public Dictionary<long,string> GetDataType(string connectionString)
    {
      if (string.IsNullOrEmpty(connectionString))
        throw new ArgumentEmptyException(Strings.ConnectionStringIsEmpty);
      
      var dataTypes = new Dictionary<long, string>();
      
      using (var con = new SqlConnection(connectionString))
      {
        const string queryString = 
          "SELECT IdDataType, DescriptionDataType FROM DataType";

        con.Open();

        var command = new SqlCommand(queryString, con);
        var reader = command.ExecuteReader();

        while (reader.Read())
        {
          // Unboxing to long succeeds only when IdDataType arrives as bigint.
          var idDataType = (long)reader[0];

          var descriptionDataType = (string)reader[1];
          // Add throws ArgumentException on a repeated IdDataType, unlike the overwrite in
          // GetNameGroupTags.
          dataTypes.Add(idDataType,descriptionDataType);
        }

        con.Close();
      }

      return dataTypes;
    }
  }
}
