namespace Ralvatix.InterfaceProvider {
    /// <summary>
    /// Определеляет разрешение или запрещение использование команды.
    /// Если делегат для обоих возвращает false команда использоваться не будет,
    /// и кнопки на панели инструментов соответствующие ей будут задиэблены,
    /// и не будет доступны из меню соответствующие ей пункты.
    /// </summary>
    /// <param name="command">Команда для которой задается делегат проверки разрешения.</param>
    public delegate bool CreateCommandPermissionFeedBack(Command command);
}
