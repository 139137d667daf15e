namespace Ralvatix.Tools.UIBlocks.PageNavigationFramework
{
}
