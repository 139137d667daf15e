using Ralvatix.ObjectModel.HistoricalService.Resources;

namespace Ralvatix.ObjectModel.HistoricalService.Primitives.PrimitiveTrend
{
  /// <summary>
  /// Режим отображения меток на оси  
  /// </summary>
  [System.Serializable]
  [System.Flags]
  public enum AxisLabelAlignments
  {	[LDisplayName("AxisLabelAlignment_None")]				// none
	None						= 0,
		
	/// <summary>
	/// Bit 0 marks the first side; it combines with SingleSidedB to give DoubleSided, so keep these
	/// values as distinct single bits.
	/// </summary>
	[LDisplayName("AxisLabelAlignment_SingleSidedA")]	        // single-sided a
	SingleSidedA				= 1,
		
	/// <summary>
	/// Bit 1 marks the second side; testing a side should use a flag check, since DoubleSided also
	/// contains this bit.
	/// </summary>
	[LDisplayName("AxisLabelAlignment_SingleSidedB")]			// single-sided b
	SingleSidedB				= 2,
		
	/// <summary>
	/// Equals SingleSidedA | SingleSidedB (1 | 2 = 3), so both single-sided checks are true for
	/// this value.
	/// </summary>
	[LDisplayName("AxisLabelAlignment_DoubleSided")]			// double-sided
	DoubleSided					= 3,
  }


  /// <summary>
  /// Режим отображения шкал осей
  /// </summary>
  [System.Serializable]
  public enum AxisScaleAdjustment
  {	[LDisplayName("AxisScaleAdjustment_Automatic")] 
	Automatic,

	/// <summary>
	/// Values are implicit and the type is serializable, so inserting a member ahead of Manual
	/// changes stored values.
	/// </summary>
	[LDisplayName("AxisScaleAdjustment_Manual")] 
	Manual
  }


  /// <summary>
  /// Общие параметры стиля пера
  /// </summary>
  public interface IPenCommonStyle
  {
	/// <summary>
	/// Read-only here; the interface exposes no way to change the count through this contract.
	/// </summary>
	System.Int32	ReferencePointCount {get;}
  }


  /// <summary>
  /// Режим расчета траектории покадрового рисования пера
  /// </summary>
  [System.Serializable]
  public enum PenDrawingMode
  {
    ///Ломанная
    [LDisplayName("PenDrawingMode_BrokenLine")] 
    BrokenLine,	
	
	///Ломаная, проходящая через все точки
    [LDisplayName("PenDrawingMode_BrokenLineByPoints")]
    BrokenLineByPoints,	
		
	///Сглаженная ломанная кривая
    [LDisplayName("PenDrawingMode_FairedCurve")] 
    FairedCurve,		
          
	///Сглаженная ломанная кривая, проходящая через все точки
    [LDisplayName("PenDrawingMode_FairedCurveByPoints")] 
    FairedCurveByPoints,	
          
	///Графики, ступенчатые по значениям Y1
    [LDisplayName("PenDrawingMode_DiscreteStepByValueI")]
    DiscreteStepByValueI,
          
	///Графики, ступенчатые по значениям Y0
    [LDisplayName("PenDrawingMode_DiscreteStepByValueIMinus1")]
    DiscreteStepByValueIMinus1,
          
	///Графики, ступенчатые по значениям X0 и X1
    [LDisplayName("PenDrawingMode_DiscreteJoining0and1")]
    DiscreteJoining0and1
  }


  /// <summary>
  /// Режим отображения пера
  /// </summary>
  [System.Serializable]
  public enum PenShowMode
  {
	/// <summary>
	/// Все перья
	/// </summary>
    [LDisplayName("PenShowMode_AllPens")] 
    AllPens,	

	/// <summary>
	/// Одно перо
	/// </summary>
    [LDisplayName("PenShowMode_SinglePen")] 
    SinglePen
  }
}
