namespace Ralvatix.Clients.OPCClient.Interfaces
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// Implements the OPCEnumString (FhIDB_enumString) interface.
    /// </summary>    
    [ComImport]
    [Guid("00000101-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IEnumString
    {
        #region Methods

        /// <summary>
        /// Возвращает указанное количество строк в группе.
        /// </summary>
        /// <param name="count">Количество возвращаемых строк.</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
        void RemoteNext(
            [In] uint count,
            [MarshalAs(UnmanagedType.LPWStr)] out string value, out uint readed);

        /// <summary>
        /// Пропускает указанное количество строк в группе.
        /// </summary>
        /// <param name="celt">Количество пропускаемых строк.</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
        void Skip([In] uint celt);

        /// <summary>
        /// Resets the enumerator.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
        void Reset();

        /// <summary>
        /// Clones the enumerator.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
        void Clone(
            [MarshalAs(UnmanagedType.Interface)] out IEnumString enumerator);

        #endregion Method
    }
}
