using System;
using System.Collections.Generic;

namespace DataBase.Tools.WT.MSSQL
{
    /// <summary>
    /// Read-side access to stored tag points; ConnectionString must be set before any read.
    /// </summary>
    public interface IWTReadContainer
    {
        /// <summary>
        /// Строка подключения к БД
        /// </summary>
        string ConnectionString { set; get; }

        /// <summary>
        /// Получить последнюю точку
        /// </summary>
        /// <param name="tagId">тэг</param>
        /// <returns>точка</returns>
        ReadPointData ReadLastPoint(int tagId);

        /// <summary>
        /// Прочитать точки по временным интервалам.
        /// </summary>
        /// <param name="tagId">id тега</param>
        /// <param name="beginTime">время начала</param>
        /// <param name="endTime">конечное время</param>
        /// <param name="includeBounds">захватить точки ближайших границ диапазона, для последующей интерполяции.</param>
        /// <returns>список точек</returns>
        IEnumerable<ReadPointData> ReadPoints(int tagId, DateTime beginTime, DateTime endTime, bool includeBounds);

        /// <summary>
        /// Прочитать точки по временным интервалам.
        /// </summary>
        /// <param name="tagId">id тега</param>
        /// <param name="beginTime">время начала</param>
        /// <param name="endTime">конечное время</param>
        /// <param name="count">количество сегментов</param>
        /// <returns>точки для рисования</returns>
        IEnumerable<ReadPointData> ReadPoints(int tagId, DateTime beginTime, DateTime endTime, int count);

        /// <summary>
        /// Получить точки методом шагания.
        /// </summary>
        /// <param name="tagId">тег</param>
        /// <param name="beginTime">время начала</param>
        /// <param name="endTime">время конца</param>
        /// <param name="count">кол-во точек</param>
        /// <param name="includeBounds">включать при поиске границы диапазона</param>
        /// <returns>точки</returns>
        IEnumerable<ReadPointData> ReadPoints(int tagId, DateTime beginTime, DateTime endTime, int count, bool includeBounds);

        /// <summary>
        /// Получить точки методом шагания.
        /// </summary>
        /// <param name="tagId">тег</param>
        /// <param name="attributeId">ид аттрибута</param>
        /// <param name="beginTime">время начала</param>
        /// <param name="endTime">время конца</param>
        /// <param name="count">кол-во точек</param>
        /// <param name="includeBounds">включать при поиске границы диапазона</param>
        /// <returns>точки</returns>
        IEnumerable<ReadPointData> ReadPointsByAttributeId(int tagId, int attributeId, DateTime beginTime, DateTime endTime, int count, bool includeBounds);

        /// <summary>
        /// Получить точки методом шагания.
        /// </summary>
        /// <param name="tagId">тег</param>
        /// <param name="attributeId">ид аттрибута</param>
        /// <param name="beginTime">время начала</param>
        /// <param name="endTime">время конца</param>
        /// <param name="includeBounds">включать при поиске границы диапазона</param>
        /// <returns>точки</returns>
        IEnumerable<ReadPointData> ReadPointsByAttributeId(int tagId, int attributeId, DateTime beginTime, DateTime endTime, bool includeBounds);


        /// <summary>
        /// Получить точки методом шагания.
        /// </summary>
        /// <param name="tagId">тег</param>
        /// <param name="attributeId">ид аттрибута</param>
        /// <param name="beginTime">время начала</param>
        /// <param name="endTime">время конца</param>
        /// <param name="count">кол-во точек</param>
        /// <returns>точки</returns>
        IEnumerable<ReadPointData> ReadPointByAttributeId(int tagId, int attributeId, DateTime beginTime, DateTime endTime, int count);


        /// <summary>
        /// Проверка базы данных.
        /// </summary>
        /// <returns>Соответствует ли база данных хранилищу.</returns>
        bool CheckDB();

        /// <summary>
        /// Прочитать точки по временным интервалам.
        /// </summary>
        /// <param name="tagId">id тега</param>
        /// <param name="beginTime">время начала</param>
        /// <returns>список точек</returns>
        IEnumerable<ReadPointData> ReadPoints(int tagId, DateTime beginTime);

        /// <summary>
        /// Прочитать точки по временным интервалам.
        /// </summary>
        /// <param name="tagId">id тега</param>
        /// <param name="beginTime">время начала</param>
        /// <param name="count">количество сегментов</param>
        /// <returns>точки для рисования</returns>
        IEnumerable<ReadPointData> ReadPoints(int tagId, DateTime beginTime, int count);
        
    }
}
