/*
 * Abstract base for algorithm prototypes tied to a component: subclasses build algorithms from
 * named inputs, outputs and registers, and reinstalling rejects algorithms made by another
 * prototype.
 */
using Ralvatix.TDS.Tools;
using System;
using System.Collections.Generic;
using Ralvatix.TDS.Tools.Algorithms;
using Ralvatix.PPD.Components.InputsOutputs;

namespace Ralvatix.PPD.Components.Algorithms
{
  public abstract class CPPDAlgorithmPrototype : CAlgorithmPrototype
  {
    #region Поля данных
    CComponent _pComponent;
    #endregion
    #region Методы создания алгоритма
    /// <summary>
    /// Subclasses build the algorithm from the keyed input, output and register maps and the given
    /// ID.
    /// </summary>
    public abstract IAlgorithm InstallAlgorithm(IDictionary<string, CInput> pInput, IDictionary<string, COutput> pOutput, IDictionary<string, CRegister> pRegister, Guid vID);
    #endregion
    #region Конструкторы
    public CPPDAlgorithmPrototype(ETagPolicy nInputs, ETagPolicy nOutputs, ETagPolicy nRegisters) : base(nInputs, nOutputs, nRegisters) { }
    public CPPDAlgorithmPrototype(ETagPolicy nInputs, ETagPolicy nOutputs) : base(nInputs, nOutputs) { }
    #endregion
    #region Методы
    public virtual void ReInstallAlgorithm(IAlgorithm iAlgo)
    {
      // The object casts force a reference comparison, bypassing any overloaded equality.
      if ((object)iAlgo.GetPrototype() != (object)this)
        throw new Exception("Запрещенная смена типа алгоитма");
    }
    internal void SetComponent(CComponent cComponent)
    {
      _pComponent = cComponent;
    }
    #endregion
    #region Свойства
    /// <summary>
    /// Null until SetComponent is called, which only this assembly can do.
    /// </summary>
    public CComponent Component
    {
      get { return _pComponent; }
    }
    #endregion
  }
}
