namespace Ralvatix.GraphicEngine.Primitives
{
    /// <summary>
    /// ¬ейс свойств примитива пр¤ма¤ лини¤.
    /// </summary>
    public interface IStrightLineProperty : IFigureProperty
    {
        /// <summary>
        /// Ћиди в начальной точке линии (READ/WRITE).
        /// </summary>
        CapStyle BeginCap { get; set; }

        /// <summary>
        /// –азмер лиды в начальной точке линии (READ/WRITE).
        /// </summary>
        CapSize BeginCapSize { get; set; }

        /// <summary>
        /// Ћиди в конечной точке линии (READ/WRITE).
        /// </summary>
        CapStyle EndCap { get; set; }

        /// <summary>
        /// –азмер лиды в конечной точке линии (READ/WRITE).
        /// </summary>
        CapSize EndCapSize { get; set; }
    }
}
