namespace Ralvatix.Tools
{
    /// <summary>
    /// An object that belongs to an owner, such as an algorithm container (a reaction or a
    /// transformation) that belongs to its primitive.
    /// </summary>
    public interface IHasOwner
    {
        object Owner { get; }
    }
}
