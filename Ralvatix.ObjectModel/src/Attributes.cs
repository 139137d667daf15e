using System;

namespace Ralvatix.ObjectModel
{
   ///<summary>
   /// Атрибут допустимого дочернего класса
   ///</summary>
   [Serializable]
   [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
   public sealed class ValidChildAttribute : Attribute
   {
      #region Readonly fields
      readonly Type _validChild;
      #endregion

      #region Constructors
      ///<summary>
      /// Создает атрибут допустимого дочернего объекта
      ///</summary>
      ///<param name="validChild">Тип дочернего класса</param>
      public ValidChildAttribute(Type validChild)
      {
         // A null type is not rejected here, but IsAssignableFrom on it would throw during the
         // check.
         _validChild = validChild;
      }
      #endregion

      #region Properties
      ///<summary>
      /// Тип дочернего класса
      ///</summary>
      public Type ValidChild
      {
         get { return _validChild; }
      }
      #endregion
   }

   ///<summary>
   /// Атрибут допустимого родительского класса
   ///</summary>
   [Serializable]
   [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
   public sealed class ValidParentAttribute : Attribute
   {
      #region Readonly fields
      readonly Type _validParent;
      #endregion

      #region Constructors
      ///<summary>
      /// Создает атрибут допустимого родительского класса
      ///</summary>
      ///<param name="validParent">Тип допустимого родительского класса</param>
      public ValidParentAttribute(Type validParent)
      {
         _validParent = validParent;
      }
      #endregion

      #region Properties
      ///<summary>
      /// Тип родительского класса
      ///</summary>
      public Type ValidParent
      {
         get { return _validParent; }
      }
      #endregion
   }
}
