using System;

namespace Ralvatix.ObjectModel.HistoricalService.TrendIO
{
    /// <summary>
	/// Функция, которая сообщает <see cref="TrendStream"/> о выполнении
	/// ограничения по глубине требуется ли удалять из тренда
	/// Возвращает true - удалять
	/// </summary>
	internal delegate bool IsConstraintOfDepthFiredCallback(out int maxPointCount);


    /// <summary>
    /// Функция,  которая сообщает о выполнении условия ограничения по размеру  
    /// оставшегося места в файле тренда
    /// Возвращает true - очистить файл 
    /// </summary>
    internal delegate bool IsConstraintOfSizeFiredCallback(int incrementInBytes);


	/// <summary>
	/// Доступ к поткоку тренда
	/// </summary>
	internal interface ITrendingStreamer : IDisposable
	{
		/// <summary>
		/// Поток тренда
		/// </summary>
		TrendStream TrendStream { get; }
	}
}
