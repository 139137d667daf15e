/*
 * Declares delegate types for attribute value access, name checks and object creation.
 */
namespace Ralvatix.Tools
{
    public delegate T AttributeValueAccessor<T>( ref AttributeValue value );

    public delegate bool CheckNameHandler( string name );

    public delegate T CreateAction<T>();

    public delegate object CreateObjectCallback();
}
