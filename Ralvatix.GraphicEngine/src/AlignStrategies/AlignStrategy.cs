using Ralvatix.GraphicEngine.BasePrimitives;

namespace Ralvatix.GraphicEngine.AlignStrategies
{
    // Корнем иерархии является класс управляющий выравниванием графических примитивов.
    // Определяет правила которые должны быть поддержаны всеми классами выравниваний.
    abstract internal class AlignStrategy
    {
        // Изменяет положения примитивов согласно требуемому типу выравнивания.
        public abstract void Align(Manipulator[] manipulators);
    }
}
