namespace Ralvatix.InterfaceProvider {
    /// <summary>
    /// Определеляет разрешение или запрещение использование группы команд.
    /// Если делегат для обоих возвращает false, команды этой группы использоваться не будут,
    /// и кнопки на панели инструментов соответствующие им будут задиэблены,
    /// и не будут доступны из меню соответствующие им пункты.
    /// </summary>
    /// <param name="groupCommand">Группа команд для которой задается делегат проверки разрешения.</param>
    /// <returns>Resolve - true, denn - false.</returns>
    public delegate bool CreateGroupCommandPermissionFeedBack(GroupCommand groupCommand);
}
