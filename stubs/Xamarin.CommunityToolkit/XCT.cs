// Stand-in for Xamarin.CommunityToolkit (not served): the initialiser the app calls at start. The
// toolkit has nothing else in use here, so there is nothing to set up.
namespace Xamarin.CommunityToolkit.Helpers
{
    public static class XCT
    {
        public static void Init()
        {
        }
    }
}
