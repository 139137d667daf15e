namespace Ralvatix.Clients.OPCClient.Interfaces
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// Реализует интерфейс OPCServerList (FhIDB_IOpcServerList).
    /// </summary>
    [ComImport]
    [Guid("13486D50-4821-11D2-A494-3CB306C10000")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    interface IOPCServerList
    {
        #region Методы

        /// <summary>
        /// Перечисляет классы серверов указанных категорий.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
        void EnumClassesOfCategories(
            [In] uint implemented,
            [In] System.IntPtr catidImpl,
            [In] uint required,
            [In] ref System.Guid catidReq,
            [MarshalAs(UnmanagedType.Interface)] out IEnumGUID enumerator);

        /// <summary>
        /// Возвращает сведения о классе сервера.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
        void GetClassDetails(
            [In] ref System.Guid id,
            [MarshalAs(UnmanagedType.LPWStr)] out string progId,
            [MarshalAs(UnmanagedType.LPWStr)] out string userType);

        /// <summary>
        /// Преобразование ProgID в CLSID.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType = System.Runtime.CompilerServices.MethodCodeType.Runtime)]
        void CLSIDFromProgID(
            [In, MarshalAs(UnmanagedType.LPWStr)] string progId,
            out System.Guid id);

        #endregion
    }
}
