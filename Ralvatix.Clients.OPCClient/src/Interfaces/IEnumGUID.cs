namespace Ralvatix.Clients.OPCClient.Interfaces
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// Реализует интерфейс OPCEnumGUID (FhIDB_enumString).
    /// </summary>
    [ComImport]
    [Guid("0002E000-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    interface IEnumGUID
    {
        #region Методы

        /// <summary>
        /// Возвращает указанное количество строк в группе.
        /// </summary>
        /// <param name="count">Количество возвращаемых строк.</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
        void Next(
            [In] uint count,
            out System.Guid value, out uint readed);

        /// <summary>
        /// Пропускает указанное количество строк в группе.
        /// </summary>
        /// <param name="count">Количество возвращаемых строк.</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
        void Skip([In] uint count);

        /// <summary>
        /// Сбрасывает состояние переборщика.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
        void Reset();

        /// <summary>
        /// Создает копию переборщика.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
        void Clone([MarshalAs(UnmanagedType.Interface)] out IEnumGUID enumerator);

        #endregion
    }
}
