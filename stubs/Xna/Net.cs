// Stand-in for the XNA Framework 3.1 networking (namespace Microsoft.Xna.Framework.Net). The game
// imports the namespace and calls nothing in it.
namespace Microsoft.Xna.Framework.Net
{
    internal static class NetworkingUnused { }
}
