using System.IO;
using Ralvatix.Tools;
using Xunit;

namespace Ralvatix.Tests.Tools
{
    // PathMacroses: a file under a registered library folder is stored with the macro (as 016's Image
    // stores its file) and comes back as the same full path; other paths and unknown macros stay as they are.
    public class PathMacrosesTests
    {
        [Fact]
        public void PathUnderAMacroFolderRoundTrips_OthersStayAsTheyAre()
        {
            string library = Path.Combine(Path.GetTempPath(), "ImageLibraryTest");
            PathMacroses.Macroses["%ImageLibraryTest%"] = library;
            try
            {
                string file = Path.Combine(library, "pumps", "pump.png");
                string stored = file;
                Assert.True(PathMacroses.TryMakeWithMacros(ref stored));
                Assert.StartsWith("%ImageLibraryTest%", stored);
                Assert.Equal(file, PathMacroses.ProcessPathMacroses(stored));

                string other = Path.Combine(Path.GetTempPath(), "elsewhere.png");
                Assert.False(PathMacroses.TryMakeWithMacros(ref other));
                string sibling = Path.Combine(library + "Old", "pump.png");
                Assert.False(PathMacroses.TryMakeWithMacros(ref sibling));
                Assert.Equal("%Unknown%/x.png", PathMacroses.ProcessPathMacroses("%Unknown%/x.png"));
            }
            finally
            {
                PathMacroses.Macroses.Remove("%ImageLibraryTest%");
            }
        }
    }
}
