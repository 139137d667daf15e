/*
 * Stores, for each trend, the list of points with bad quality in one compound-file storage so they
 * can be loaded again later. OpenStorage must be called first. Before that, and after Dispose,
 * SaveBadPoints and LoadBadPoints only trace a message and return. Each trend gets its own stream,
 * named from its AttributeInfo text, which holds a point count followed by one record per point.
 * Dispose commits the storage before closing it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Diagnostics;
using Ralvatix.Tools;
using Ralvatix.Tools.CompoundFile;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.HistoricalService
{
    public class Keeper : IDisposable
    {
        readonly string m_filePath;
        Storage m_storage;

        public Keeper( string filePath )
        {
            m_filePath = filePath;
        }

        public void OpenStorage()
        {
            //  Проверка наличия папки
            if ( !Directory.Exists( Path.GetDirectoryName( m_filePath ) ) ) 
                Directory.CreateDirectory( Path.GetDirectoryName( m_filePath ) );

                // Opens the file for read and write, or creates it if it does not exist. The
                // directory is created first because a file cannot be created inside a missing
                // folder.
                m_storage = Storage.OpenCompoundFile( m_filePath, Storage.OpenMode.OpenAndCreateIfNotExist, Storage.AccessMode.ReadWrite );
        }

        public void SaveBadPoints( AttributeInfo trendInfo, IList <AttributeValue> values )
        {
            if ( m_storage == null )
            {
                Trace.WriteLine("Попытка записи в закрытое хранилище");
                return;
            }

            try
            {
                using ( Stream stream = OpenStream( trendInfo ))
                using ( BinaryWriter writer = new BinaryWriter( stream ))
                {
                    // Record layout: the count as Int32, then for each point its type code as
                    // Int32, LastChangingTime, Quality and the value's own data. LoadBadPoints
                    // reads the same fields in the same order, taking the time as Int64 and the
                    // quality as Int32.
                    writer.Write( values.Count );
                    foreach ( AttributeValue value in values )
                    {
                        writer.Write( (Int32)value.ValueType );
                        writer.Write( value.LastChangingTime );
                        writer.Write( value.Quality );
                        value.WriteData( writer );
                    }
                }
            }
            catch (Exception e)
            {
                // Failures are traced and not rethrown, and the method has no return value to
                // report them.
                Trace.WriteLine(String.Format("Ошибка при записи списка точек с плохим качеством в файл для тренда {0} : {1}", trendInfo, e));
            }
        }

        public List <AttributeValue> LoadBadPoints( AttributeInfo trendInfo )
        {
            if ( m_storage == null )
            {
                Trace.WriteLine("Попытка записи в закрытое хранилище");
                return new List<AttributeValue>(0);
            }

            List <AttributeValue> values = new List<AttributeValue>();

            try
            {
                using ( Stream stream = OpenStream( trendInfo ))
                using ( BinaryReader reader = new BinaryReader( stream ))
                {
                    // A stream that OpenStream has just created is empty, which means nothing has
                    // been saved for this trend yet.
                    if ( stream.Length == 0 ) return new List <AttributeValue>(0);

                    Int32 pointsCount = reader.ReadInt32();
                    values.Capacity = pointsCount;
            
                    for ( int i = 0; i < pointsCount; i++ )
                    {
                        AttributeValue value = new AttributeValue((AttributeValue.TypeCode)reader.ReadInt32() );
                        value.LastChangingTime = reader.ReadInt64();
                        value.Quality = reader.ReadInt32();
                        value.ReadData( reader );
                       
                        values.Add( value );
                    }
                }
            }
            catch (Exception e)
            {
                // On a read error, the points decoded before the failure are still returned.
                Trace.WriteLine(String.Format("Ошибка при чтении списка точек с плохим качеством из файла для тренда {0} : {1}", trendInfo, e));
            }
            return values;
        }

        private Stream OpenStream( AttributeInfo trendInfo )
        {
            // The stream is created on first use, so a load before any save gets an empty stream.
            return m_storage.OpenStream( trendInfo.ToString().MakeCLSCompliantName(),
                                         Storage.OpenMode.OpenAndCreateIfNotExist,
                                         Storage.AccessMode.ReadWrite );
        }

        #region IDisposable Members

        public void Dispose()
        {
            if ( m_storage != null )
            {
                // Commit comes before Dispose so that pending writes reach the file. Setting the
                // field to null makes a second Dispose do nothing.
                m_storage.Commit();
                m_storage.Dispose();
                m_storage = null;
            }
        }

        #endregion
    }

  
}
