/*
 * Lets an owner put its locators into a bag and swap one locator for another.
 */
namespace Ralvatix.Tools.Binding
{
    public interface IChangeableLocatorOwner
    {
        void GetLocators(LocatorWithContextBag collection);
        bool ReplaceLocator(Locator oldLocator, Locator newLocator);
    }
}
